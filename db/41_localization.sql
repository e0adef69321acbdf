-- Labels: one row per resource key, one column per language (the columns after ModifiedOn are the language codes),
-- the languages added by the admin, and the local procedures of DBPropertyLocal that read and write them.
CREATE TABLE `MstLocalization` (
    `ResourceKey` VARCHAR(255) NOT NULL,
    `IsForMobileWeb` INT NOT NULL DEFAULT 0,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    `en-US` TEXT NULL,
    `de-DE` TEXT NULL,
    PRIMARY KEY (`ResourceKey`)
);

CREATE TABLE `MstLanguage` (
    `LanguageCode` VARCHAR(50) NOT NULL,
    `Description` VARCHAR(255) NULL,
    `ERPLanguageCode` VARCHAR(50) NULL,
    `GMAPLanguageCode` VARCHAR(50) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    PRIMARY KEY (`LanguageCode`)
);

INSERT INTO MstCulture (CultureCode, CultureDesc) VALUES ('en-US', 'English'), ('de-DE', 'Deutsch');
INSERT INTO MstLanguage (LanguageCode, Description, ERPLanguageCode, GMAPLanguageCode, CreatedBy) VALUES
('en-US', 'English', 'EN', 'en', 'system'),
('de-DE', 'Deutsch', 'DE', 'de', 'system');

INSERT INTO MstLocalization (ResourceKey, IsForMobileWeb, CreatedBy, CreatedOn, `en-US`, `de-DE`) VALUES
('lblUserName', 1, 'system', '2026-01-01', 'User name', 'Benutzername'),
('lblPassword', 1, 'system', '2026-01-01', 'Password', 'Passwort'),
('btnLogin', 1, 'system', '2026-01-01', 'Sign in', 'Anmelden'),
('lblForgotPassword', 1, 'system', '2026-01-01', 'Forgot password?', 'Passwort vergessen?'),
('lblCompany', 0, 'system', '2026-01-01', 'Company', 'Firma'),
('lblServiceCenter', 0, 'system', '2026-01-01', 'Service center', 'Servicecenter'),
('lblUnitNo', 1, 'system', '2026-01-01', 'Unit number', 'Einheitennummer'),
('lblSearch', 1, 'system', '2026-01-01', 'Search', 'Suchen'),
('lblSave', 0, 'system', '2026-01-01', 'Save', 'Speichern'),
('lblCancel', 0, 'system', '2026-01-01', 'Cancel', 'Abbrechen'),
('Intro_Search', 1, 'system', '2026-01-01', 'Find any unit by number, serial or barcode.', 'Jede Einheit per Nummer, Seriennummer oder Barcode finden.'),
('Intro_Inspect', 1, 'system', '2026-01-01', 'Inspect equipment and record its condition.', 'Geräte prüfen und ihren Zustand erfassen.'),
('Intro_Sync', 1, 'system', '2026-01-01', 'Work offline; your inspections sync when you are back online.', 'Offline arbeiten; Prüfungen werden bei Verbindung synchronisiert.');

DELIMITER $$
CREATE PROCEDURE `eInspectionPlus_GetLocalizationColumns_EIP`()
BEGIN
    SELECT COLUMN_NAME FROM information_schema.COLUMNS
    WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'MstLocalization' AND ORDINAL_POSITION > 6
    ORDER BY ORDINAL_POSITION;
END$$

