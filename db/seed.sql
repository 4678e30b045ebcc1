-- 组合商品包装单：初始数据
SET NAMES utf8mb4;

INSERT INTO Users (UserID, UserName) VALUES ('admin', '系统管理员'), ('clerk', '录入员');

INSERT INTO UserRight (UserID, RightID) VALUES
('admin', 'WSetPackage.Up'), ('admin', 'WSetPackage.Down'), ('admin', 'WSetPackage.New'),
('admin', 'WSetPackage.Modify'), ('admin', 'WSetPackage.Delete'), ('admin', 'WSetPackage.Save'),
('admin', 'WSetPackage.Cancel'), ('admin', 'WSetPackage.Post'), ('admin', 'WSetPackage.MultiplePost'),
('admin', 'WSetPackage.Print'), ('admin', 'WSetPackage.Export'),
('admin', 'WareReceiveShowPurPrice'), ('admin', 'AllowEditBillBuildDate'), ('admin', 'ShowDpPrice'),
('clerk', 'WSetPackage.New'), ('clerk', 'WSetPackage.Modify'), ('clerk', 'WSetPackage.Delete'),
('clerk', 'WSetPackage.Save'), ('clerk', 'WSetPackage.Cancel');

INSERT INTO UserWarehouse (UserID, Warehouse_No) VALUES
('admin', 'W01'), ('admin', 'W02'), ('clerk', 'W01'), ('clerk', 'W02');

INSERT INTO Options (OptionName, OptionValue) VALUES
('GetPurchasePriceType', '4'), ('MaxSizeCount', '6'),
('PurchasePriceDecimal', '2'), ('PurchaseDiscountDecimal', '2');

INSERT INTO Language (ModuleID, LanguageID, `Text`) VALUES
('Common', 'CheckWarehouseStockDate', '库存日期已结账，不允许操作'),
('Common', 'Message', '提示'),
('Common', 'PleaseSelectOneRow', '请选择一行'),
('Common', 'GoodsOrZhuJiMa', '货号或助记码'),
('Common', 'sameGoods_no', '货号重复'),
('FormSetPackage', 'isNoQuantity', '请输入数字');

-- W01 检查库存，超出库存禁止，库存已结账至 2024-01-31；W02 不检查库存
INSERT INTO Warehouse (Warehouse_No, Warehouse_Na, CheckStock, Ware_StockControlMode, Ware_StockOverControlMode, AllowMinusStock, StockDate) VALUES
('W01', '主仓', 1, '0', '2', 0, '2024-01-31'),
('W02', '副仓', 0, '0', '2', 0, NULL);

INSERT INTO Supply (Supply_No, Supply_Abv, Supply_Name, AccountDate) VALUES
('S01', '华美制衣', '华美制衣有限公司', '2024-01-31'),
('S02', '宏达针织', '宏达针织厂', NULL);

INSERT INTO SizeClass (Size_Class, S1, S2, S3, S4, S5, S6) VALUES ('01', 'S', 'M', 'L', 'XL', '2XL', '3XL');

INSERT INTO Color (ColorID, Color) VALUES ('01', '黑色'), ('02', '白色'), ('03', '红色');

-- TZ001/TZ002 组合商品；T001/K001/W001 子商品
INSERT INTO Goods (Goods_No, Goods_Name, Size_Class, DpPrice, WholeSalePrice, Mnemonic) VALUES
('TZ001', '休闲套装A', '01', 199.00, 100.00, 'XXTZA'),
('TZ002', '运动套装B', '01', 159.00, 80.00, 'YDTZB'),
('T001', '圆领T恤', '01', 99.00, 45.00, 'YLTX'),
('K001', '休闲短裤', '01', 129.00, 60.00, 'XXDK'),
('W001', '运动袜', '01', 19.00, 8.00, 'YDW');

INSERT INTO GoodsColor (Goods_No, ColorID) VALUES
('TZ001', '01'), ('TZ001', '02'), ('TZ002', '01'),
('T001', '01'), ('T001', '02'), ('K001', '01'), ('W001', '01'), ('W001', '03');

INSERT INTO `Plan` (Goods_No, MachiningPrice, MaterialPrice) VALUES
('TZ001', 60.00, 30.00), ('TZ002', 50.00, 20.00),
('T001', 25.00, 15.00), ('K001', 30.00, 20.00), ('W001', 4.00, 2.00);

INSERT INTO Stock (Warehouse_No, Goods_No, ColorID, `Long`, S1, S2, S3, S4, S5, S6) VALUES
('W01', 'T001', '01', '', 10, 20, 20, 10, 0, 0),
('W01', 'T001', '02', '', 0, 5, 5, 0, 0, 0),
('W01', 'K001', '01', '', 0, 10, 15, 8, 0, 0),
('W01', 'W001', '01', '', 30, 30, 30, 0, 0, 0),
('W02', 'T001', '01', '', 0, 0, 2, 0, 0, 0),
('W02', 'K001', '01', '', 0, 0, 2, 0, 0, 0),
('W02', 'TZ001', '01', '', 0, 0, 1, 0, 0, 0);

