-- 组合商品包装单：表结构（可重复载入，先删后建）
SET NAMES utf8mb4;

DROP TABLE IF EXISTS Users, UserRight, UserWarehouse, Options, Language, Warehouse, Supply, SizeClass,
    Color, Goods, GoodsColor, `Plan`, Stock, SetPackage, SetPackageParentGoods, SetPackageChildGoods,
    SetPackageParentDetail, SetPackageChildDetail, OperateLog, GridViewProperty, BillRequiredField, Report;

CREATE TABLE Users (
    UserID VARCHAR(20) NOT NULL PRIMARY KEY,
    UserName VARCHAR(50)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE UserRight (
    UserID VARCHAR(20) NOT NULL,
    RightID VARCHAR(100) NOT NULL,
    PRIMARY KEY (UserID, RightID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE UserWarehouse (
    UserID VARCHAR(20) NOT NULL,
    Warehouse_No VARCHAR(20) NOT NULL,
    PRIMARY KEY (UserID, Warehouse_No)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Options (
    OptionName VARCHAR(50) NOT NULL PRIMARY KEY,
    OptionValue VARCHAR(200)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Language (
    ModuleID VARCHAR(50) NOT NULL,
    LanguageID VARCHAR(100) NOT NULL,
    `Text` VARCHAR(500),
    PRIMARY KEY (ModuleID, LanguageID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Warehouse (
    Warehouse_No VARCHAR(20) NOT NULL PRIMARY KEY,
    Warehouse_Na VARCHAR(50),
    CheckStock BOOLEAN NOT NULL DEFAULT 0,
    Ware_StockControlMode VARCHAR(10) NOT NULL DEFAULT '0',       -- 0 在库库存 其他 可用库存
    Ware_StockOverControlMode VARCHAR(10) NOT NULL DEFAULT '0',   -- 0 不控制 1 提示 2 禁止
    AllowMinusStock BOOLEAN NOT NULL DEFAULT 0,
    StockDate DATETIME NULL                                       -- 库存结账日期
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Supply (
    Supply_No VARCHAR(20) NOT NULL PRIMARY KEY,
    Supply_Abv VARCHAR(50),
    Supply_Name VARCHAR(100),
    AccountDate DATETIME NULL                                     -- 应付结账日期
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SizeClass (
    Size_Class VARCHAR(20) NOT NULL PRIMARY KEY,
    S1 VARCHAR(10), S2 VARCHAR(10), S3 VARCHAR(10), S4 VARCHAR(10), S5 VARCHAR(10), S6 VARCHAR(10)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Color (
    ColorID VARCHAR(10) NOT NULL PRIMARY KEY,
    Color VARCHAR(50)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Goods (
    Goods_No VARCHAR(30) NOT NULL PRIMARY KEY,
    Goods_Name VARCHAR(100),
    Size_Class VARCHAR(20),
    DpPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    WholeSalePrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    Mnemonic VARCHAR(50)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE GoodsColor (
    Goods_No VARCHAR(30) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    PRIMARY KEY (Goods_No, ColorID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `Plan` (
    Goods_No VARCHAR(30) NOT NULL PRIMARY KEY,
    MachiningPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    MaterialPrice DECIMAL(18,2) NOT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Stock (
    Warehouse_No VARCHAR(20) NOT NULL,
    Goods_No VARCHAR(30) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    `Long` VARCHAR(10) NOT NULL DEFAULT '',
    S1 INT NOT NULL DEFAULT 0, S2 INT NOT NULL DEFAULT 0, S3 INT NOT NULL DEFAULT 0,
    S4 INT NOT NULL DEFAULT 0, S5 INT NOT NULL DEFAULT 0, S6 INT NOT NULL DEFAULT 0,
    PRIMARY KEY (Warehouse_No, Goods_No, ColorID, `Long`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SetPackage (
    SetPackageID VARCHAR(30) NOT NULL PRIMARY KEY,
    Pack_Date DATETIME,
    Manual_ID VARCHAR(50),
    Warehouse_No VARCHAR(20),
    Supply_No VARCHAR(20),
    Remark VARCHAR(200),
    Operator VARCHAR(20),
    Input_Date DATETIME,
    ModifyOperator VARCHAR(20),
    ModifyDate DATETIME,
    Posted BOOLEAN NOT NULL DEFAULT 0,
    PostUser VARCHAR(20),
    PostedDate DATETIME
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SetPackageParentGoods (
    SetPackageParentGoodsID VARCHAR(40) NOT NULL PRIMARY KEY,
    SetPackageID VARCHAR(30) NOT NULL,
    Goods_No VARCHAR(30),
    Size_Class VARCHAR(20),
    Quantity INT NOT NULL DEFAULT 0,
    DpPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    UnitPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    Discount DECIMAL(18,4) NOT NULL DEFAULT 0,
    `Explain` VARCHAR(200),
    KEY IX_SetPackageParentGoods (SetPackageID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SetPackageChildGoods (
    SetPackageChildGoodsID VARCHAR(40) NOT NULL PRIMARY KEY,
    SetPackageID VARCHAR(30) NOT NULL,
    ParentGoods_No VARCHAR(30),
    Goods_No VARCHAR(30),
    Size_Class VARCHAR(20),
    Quantity INT NOT NULL DEFAULT 0,
    DpPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    UnitPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    Discount DECIMAL(18,4) NOT NULL DEFAULT 0,
    `Explain` VARCHAR(200),
    KEY IX_SetPackageChildGoods (SetPackageID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SetPackageParentDetail (
    SetPackageParentGoodsID VARCHAR(40) NOT NULL,
    SetPackageID VARCHAR(30) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    `Long` VARCHAR(10) NOT NULL DEFAULT '',
    Quantity INT NOT NULL DEFAULT 0,
    S1 INT NOT NULL DEFAULT 0, S2 INT NOT NULL DEFAULT 0, S3 INT NOT NULL DEFAULT 0,
    S4 INT NOT NULL DEFAULT 0, S5 INT NOT NULL DEFAULT 0, S6 INT NOT NULL DEFAULT 0,
    PRIMARY KEY (SetPackageParentGoodsID, ColorID, `Long`),
    KEY IX_SetPackageParentDetail (SetPackageID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SetPackageChildDetail (
    SetPackageChildGoodsID VARCHAR(40) NOT NULL,
    SetPackageID VARCHAR(30) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    `Long` VARCHAR(10) NOT NULL DEFAULT '',
    Quantity INT NOT NULL DEFAULT 0,
    S1 INT NOT NULL DEFAULT 0, S2 INT NOT NULL DEFAULT 0, S3 INT NOT NULL DEFAULT 0,
    S4 INT NOT NULL DEFAULT 0, S5 INT NOT NULL DEFAULT 0, S6 INT NOT NULL DEFAULT 0,
    PRIMARY KEY (SetPackageChildGoodsID, ColorID, `Long`),
    KEY IX_SetPackageChildDetail (SetPackageID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE OperateLog (
    LogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserID VARCHAR(20),
    LogTime DATETIME,
    LogType SMALLINT NOT NULL DEFAULT 0,
    FileName VARCHAR(100),
    ModuleName VARCHAR(100),
    Operate VARCHAR(50),
    BillID VARCHAR(30),
    Remark VARCHAR(500)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE GridViewProperty (
    UserID VARCHAR(20) NOT NULL,
    FormName VARCHAR(100) NOT NULL,
    ViewName VARCHAR(100) NOT NULL,
    FieldName VARCHAR(100) NOT NULL,
    Visible BOOLEAN NOT NULL DEFAULT 1,
    VisibleIndex INT NOT NULL DEFAULT 0,
    Width INT NOT NULL DEFAULT 0,
    PRIMARY KEY (UserID, FormName, ViewName, FieldName)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE BillRequiredField (
    ModuleID VARCHAR(50) NOT NULL,
    ControlName VARCHAR(100) NOT NULL,
    PRIMARY KEY (ModuleID, ControlName)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Report (
    Dll VARCHAR(100) NOT NULL,
    ModuleID VARCHAR(100) NOT NULL,
    SqlText TEXT,
    PRIMARY KEY (Dll, ModuleID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