CREATE PROCEDURE `eInspectionPlus_GetLocalizationList_EIP`(IN Culture VARCHAR(50))
BEGIN
    IF EXISTS (SELECT 1 FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'MstLocalization'
               AND ORDINAL_POSITION > 6 AND COLUMN_NAME = Culture) THEN
        SET @sql = CONCAT('SELECT ResourceKey, COALESCE(`', Culture, '`, '''') AS ResourceValue, CreatedOn, ',
                          'COALESCE(ModifiedOn, CreatedOn) AS ModifiedOn FROM MstLocalization ORDER BY ResourceKey');
        PREPARE stmt FROM @sql;
        EXECUTE stmt;
        DEALLOCATE PREPARE stmt;
    ELSE
        SELECT ResourceKey, '' AS ResourceValue, CreatedOn, ModifiedOn FROM MstLocalization WHERE 1 = 0;
    END IF;
END$$

-- The labels of one language changed after LastSyncDate (all of them without one); the value column is named LanguageCode.
CREATE PROCEDURE `eInspectionPlus_GetLocalizationByLanguageCode_EIP`(IN LanguageCode VARCHAR(50), IN LastSyncDate VARCHAR(50))
BEGIN
    IF EXISTS (SELECT 1 FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'MstLocalization'
               AND ORDINAL_POSITION > 6 AND COLUMN_NAME = LanguageCode) THEN
        SET @since = COALESCE(STR_TO_DATE(NULLIF(LastSyncDate, ''), '%m/%d/%Y %H:%i:%s'), CAST(NULLIF(LastSyncDate, '') AS DATETIME(6)));
        SET @sql = CONCAT('SELECT ResourceKey, COALESCE(`', LanguageCode, '`, '''') AS LanguageCode, CreatedOn, ',
                          'COALESCE(ModifiedOn, CreatedOn) AS ModifiedOn FROM MstLocalization ',
                          'WHERE @since IS NULL OR COALESCE(ModifiedOn, CreatedOn) > @since ORDER BY ResourceKey');
        PREPARE stmt FROM @sql;
        EXECUTE stmt;
        DEALLOCATE PREPARE stmt;
    ELSE
        SELECT ResourceKey, '' AS LanguageCode, CreatedOn, ModifiedOn FROM MstLocalization WHERE 1 = 0;
    END IF;
END$$

