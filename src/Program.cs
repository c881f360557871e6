/*
 * Starts the application by setting up the device tables, language, data directory and
 * acquisition, then runs the main window, and on exit stops polling and closes the port.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace TempPatrol
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            program_init();
            Application.EnableVisualStyles();
            Application.Run(new winform.FormMain());
            // Clearing the run flag before serial_close lets the polling loop exit, so the join
            // can return.
            GlobalVar.sys_run_flag = false;
            DataComm.serial_close();
        }
        //启动：设备表、语言、目录、采集线程
        public static void program_init()
        {
            serial_api.serial_api_init();
            GlobalVar.language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh";
            GlobalVar.CurrentDirectory = Directory.GetCurrentDirectory();
            GlobalVar.WorkDirectory = GlobalVar.CurrentDirectory + "/DataFiles";
            Directory.CreateDirectory(GlobalVar.WorkDirectory);
            GlobalVar.sys_run_flag = true;
            Data_Acquisition.data_acquistion_init();
        }
    }
}
