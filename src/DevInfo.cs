/*
 * Holds two sets of channel metadata: what the connected device reports (dev_*) and what the
 * current record or opened CSV uses (file_*), together with the record's DataTable.
 * dev_patrol_start copies the device set into the file set and starts an empty table. file_open
 * instead fills the file set, the names in GlobalVar.chart_para and the table from a CSV. Unit
 * codes map to text through unit_str, and decimal counts map to format strings through dot_str.
 */
using System;
using System.Data;
using System.IO;
using System.Text;

namespace TempPatrol
{
    //设备信息和当前记录(文件)的信息
    class DevInfo
    {
        //识别到的设备
        public static string dev_mode_serial = "";
        public static int dev_patrol_chn = 0;
        public static int dev_patrol_sensors = 0;
        public static int dev_patrol_UINT = 0;
        public static int dev_patrol_Dot = 0;
        public static bool dev_universal_flag = false;
        public static int[] dev_universal_UINT = new int[256];
        public static int[] dev_universal_dot = new int[256];
        public static float[] dev_data = new float[256];
        //正在记录或显示的文件
        public static int file_patrol_chn = 0;
        public static int file_patorl_UINT = 0;
        public static int file_patorl_Dot = 0;
        public static bool file_universal_flag = false;
        public static int[] file_universal_UINT = new int[256];
        public static int[] file_universal_dot = new int[256];
        /// <summary>
        /// Columns are Index (string), SampleTime (DateTime) and one string column per channel
        /// named CH01, CH02 and so on, as built by dt_file_new.
        /// </summary>
        public static DataTable dt_file_all = new DataTable();

        //单位代码对应的文字
        public static string[] unit_str = unit_str_init();
        /// <summary>
        /// Indexed by the number of decimals: a dot value of 2 selects "0.00", so 23.456 prints as
        /// 23.46.
        /// </summary>
        public static string[] dot_str = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000", "0.00000000", "0.000000000" };

        /// <summary>
        /// Codes 0 to 7 take the listed units in order, code 0x11 is %RH, and every other entry of
        /// the 256 is empty text.
        /// </summary>
        static string[] unit_str_init()
        {
            string[] s = new string[256];
            for (int i = 0; i < s.Length; i++) s[i] = "";
            string[] known = { "℃", "℉", "K", "V", "A", "Hz", "W", "KWH" };
            known.CopyTo(s, 0);
            s[0x11] = "%RH";
            return s;
        }
        //查找单位文字的代码，没有则为0
        public static int UINT_Find(string str)
        {
            int i = Array.IndexOf(unit_str, str);
            // An unknown text yields 0, which is the same code as ℃.
            return i < 0 ? 0 : i;
        }
        //开始新的记录：复制设备信息，清空数据表
        public static void dev_patrol_start()
        {
            file_patrol_chn = dev_patrol_chn;
            file_patorl_UINT = dev_patrol_UINT;
            file_patorl_Dot = dev_patrol_Dot;
            file_universal_flag = dev_universal_flag;
            // The per-channel tables are copied, not shared, so later device detection does not
            // alter the current record.
            Array.Copy(dev_universal_UINT, file_universal_UINT, 256);
            Array.Copy(dev_universal_dot, file_universal_dot, 256);
            dt_file_all = dt_file_new(file_patrol_chn);
        }
        //打开记录文件(SaveCSV_Header和write_CSV写的格式)，读入dt_file_all，不能读取时不改变任何内容
        public static bool file_open(string fileName)
        {
            string[] names = new string[256], units = new string[256];
            int[] dots = new int[256];
            bool universal = false;
            int chn = 0;
            DataTable dt = null;
            // Everything is parsed into locals first, so any exception from reading or parsing
            // returns false before a shared field is touched.
            try
            {
                foreach (string line in File.ReadAllLines(fileName, Encoding.Default))
                {
                    // Lines before the header row carry metadata, and every line after it is a
                    // data row read as index, time, then one field per channel.
                    string[] f = line.Split(',');
                    if (dt != null)
                    {
                        DataRow dr = dt.NewRow();
                        dr[0] = f[0];
                        dr[1] = Convert.ToDateTime(f[1].TrimEnd('\t'));
                        for (int j = 0; j < chn; j++)
                            dr[2 + j] = f[2 + j] == "OL" ? "32765" : f[2 + j] == "--" ? float.MaxValue.ToString() : f[2 + j];
                        dt.Rows.Add(dr);
                    }
                    else if (f[0] == "NO." && f.Length > 2 && f[1] == "Time")
                    {
                        // The header NO.,Time,CH01,CH02, for example, gives chn = 2.
                        chn = f.Length - 2;
                        dt = dt_file_new(chn);
                    }
                    else if (f.Length > 2 && f[0] == "")
                    {
                        // Metadata rows have an empty first field: names come from Comment, unit
                        // text from Uint and decimals from Decimal point, where the lower-case
                        // spelling marks a universal file.
                        if (f[1] == "Comment") Array.Copy(f, 2, names, 0, f.Length - 2);
                        else if (f[1] == "Uint") Array.Copy(f, 2, units, 0, f.Length - 2);
                        else if (f[1] == "Decimal point" || f[1] == "decimal point")
                        {
                            universal = f[1] == "decimal point";
                            for (int i = 2; i < f.Length; i++) dots[i - 2] = int.Parse(f[i]);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            // A file with no header row or with fewer than two data rows is rejected, and nothing
            // changes.
            if (dt == null || dt.Rows.Count < 2) return false;
            file_patrol_chn = chn;
            file_universal_flag = universal;
            for (int i = 0; i < chn; i++)
            {
                // Unit text C maps to code 0; other text is looked up in unit_str.
                file_universal_UINT[i] = units[i] == "C" ? 0 : UINT_Find(units[i]);
                file_universal_dot[i] = dots[i];
                GlobalVar.chart_para.curve_str[i] = names[i] ?? "";
            }
            // The single-unit fields take channel 0's values.
            file_patorl_UINT = file_universal_UINT[0];
            file_patorl_Dot = dots[0];
            dt_file_all = dt;
            return true;
        }
        static DataTable dt_file_new(int chn)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Index", typeof(string));
            dt.Columns.Add("SampleTime", typeof(DateTime));
            for (int i = 1; i <= chn; i++) dt.Columns.Add("CH" + i.ToString("00"), typeof(string));
            return dt;
        }
    }
}