-- 两张单据：SP20260105001 未审核，SP20260106001 已审核，均在 W02
INSERT INTO SetPackage (SetPackageID, Pack_Date, Manual_ID, Warehouse_No, Supply_No, Remark, Operator, Input_Date, ModifyOperator, ModifyDate, Posted, PostUser, PostedDate) VALUES
('SP20260105001', '2026-01-05', 'M0001', 'W02', 'S02', '样例未审核', 'admin', '2026-01-05 09:30:00', NULL, NULL, 0, NULL, NULL),
('SP20260106001', '2026-01-06', 'M0002', 'W02', 'S01', '样例已审核', 'clerk', '2026-01-06 09:00:00', NULL, NULL, 1, 'admin', '2026-01-06 10:00:00');

INSERT INTO SetPackageParentGoods (SetPackageParentGoodsID, SetPackageID, Goods_No, Size_Class, Quantity, DpPrice, UnitPrice, Discount, `Explain`) VALUES
('SP20260105001P001', 'SP20260105001', 'TZ001', '01', 2, 199.00, 105.00, 0.53, ''),
('SP20260106001P001', 'SP20260106001', 'TZ002', '01', 1, 159.00, 53.00, 0.33, '');

INSERT INTO SetPackageChildGoods (SetPackageChildGoodsID, SetPackageID, ParentGoods_No, Goods_No, Size_Class, Quantity, DpPrice, UnitPrice, Discount, `Explain`) VALUES
('SP20260105001C001', 'SP20260105001', 'TZ001', 'T001', '01', 2, 99.00, 45.00, 0.45, ''),
('SP20260105001C002', 'SP20260105001', 'TZ001', 'K001', '01', 2, 129.00, 60.00, 0.47, ''),
('SP20260106001C001', 'SP20260106001', 'TZ002', 'T001', '01', 1, 99.00, 45.00, 0.45, ''),
('SP20260106001C002', 'SP20260106001', 'TZ002', 'W001', '01', 1, 19.00, 8.00, 0.42, '');

INSERT INTO SetPackageParentDetail (SetPackageParentGoodsID, SetPackageID, ColorID, `Long`, Quantity, S1, S2, S3, S4, S5, S6) VALUES
('SP20260105001P001', 'SP20260105001', '01', '', 2, 0, 1, 1, 0, 0, 0),
('SP20260106001P001', 'SP20260106001', '01', '', 1, 0, 0, 1, 0, 0, 0);

INSERT INTO SetPackageChildDetail (SetPackageChildGoodsID, SetPackageID, ColorID, `Long`, Quantity, S1, S2, S3, S4, S5, S6) VALUES
('SP20260105001C001', 'SP20260105001', '01', '', 2, 0, 1, 1, 0, 0, 0),
('SP20260105001C002', 'SP20260105001', '01', '', 2, 0, 1, 1, 0, 0, 0),
('SP20260106001C001', 'SP20260106001', '01', '', 1, 0, 0, 1, 0, 0, 0),
('SP20260106001C002', 'SP20260106001', '01', '', 1, 0, 0, 1, 0, 0, 0);

INSERT INTO BillRequiredField (ModuleID, ControlName) VALUES ('SetPackage', 'deDate');

-- 单据列表查询：参数为 NULL 时不限制
INSERT INTO Report (Dll, ModuleID, SqlText) VALUES ('Torvoza.Fgs.DAL.SetPackage', 'Torvoza.Fgs.DAL.SetPackageFind',
'SELECT s.SetPackageID AS `单号`, s.Pack_Date AS `日期`, s.Manual_ID AS `手工单号`,
    s.Warehouse_No AS `仓库编号`, w.Warehouse_Na AS `仓库名称`, s.Supply_No AS `供应商编号`, p.Supply_Abv AS `供应商简称`,
    s.Posted AS `审核`, IFNULL(g.Amount, 0) AS `采购额`, IFNULL(g.DpAmount, 0) AS `吊牌额`
FROM SetPackage s
LEFT JOIN Warehouse w ON w.Warehouse_No = s.Warehouse_No
LEFT JOIN Supply p ON p.Supply_No = s.Supply_No
LEFT JOIN (SELECT SetPackageID, SUM(UnitPrice * Quantity) AS Amount, SUM(DpPrice * Quantity) AS DpAmount
    FROM SetPackageParentGoods GROUP BY SetPackageID) g ON g.SetPackageID = s.SetPackageID
WHERE (@BeginDate IS NULL OR s.Pack_Date >= DATE(@BeginDate))
    AND (@EndDate IS NULL OR s.Pack_Date < DATE(@EndDate) + INTERVAL 1 DAY)
    AND (@SetPackageID IS NULL OR s.SetPackageID LIKE CONCAT(''%'', @SetPackageID, ''%''))
    AND (@Warehouse_No IS NULL OR s.Warehouse_No = @Warehouse_No)
    AND (@Supply_No IS NULL OR s.Supply_No = @Supply_No)
    AND (@Posted IS NULL OR s.Posted = @Posted)
    AND (@UserID IS NULL OR s.Warehouse_No IN (SELECT Warehouse_No FROM UserWarehouse WHERE UserID = @UserID))
ORDER BY s.SetPackageID');
