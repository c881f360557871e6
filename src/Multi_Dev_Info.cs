/*
 * Keeps a snapshot copy of the latest readings for each device model string; a later reading from
 * the same model replaces the earlier one.
 */
using System.Collections.Generic;

namespace TempPatrol
{
    //多设备模式：按型号保存最近一次读数
    class Multi_Dev_Info
    {
        public static Dictionary<string, float[]> dev_table = new Dictionary<string, float[]>();
        public static void dev_conn_handler()
        {
            lock (dev_table)
                dev_table[DevInfo.dev_mode_serial] = (float[])DevInfo.dev_data.Clone();
        }
    }
}