-- Every key with the values of all languages joined by '|' in column order.
CREATE PROCEDURE `eInspectionPlus_GetLocalizationAllData_EIP`()
BEGIN
    SELECT GROUP_CONCAT(CONCAT('COALESCE(`', COLUMN_NAME, '`, '''')') ORDER BY ORDINAL_POSITION SEPARATOR ', ') INTO @cols
    FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'MstLocalization' AND ORDINAL_POSITION > 6;
    SET @sql = CONCAT('SELECT ResourceKey, CONCAT_WS(''|'', ', @cols, ') AS ResourceValues, IsForMobileWeb FROM MstLocalization ORDER BY ResourceKey');
    PREPARE stmt FROM @sql;
    EXECUTE stmt;
    DEALLOCATE PREPARE stmt;
END$$

-- Keys joined by '|'; per key the values of the language columns joined by ',' (in column order), the keys' lists
-- joined by '|'; an existing key is updated, a new one inserted; the keys of DeleteKeyList ('|'-joined) are deleted.
CREATE PROCEDURE `eInspectionPlus_SetLocalizationList_EIP`(IN ResourceKeyList TEXT, IN ResourceValueList TEXT, IN InsertedBy VARCHAR(255),
    IN IsForMobileWebList TEXT, IN DeleteKeyList TEXT)
BEGIN
    DECLARE inserted INT DEFAULT 0;
    DECLARE updated INT DEFAULT 0;
    DECLARE deleted INT DEFAULT 0;
    DECLARE i INT DEFAULT 1;
    DECLARE j INT;
    DECLARE keyCount INT;
    DECLARE colCount INT;
    DECLARE valCount INT;
    DECLARE vals TEXT;
    DECLARE assignments TEXT;
    DECLARE cols TEXT;
    DECLARE insertValues TEXT;
    DECLARE col VARCHAR(64);
    DECLARE val TEXT;

    SELECT GROUP_CONCAT(COLUMN_NAME ORDER BY ORDINAL_POSITION SEPARATOR '|'), COUNT(*) INTO @langs, colCount
    FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'MstLocalization' AND ORDINAL_POSITION > 6;

    SET keyCount = IF(COALESCE(ResourceKeyList, '') = '', 0, LENGTH(ResourceKeyList) - LENGTH(REPLACE(ResourceKeyList, '|', '')) + 1);
    WHILE i <= keyCount DO
        SET @key = SUBSTRING_INDEX(SUBSTRING_INDEX(ResourceKeyList, '|', i), '|', -1);
        SET vals = SUBSTRING_INDEX(SUBSTRING_INDEX(ResourceValueList, '|', i), '|', -1);
        SET valCount = IF(ResourceValueList IS NULL OR i > LENGTH(ResourceValueList) - LENGTH(REPLACE(ResourceValueList, '|', '')) + 1, 0,
                          LENGTH(vals) - LENGTH(REPLACE(vals, ',', '')) + 1);
        SET @mobile = CAST(COALESCE(NULLIF(SUBSTRING_INDEX(SUBSTRING_INDEX(COALESCE(IsForMobileWebList, ''), '|', i), '|', -1), ''), '0') AS SIGNED);
        SET @user = InsertedBy;
        SET assignments = '';
        SET cols = '';
        SET insertValues = '';
        SET j = 1;
        WHILE j <= LEAST(colCount, valCount) DO
            SET col = SUBSTRING_INDEX(SUBSTRING_INDEX(@langs, '|', j), '|', -1);
            SET val = SUBSTRING_INDEX(SUBSTRING_INDEX(vals, ',', j), ',', -1);
            SET assignments = CONCAT(assignments, ', `', col, '` = ', QUOTE(val));
            SET cols = CONCAT(cols, ', `', col, '`');
            SET insertValues = CONCAT(insertValues, ', ', QUOTE(val));
            SET j = j + 1;
        END WHILE;
        IF EXISTS (SELECT 1 FROM MstLocalization WHERE ResourceKey = @key) THEN
            SET @sql = CONCAT('UPDATE MstLocalization SET IsForMobileWeb = @mobile, ModifiedBy = @user, ModifiedOn = UTC_TIMESTAMP(6)',
                              assignments, ' WHERE ResourceKey = @key');
            SET updated = updated + 1;
        ELSE
            SET @sql = CONCAT('INSERT INTO MstLocalization (ResourceKey, IsForMobileWeb, CreatedBy, CreatedOn', cols,
                              ') VALUES (@key, @mobile, @user, UTC_TIMESTAMP(6)', insertValues, ')');
            SET inserted = inserted + 1;
        END IF;
        PREPARE stmt FROM @sql;
        EXECUTE stmt;
        DEALLOCATE PREPARE stmt;
        SET i = i + 1;
    END WHILE;

    SET i = 1;
    SET keyCount = IF(COALESCE(DeleteKeyList, '') = '', 0, LENGTH(DeleteKeyList) - LENGTH(REPLACE(DeleteKeyList, '|', '')) + 1);
    WHILE i <= keyCount DO
        DELETE FROM MstLocalization WHERE ResourceKey = SUBSTRING_INDEX(SUBSTRING_INDEX(DeleteKeyList, '|', i), '|', -1);
        SET deleted = deleted + ROW_COUNT();
        SET i = i + 1;
    END WHILE;

    SELECT inserted, updated, deleted;
END$$

-- Adds a language: its column in MstLocalization, its culture and its ERP / map language codes.
-- Response 1 = added, 2 = the language exists already.
CREATE PROCEDURE `eInspectionPlus_SetNewLangauge_EIP`(IN ERPLanguageCode VARCHAR(50), IN GMAPLanguageCode VARCHAR(50),
    IN LanguageCode VARCHAR(50), IN Description VARCHAR(255), IN InsertedBy VARCHAR(255))
BEGIN
    IF EXISTS (SELECT 1 FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'MstLocalization'
               AND COLUMN_NAME = LanguageCode) THEN
        SELECT 2 AS Response;
    ELSE
        SET @sql = CONCAT('ALTER TABLE MstLocalization ADD COLUMN `', REPLACE(LanguageCode, '`', ''), '` TEXT NULL');
        PREPARE stmt FROM @sql;
        EXECUTE stmt;
        DEALLOCATE PREPARE stmt;
        INSERT INTO MstCulture (CultureCode, CultureDesc) VALUES (LanguageCode, Description)
            ON DUPLICATE KEY UPDATE CultureDesc = Description;
        INSERT INTO MstLanguage (LanguageCode, Description, ERPLanguageCode, GMAPLanguageCode, CreatedBy)
            VALUES (LanguageCode, Description, ERPLanguageCode, GMAPLanguageCode, InsertedBy);
        SELECT 1 AS Response;
    END IF;
END$$
DELIMITER ;
