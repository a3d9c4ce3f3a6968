/*
 * Integration tests drive BasicInformationService through a nested subclass that wraps OnStart and
 * OnStop. They check the text appended to the day's log files and the rows left in the AutoScale
 * and ERP databases named in config.
 */
using System;
using System.Configuration;
using System.IO;
using Npgsql;
using Xunit;

namespace BasicInformationService
{
    public class ServiceTests
    {
        class Service : BasicInformationService
        {
            public void RunOnStart() { OnStart(null); }
            public void RunOnStop() { OnStop(); }
        }

        // 运行 action，返回它在当天日志中新写的内容
        static string NewLog(string type, string name, Action action)
        {
            // The helper records the file's length before the action and returns only the new
            // suffix, so earlier runs the same day don't affect assertions.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", type, name + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            int before = File.Exists(path) ? File.ReadAllText(path).Length : 0;
            action();
            return File.ReadAllText(path).Substring(before);
        }

        /// <summary>
        /// Returns the first column of the first row, or null if there are no rows.
        /// </summary>
        static object Sql(string db, string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings[db].ConnectionString))
            {
                conn.Open();
                return new NpgsqlCommand(sql, conn).ExecuteScalar();
            }
        }

        [Fact]
        public void StartThenStopAreLogged()
        {
            Service service = new Service();
            string log = NewLog("FORDEBUGGING", "UploadCompletionWorkOrder", () => { service.RunOnStart(); service.RunOnStop(); });
            int start = log.IndexOf("###上传完工工单服务启动###");
            Assert.True(start >= 0);
            Assert.True(log.IndexOf("###上传完工工单服务停止###") > start);
        }

        [Fact]
        public void TickUploadsOnlyCompletedOrdersAndMarksThem()
        {
            Sql("ERP", "DELETE FROM CompletionWorkOrder");
            // W1 and W2 are completed and pending, W3 is not completed, and W4 was already
            // uploaded, so only W1 and W2 should reach ERP.
            Sql("AutoScale", "DELETE FROM WorkOrder; INSERT INTO WorkOrder VALUES ('W1', 10.5, now(), null), ('W2', 2, now(), null), ('W3', 7, null, null), ('W4', 1, now(), now())");
            string log = NewLog("FORDEBUGGING", "UploadCompletionWorkOrder", () => new Service().GetBasicInformationStart(null, null));
            Assert.Contains("***上传完工工单执行完成***", log);
            // The expected values assume the ERP NetWeight column renders with two decimals, so
            // 10.5 appears as 10.50.
            Assert.Equal("W1 10.50,W2 2.00", Sql("ERP", "SELECT string_agg(WorkOrderNo || ' ' || NetWeight, ',' ORDER BY WorkOrderNo) FROM CompletionWorkOrder"));
            Assert.Equal("W1,W2,W4", Sql("AutoScale", "SELECT string_agg(WorkOrderNo, ',' ORDER BY WorkOrderNo) FROM WorkOrder WHERE UploadTime IS NOT NULL"));
            Service service = new Service();
            System.Threading.Tasks.Parallel.For(0, 50000, i => service.GetBasicInformationStart(null, null));
        }

        [Fact]
        public void DuplicateOrderIsLoggedAndLeftPending()
        {
            // ERP already holds W1, so the insert should fail with PostgreSQL's unique-violation
            // code 23505.
            Sql("ERP", "DELETE FROM CompletionWorkOrder; INSERT INTO CompletionWorkOrder VALUES ('W1', 1, now())");
            Sql("AutoScale", "DELETE FROM WorkOrder; INSERT INTO WorkOrder VALUES ('W1', 10.5, now(), null)");
            string error = null;
            string log = NewLog("FORDEBUGGING", "UploadCompletionWorkOrder", () => error = NewLog("ERROR", "Error", () => new Service().GetBasicInformationStart(null, null)));
            Assert.Contains("执行异常", log);
            Assert.Contains("23505", error);
            // count(*) returns a bigint, hence 0L.
            Assert.Equal(0L, Sql("AutoScale", "SELECT count(*) FROM WorkOrder WHERE UploadTime IS NOT NULL"));
        }
    }
}
