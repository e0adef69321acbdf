-- Master data of roles, menus and company/service-centre mappings (role 1 "Administrator" and user 1 "admin" are in 20_users.sql).
INSERT INTO MstRoleMenu (RoleMenuId, ParentId, RoleMenuCode, RoleMenuDescription, `View`, `New`, `Edit`, `Delete`, `Authorize`,
    ViewSelect, NewSelect, EditSelect, DeleteSelect, AuthorizeSelect, SortOrder, IsActive)
VALUES
(1, 0, 'Administration', 'Administration', 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 1),
(2, 1, 'Roles', 'Roles and rights', 1, 1, 1, 1, 0, 1, 0, 0, 0, 0, 2, 1),
(3, 1, 'Users', 'Users', 1, 1, 1, 1, 0, 1, 0, 0, 0, 0, 3, 1),
(4, 1, 'AuthorizedApps', 'Client applications', 1, 1, 1, 1, 0, 1, 0, 0, 0, 0, 4, 1),
(5, 0, 'Equipment', 'Equipment', 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 5, 1),
(6, 5, 'AddEquipment', 'Add equipment', 1, 1, 0, 0, 1, 1, 0, 0, 0, 0, 6, 1),
(7, 5, 'RentalContract', 'Rental contracts', 1, 0, 1, 0, 1, 1, 0, 0, 0, 0, 7, 1),
(8, 5, 'AllowCycleCount', 'Cycle count', 1, 0, 0, 0, 1, 1, 0, 0, 0, 0, 8, 1),
(9, 5, 'AllowMultipleCycleCount', 'Multiple cycle counts', 1, 0, 0, 0, 1, 1, 0, 0, 0, 0, 9, 1);

INSERT INTO MstRoleAuthorization (RoleId, RoleMenuId, `View`, `New`, `Edit`, `Delete`, `Authorize`, IsDelete, CreatedBy)
SELECT 1, m.RoleMenuId, m.`View`, m.`New`, m.`Edit`, m.`Delete`, m.`Authorize`, 0, 'system' FROM MstRoleMenu m;

-- App menus; a menu whose MenuCode is a RoleMenuCode shows only when the role authorises that menu.
INSERT INTO MstAppMenu (MenuId, MenuCode, MenuDescription, MenuType, ActiveImage, InactiveImage, SortOrder, IsActive) VALUES
(1, 'Search', 'Search equipment', '5', 'ic_search_active.png', 'ic_search.png', 1, 1),
(2, 'AddEquipment', 'Add equipment', '2', 'ic_add_active.png', 'ic_add.png', 2, 1),
(3, 'RFID', 'RFID scan', '1', 'ic_rfid_active.png', 'ic_rfid.png', 3, 1),
(4, 'Offline', 'Offline inspections', '3', 'ic_offline_active.png', 'ic_offline.png', 4, 1),
(5, 'AppNotifications', 'Notifications', '4', 'ic_notif_active.png', 'ic_notif.png', 5, 1),
(6, 'RentalContract', 'Rental contracts', '6', 'ic_rental_active.png', 'ic_rental.png', 6, 1),
(7, 'AllowCycleCount', 'Cycle count', '8', 'ic_cycle_active.png', 'ic_cycle.png', 7, 1),
(8, 'Settings', 'Settings', '7', 'ic_settings_active.png', 'ic_settings.png', 8, 1);

-- Companies and service centres of user 1 (admin) and of UserId 0 (the tenant's own list).
INSERT INTO MstCompanyAndServiceCenterDetail (UserId, Company, ServiceCenter, DefaultCompany, DefaultServiceCenter, IsDelete, CreatedBy) VALUES
(1, 'C01', 'SC01', 'C01', 'SC01', 0, 'system'),
(1, 'C01', 'SC02', 'C01', 'SC01', 0, 'system'),
(1, 'C02', 'SC03', 'C01', 'SC01', 0, 'system'),
(1, 'C02', 'SC04', 'C01', 'SC01', 0, 'system'),
(0, 'C01', 'SC01', 'C01', 'SC01', 0, 'system'),
(0, 'C01', 'SC02', 'C01', 'SC01', 0, 'system'),
(0, 'C02', 'SC03', 'C01', 'SC01', 0, 'system'),
(0, 'C02', 'SC04', 'C01', 'SC01', 0, 'system');

INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, Module, ValueType, GroupName, Description,
    ConfigurationType, IsVisible, IsEditable, DefaultValue, IsMELNELINSettings, IsEETSettings, IsKeyVault, OrderSequence, CreatedBy)
VALUES
('ScRecordCount', '2', 'all', 'all', 0, 'int', 'General', 'Service centres per page in the service-centre picker', 1, 1, 1, '2', 0, 0, 0, 0, 'system'),
('ScSortBy', 'asc', 'all', 'all', 0, 'string', 'General', 'Service-centre picker order: asc (by code) or desc (by description)', 1, 1, 1, 'asc', 0, 0, 0, 0, 'system');
