/*
 * Appends timestamped lines to per-day files at Log/<type>/<name>_<yyyyMMdd>.log under the
 * application base directory. Callers share the instance from GetIns, and a static lock keeps one
 * call's lines together.
 */
using System;
using System.Collections;
using System.IO;

namespace Common
{
    /// <summary>
    /// 日志：写入程序目录下的 Log/<类型>/<名称>_<日期>.log
    /// </summary>
    public class Log
    {
        public enum LogType { FORDEBUGGING, ERROR }

        private static readonly Log ins = new Log();
        private static readonly object locker = new object();

        public static Log GetIns()
        {
            return ins;
        }

        /// <summary>
        /// 逐行写入列表中的内容，每行带时间
        /// </summary>
        public void WriteReadmeLog(ArrayList arrLog, LogType type, string logName)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", type.ToString());
            lock (locker)
            {
                Directory.CreateDirectory(dir);
                using (StreamWriter sw = File.AppendText(Path.Combine(dir, logName + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log")))
                {
                    foreach (object line in arrLog)
                    {
                        // Each line is stamped when it is written, and a null item writes only the
                        // stamp.
                        sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + line);
                    }
                }
            }
        }

        public void WriteErrorLog(Exception ex, LogType type)
        {
            // Errors of every LogType go to files named Error.
            WriteReadmeLog(new ArrayList { ex.ToString() }, type, "Error");
        }
    }
}
