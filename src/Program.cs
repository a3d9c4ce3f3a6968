/*
 * Entry point that hands one BasicInformationService instance to ServiceBase.Run, which starts it
 * under the service control manager.
 */
using System.ServiceProcess;

namespace BasicInformationService
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new BasicInformationService() 
			};
            ServiceBase.Run(ServicesToRun);
        }
    }
}
