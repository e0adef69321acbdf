-- ERP procedures of the inspection submit and the service orders (TransactionManager, ServiceOrderManager).
-- An inspection of the ERP is a row of InspectionQueue; TransactionNumber ties it to the app's transaction.
ALTER TABLE InspectionQueue ADD COLUMN TransactionNumber VARCHAR(50) NULL;

DELIMITER $$
-- Old submit: writes the inspection straight into the ERP; no row is written for an unknown unit or a transaction
-- already submitted.
CREATE PROCEDURE eInspectionPlus_SubmitInspection_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10), IN ActivityType INT,
    IN EmpCode VARCHAR(20), IN IsInsertActivityInERP VARCHAR(10), IN EnableRentReadyOnActivity INT, IN DisableRentReadyOnActivity INT,
    IN TransactionID VARCHAR(50), IN MeterReading VARCHAR(20), IN MeterSequence VARCHAR(10), IN AppCurrentOffice VARCHAR(10),
    IN RentalContractNo VARCHAR(20), IN RentalPositionNo VARCHAR(10), IN Origin VARCHAR(2), IN SerialNo VARCHAR(50))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM InspectionQueue q WHERE q.TransactionNumber = TransactionID) THEN
        UPDATE Equipment e
        SET e.LastActivity = ActivityType,
            e.RentReady = CASE WHEN ActivityType = EnableRentReadyOnActivity THEN 1 WHEN ActivityType = DisableRentReadyOnActivity THEN 2 ELSE e.RentReady END
        WHERE e.Company = CompanyName AND e.UnitNo = UnitNo AND LOWER(COALESCE(IsInsertActivityInERP, 'true')) = 'true';
        INSERT INTO InspectionQueue (Company, UnitNo, Sequence, Type, Origin, Employee, CurrentOffice, OwnerOffice, CycleCountOffice,
            MeterReading, RentReady, OrderNumber, TransactionNumber, CreatedOn)
        SELECT e.Company, e.UnitNo, (SELECT COUNT(*) + 1 FROM InspectionQueue q WHERE q.Company = e.Company AND q.UnitNo = e.UnitNo),
            ActivityType, CAST(Origin AS SIGNED), EmpCode, e.CurrentOffice, e.OwnerOffice, AppCurrentOffice,
            CAST(NULLIF(MeterReading, '') AS DOUBLE), e.RentReady, NULLIF(RentalContractNo, ''), TransactionID, NOW()
        FROM Equipment e
        WHERE e.Company = CompanyName AND e.UnitNo = UnitNo AND LOWER(COALESCE(IsInsertActivityInERP, 'true')) = 'true';
    END IF;
END$$

-- New submit, step 1: what the ERP knows of the unit for this activity; the app then has the ERP integration service
-- create the inspection (CreateInspDetail) unless TransactionExist.
CREATE PROCEDURE eInspectionPlus_GetSubmitInspection_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10), IN ActivityType INT,
    IN EmpCode VARCHAR(20), IN IsInsertActivityInERP VARCHAR(10), IN EnableRentReadyOnActivity INT, IN DisableRentReadyOnActivity INT,
    IN TransactionID VARCHAR(50), IN MeterReading VARCHAR(20), IN MeterSequence VARCHAR(10), IN AppCurrentOffice VARCHAR(10),
    IN RentalContractNo VARCHAR(20), IN RentalPositionNo VARCHAR(10), IN Origin VARCHAR(2), IN SerialNo VARCHAR(50))
BEGIN
    SELECT e.OldUnitNo AS OldUnit, e.IsTradeUnit AS IsTradeInUnit,
        CAST((SELECT COUNT(*) FROM InspectionQueue q WHERE q.Company = e.Company AND q.UnitNo = e.UnitNo AND q.Type = EnableRentReadyOnActivity) AS SIGNED) AS EnableActivitySequence,
        CAST((SELECT COUNT(*) FROM InspectionQueue q WHERE q.Company = e.Company AND q.UnitNo = e.UnitNo AND q.Type = DisableRentReadyOnActivity) AS SIGNED) AS DisableActivitySequence,
        CASE WHEN ActivityType = EnableRentReadyOnActivity THEN 1 WHEN ActivityType = DisableRentReadyOnActivity THEN 2 ELSE e.RentReady END AS RentReady,
        EXISTS (SELECT 1 FROM InspectionQueue q WHERE q.TransactionNumber = TransactionID) AS TransactionExist,
        CAST((SELECT COUNT(*) + 1 FROM InspectionQueue q WHERE q.Company = e.Company AND q.UnitNo = e.UnitNo) AS SIGNED) AS Sequence,
        e.CurrentOffice AS ErpCurrentOffice, e.OwnerOffice AS ErpOwnerOffice, COALESCE(AppCurrentOffice, e.CurrentOffice) AS AppCurrentOffice
    FROM Equipment e
    WHERE e.Company = CompanyName AND e.UnitNo = UnitNo;
END$$

-- New submit, step 2: the unit's last activity and rent-ready flag after the inspection.
CREATE PROCEDURE eInspectionPlus_UpdateSubmitInspection_EIP(IN UnitNo VARCHAR(30), IN OldUnit VARCHAR(30), IN CompanyName VARCHAR(10),
    IN ActivityType INT, IN EnableRentReadyOnActivity INT, IN DisableRentReadyOnActivity INT, IN EnableActivitySequence VARCHAR(10),
    IN DisableActivitySequence VARCHAR(10), IN IsTradeInOn VARCHAR(5), IN RentReady VARCHAR(5))
BEGIN
    UPDATE Equipment e
    SET e.LastActivity = ActivityType, e.RentReady = COALESCE(CAST(NULLIF(RentReady, '') AS SIGNED), e.RentReady)
    WHERE e.Company = CompanyName AND e.UnitNo = UnitNo;
END$$

CREATE PROCEDURE eInspectionPlus_GetServiceOrderDetails_EIP(IN SONumber VARCHAR(20), IN Company VARCHAR(10))
BEGIN
    SELECT CAST(s.OrderNo AS CHAR) AS ServiceOrderNo, s.Status AS ServiceOrderStatus, s.UnitNo, s.ServiceCenter
    FROM ServiceOrder s
    WHERE s.Company = Company AND CAST(s.OrderNo AS CHAR) = SONumber;
END$$
DELIMITER ;
