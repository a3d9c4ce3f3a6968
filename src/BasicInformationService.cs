/*
 * Runs as a Windows service that calls B_Common.UploadCompletionWorkOrder every 30 seconds from a
 * repeating System.Timers.Timer. OnStart and OnStop each write an event log entry and a debug log
 * line. Each timer tick logs a start line, runs the upload, then logs a completion line. An
 * exception in a tick is logged as debug text and as an error, and the timer keeps firing. Ticks
 * use their own local log list and B_Common instance rather than the fields.
 */
using System;
using System.ServiceProcess;
using Common;
using System.Collections;
using AutoScale.BLL;

namespace BasicInformationService
{
    public class BasicInformationService : ServiceBase
    {
        /// <summary>
        /// Shared by OnStart and OnStop, which clear it before each use so each log call writes
        /// only the message just added.
        /// </summary>
        private ArrayList arrLog = new ArrayList();
        /// <summary>
        /// Passed to every debug log write, so all of this service's messages go to one log.
        /// </summary>
        private string logName = "UploadCompletionWorkOrder";
        private B_Common bCommon = new B_Common();
        private System.ComponentModel.IContainer components = null;

        public BasicInformationService()
        {
            this.InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                EventLog.WriteEntry("AutoScale.UploadCompletionWorkOrder.Service Start");
                arrLog.Clear();
                arrLog.Add("###上传完工工单服务启动###");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FORDEBUGGING, logName);

                //循环执行
                //创建一个计时器
                System.Timers.Timer timer1 = new System.Timers.Timer();
                // 30000 milliseconds, so the first upload runs 30 seconds after start, not
                // immediately.
                timer1.Interval = 30000;                                //设置计时器间隔对象
                timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.GetBasicInformationStart);          //  到达时间的时候执行事件
                timer1.AutoReset = true;                              //设置是执行一次（false）还是一直执行(true)
                timer1.Enabled = true;                                //是否执行System.Timers.Timer.Elapsed事件

            }
            catch (Exception ex)
            {
                arrLog.Clear();
                arrLog.Add("执行异常：" + ex.Message);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FORDEBUGGING, logName);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        protected override void OnStop()
        {
            EventLog.WriteEntry("AutoScale.UploadCompletionWorkOrder.Service Stop");
            arrLog.Clear();
            arrLog.Add("###上传完工工单服务停止###");
            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FORDEBUGGING, logName);
        }

        public void GetBasicInformationStart(object source, System.Timers.ElapsedEventArgs e)
        {
            // This local list hides the field, so a tick never clears messages held for OnStart or
            // OnStop.
            ArrayList arrLog = new ArrayList();
            try
            {
                arrLog.Add("***上传完工工单执行开始***");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FORDEBUGGING, logName);

                // A new B_Common is made on every tick; the bCommon field is not used here.
                B_Common bCommon = new B_Common();
                bCommon.UploadCompletionWorkOrder();

                arrLog.Clear();
                arrLog.Add("***上传完工工单执行完成***");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FORDEBUGGING, logName);
            }
            catch (Exception ex)
            {
                // Catching here ends only the failed tick; the timer still fires the next one.
                arrLog.Clear();
                arrLog.Add("执行异常：" + ex.Message);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.FORDEBUGGING, logName);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
