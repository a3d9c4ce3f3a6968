-- AutoScale 数据库：工单
CREATE TABLE WorkOrder (
    WorkOrderNo varchar(50) PRIMARY KEY,
    NetWeight numeric(18, 2),
    CompleteTime timestamp, -- 完工前为空
    UploadTime timestamp    -- 上传前为空
);
