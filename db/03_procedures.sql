-- Local stored procedures of DBPropertyLocal (suffix = DefaultSetting.Product).
-- MariaDB types COALESCE(bit, 0) as INT; AsBit gives back the TINYINT(1) that the callers read with Field<bool>.
CREATE FUNCTION `AsBit`(Value INT) RETURNS TINYINT(1) DETERMINISTIC RETURN Value <> 0;

DELIMITER $$
CREATE PROCEDURE `eInspectionPlus_GetRoleById_EIP`(IN RoleId INT)
BEGIN
    SELECT r.RoleId, r.RoleName, r.RoleDescription, m.ParentId, m.RoleMenuId, m.RoleMenuCode, m.RoleMenuDescription,
           AsBit(COALESCE(a.`View`, 0)) AS `View`, AsBit(COALESCE(a.`New`, 0)) AS `New`, AsBit(COALESCE(a.`Edit`, 0)) AS `Edit`,
           AsBit(COALESCE(a.`Delete`, 0)) AS `Delete`, AsBit(COALESCE(a.`Authorize`, 0)) AS `Authorize`,
           m.`View` AS EnableView, m.`New` AS EnableNew, m.`Edit` AS EnableEdit, m.`Delete` AS EnableDelete,
           m.`Authorize` AS EnableAuthorize, r.IsSysRole
    FROM MstRole r
    JOIN MstRoleMenu m ON m.IsActive = 1
    LEFT JOIN MstRoleAuthorization a ON a.RoleId = r.RoleId AND a.RoleMenuId = m.RoleMenuId AND a.IsDelete = 0
    WHERE r.RoleId = RoleId
    ORDER BY m.SortOrder;
END$$
DELIMITER ;
