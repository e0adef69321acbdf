-- Rows a fresh install needs.
INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, Module, ValueType, GroupName, Description,
    ConfigurationType, IsVisible, IsEditable, DefaultValue, IsMELNELINSettings, IsEETSettings, IsKeyVault, OrderSequence, CreatedBy)
VALUES
('ConnectionTimeOut', '3000', 'all', 'all', 0, 'int', 'General', 'Database command timeout', 1, 0, 0, '3000', 0, 0, 0, 0, 'system');

INSERT INTO MstCustomError (ErrorId, ErrorCode, ErrorDescription, SystemErrorCode) VALUES
(1, 101, 'The network is not available. Please check the connection and try again.', 'NETWORK_ERROR'),
(2, 102, 'Your session has expired. Please sign in again.', 'SESSION_EXPIRED'),
(3, 103, 'The equipment could not be found.', 'EQUIPMENT_NOT_FOUND');
