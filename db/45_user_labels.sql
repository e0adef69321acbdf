-- Labels the sign-in mails read (UserManager.GenerateOTP: the subject of the one-time-code mail).
INSERT INTO MstLocalization (ResourceKey, IsForMobileWeb, CreatedBy, CreatedOn, `en-US`, `de-DE`) VALUES
('OTPEmailSubject', 0, 'system', '2026-01-01', 'Your eInspectionPlus sign-in code', 'Ihr eInspectionPlus-Anmeldecode');
