-- ERP procedures of the submit notifications: the unit of a serial number and the contact of a customer.
DELIMITER $$
CREATE PROCEDURE eInspectionPlus_GetEquipmentsBySerialNo_EIP(IN SerialNo VARCHAR(50), IN CompanyName VARCHAR(10))
BEGIN
    SELECT v.* FROM EquipmentView v WHERE v.COMPANY = CompanyName AND v.SERIALNO = SerialNo;
END$$

CREATE PROCEDURE eInspectionPlus_GetCustomerMail_EIP(IN CompanyName VARCHAR(10), IN CustomerCode VARCHAR(20))
BEGIN
    SELECT c.CustomerId AS CUSTOMERID, c.CustomerName AS CUSTOMERNAME, c.Telephone AS TELEPHONE, c.CellNumber AS CELLNUMBER, c.EmailId AS EMAILID
    FROM Customer c
    WHERE c.Company = CompanyName AND c.CustomerId = CustomerCode;
END$$
DELIMITER ;
