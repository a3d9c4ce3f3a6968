-- 替身：此处无法获得 ERP 数据库，这里只建它接收完工工单的一张表。
CREATE TABLE CompletionWorkOrder (
    WorkOrderNo varchar(50) PRIMARY KEY,
    NetWeight numeric(18, 2),
    CompleteTime timestamp
);
