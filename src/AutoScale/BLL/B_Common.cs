/*
 * Copies completed work orders from the AutoScale database into the ERP database's
 * CompletionWorkOrder table and stamps each copied order's UploadTime. Both connection strings are
 * read by name from the application config. All pending rows are loaded into a DataTable first,
 * then each row is inserted into ERP before it is marked in AutoScale.
 */
using System.Configuration;
using System.Data;
using Npgsql;

namespace AutoScale.BLL
{
    public class B_Common
    {
        /// <summary>
        /// 上传完工工单：已完工未上传的工单写入 ERP 接收表，再标记为已上传。
        /// 异常交给调用方记录，未标记的工单下次再传。
        /// </summary>
        public void UploadCompletionWorkOrder()
        {
            using (NpgsqlConnection conn = Open("AutoScale"))
            using (NpgsqlConnection erp = Open("ERP"))
            {
                DataTable dt = new DataTable();
                new NpgsqlDataAdapter("SELECT WorkOrderNo, NetWeight, CompleteTime FROM WorkOrder WHERE CompleteTime IS NOT NULL AND UploadTime IS NULL", conn).Fill(dt);
                foreach (DataRow row in dt.Rows)
                {
                    // The insert comes before the update, so if it throws (for example on a
                    // duplicate key), this row and every later row keep a null UploadTime and are
                    // selected again on the next call.
                    NpgsqlCommand insert = new NpgsqlCommand("INSERT INTO CompletionWorkOrder (WorkOrderNo, NetWeight, CompleteTime) VALUES (@no, @weight, @time)", erp);
                    insert.Parameters.AddWithValue("no", row["WorkOrderNo"]);
                    insert.Parameters.AddWithValue("weight", row["NetWeight"]);
                    insert.Parameters.AddWithValue("time", row["CompleteTime"]);
                    insert.ExecuteNonQuery();

                    NpgsqlCommand update = new NpgsqlCommand("UPDATE WorkOrder SET UploadTime = now() WHERE WorkOrderNo = @no", conn);
                    update.Parameters.AddWithValue("no", row["WorkOrderNo"]);
                    update.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// A name absent from config makes the indexer return null, which throws before any
        /// connection opens.
        /// </summary>
        private static NpgsqlConnection Open(string name)
        {
            NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings[name].ConnectionString);
            conn.Open();
            return conn;
        }
    }
}
