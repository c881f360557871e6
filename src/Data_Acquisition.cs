/*
 * Records channel readings to CSV files on a dedicated background thread. data_acquistion_init
 * starts data_acquistion_func. While data_collect_start is set, that loop takes a sample whenever
 * the millisecond schedule in collect_next_second falls due, adds a row to DevInfo.dt_file_all and
 * appends it to FileRecordName, and to FileRecordName_ex with per-channel alarm columns when
 * 德昌标志_Flag is set. data_acquistion_start creates both files, writes their headers through
 * SaveCSV_Header and SaveCSV_Alarm_Header and sizes FileMaxRecord; the loop calls it again to move
 * to new files when the table reaches that size. At interval 0, five rows per tick go through the
 * write_CSV_pre, write_CSV_sub and write_CSV_post batch; other intervals write one row through
 * write_CSV. All state is static and shared between the callers of start and stop and the
 * acquisition thread.
 */
using System;
using System.IO;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
namespace TempPatrol
{
    class Data_Acquisition
    {
        /// <summary>
        /// Gate the acquisition loop reads on every pass; set by data_acquistion_start and cleared
        /// by data_acquistion_stop, including when the loop ends the recording itself after a lost
        /// link or a failed write.
        /// </summary>
        public static bool data_collect_start = false;
        /// <summary>
        /// Compared with FileMaxRecord before each row is built; while it is at or above that
        /// limit, no row is added for the tick.
        /// </summary>
        public static int data_acqui_cnt = 0;
        /// <summary>
        /// Next due sample time in milliseconds since 2000-01-01, the same scale as ms in the loop.
        /// A value of 0 means nothing is scheduled yet, so the first due pass schedules from the
        /// current time; later passes add the interval to the old target, which keeps the sample
        /// grid from drifting.
        /// </summary>
        public static double collect_next_second = 0;
        /// <summary>
        /// Codes outside 0–4 keep the 500 ms interval in the loop and leave FileMaxRecord at 20000.
        /// </summary>
        public static int collect_interval = 0;//0--500ms，1--500ms，2--1s，3--2s，4--5s
        /// <summary>
        /// Hours of data per file; data_acquistion_start multiplies it by the rows written per hour
        /// at the chosen interval.
        /// </summary>
        public static int collect_hour = 1;
        /// <summary>
        /// Row limit for DevInfo.dt_file_all; the initial 200000 is replaced on every successful
        /// data_acquistion_start.
        /// </summary>
        public static int FileMaxRecord = 200000;
        /// <summary>
        /// Paths of the plain and alarm-format CSVs for the current recording, rebuilt by each
        /// data_acquistion_start. Every write opens them in append mode and closes them again, so
        /// no stream stays open between samples.
        /// </summary>
        public static string FileRecordName = "";
        public static string FileRecordName_ex = "";
        /// <summary>
        /// Counts consecutive loop passes while DataComm.dev_conn_status is false; any connected
        /// pass resets it, and reaching 40 stops the recording.
        /// </summary>
        public static int disconnect_repeat = 0;
        /// <summary>
        /// Per-tick line buffers for the batched path, both indexed by csv_line_cnt. csv_line_sub
        /// holds the plain lines and csv_line_sub_ex the alarm-format lines for the same rows; the
        /// five slots match the five rows written per 500 ms tick.
        /// </summary>
        private static string[] csv_line_sub = new string[5];
        private static string[] csv_line_sub_ex = new string[5];
        /// <summary>
        /// Rows buffered since write_CSV_pre; write_CSV_sub advances it and write_CSV_post reads
        /// it.
        /// </summary>
        private static int csv_line_cnt = 0;
        /// <summary>
        /// When true, every write also appends an alarm-format line to FileRecordName_ex, and
        /// data_acquistion_start writes that file's header.
        /// </summary>
        public static bool 德昌标志_Flag = true;//采集之前必须设置好，用于确定文件存储格式--增加报警状态列的模式
        /// <summary>
        /// Creates or truncates fileName and writes the alarm-format header, where each channel
        /// takes two columns: its reading and its status. After the optional File Info lines, the
        /// comment row pairs each curve name with alarm_en or alarm_off. The unit row pairs the
        /// unit with the upper limit, and the decimal row pairs the decimal count with the lower
        /// limit; a disabled alarm puts -- where its limit would go. The last row names the CHnn
        /// and Alarm_Status columns.
        /// </summary>
        public static void SaveCSV_Alarm_Header(string fileName, bool choose_en)
        {
            FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Default);
            // The File Info and Trigger Time lines appear only when GlobalVar.language is true, so
            // the number of rows above the column row depends on that setting.
            if (GlobalVar.language == true)
            {
                streamWriter.WriteLine("File Info");
                streamWriter.WriteLine(",Trigger Time," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff\t"));
            }
            string str = ",";
            if (GlobalVar.language == true) str += "Comment";
            else str += "Comment";
            // With choose_en, channels whose curve is disabled are left out of this row and of the
            // column row; the unit and decimal rows below still loop over every channel.
            for (int i = 1; i <= DevInfo.file_patrol_chn; i++)
            {
                if (choose_en && GlobalVar.chart_para.curve_en[i - 1] == false) continue;
                if (GlobalVar.chart_para.curve_str[i - 1] != "") str += "," + GlobalVar.chart_para.curve_str[i - 1];
                else str += ",";
                if (GlobalVar.alarm_para.enable[i - 1]) str += ",alarm_en";
                else str += ",alarm_off";
            }
            streamWriter.WriteLine(str);
            // Two layouts. With file_universal_flag false, every channel shares the unit in
            // file_patorl_UINT and limits are formatted with dot_str[2]. Otherwise each channel
            // has its own entries in file_universal_UINT and file_universal_dot.
            if (DevInfo.file_universal_flag == false)
            {
                str = ",Uint";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // Unit code 0 is written as C; any other code indexes DevInfo.unit_str.
                    if (DevInfo.file_patorl_UINT == 0) str = str + ',' + "C";
                    else str = str + ',' + DevInfo.unit_str[DevInfo.file_patorl_UINT];
                    if (GlobalVar.alarm_para.enable[i]) str = str + ',' + GlobalVar.alarm_para.upper[i].ToString(DevInfo.dot_str[2]);
                    else str += ",--";
                }
                streamWriter.WriteLine(str);
                str = ",decimal point";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // The shared layout declares two decimal places for every channel.
                    str = str + ",2";
                    if (GlobalVar.alarm_para.enable[i]) str = str + ',' + GlobalVar.alarm_para.lower[i].ToString(DevInfo.dot_str[2]);
                    else str += ",--";
                }
                streamWriter.WriteLine(str);
            }
            else
            {
                str = ",Uint";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    if (DevInfo.file_universal_UINT[i] == 0) str = str + ',' + "C";
                    else str = str + ',' + DevInfo.unit_str[DevInfo.file_universal_UINT[i]];
                    if (GlobalVar.alarm_para.enable[i]) str = str + ',' + GlobalVar.alarm_para.upper[i].ToString(DevInfo.dot_str[DevInfo.file_universal_dot[i]]);
                    else str += ",--";
                }
                streamWriter.WriteLine(str);
                str = ",decimal point";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // The decimal column holds the channel's dot code itself, and the lower limit
                    // is formatted with the dot_str entry that code selects.
                    str = str + ',' + DevInfo.file_universal_dot[i].ToString();
                    if (GlobalVar.alarm_para.enable[i]) str = str + ',' + GlobalVar.alarm_para.lower[i].ToString(DevInfo.dot_str[DevInfo.file_universal_dot[i]]);
                    else str += ",--";
                }
                streamWriter.WriteLine(str);

            }
            if (GlobalVar.language == true) str = "NO.," + "Time";
            else str = "NO.,Time";
            // Column row: NO. and Time, then for each channel CHnn followed by its Alarm_Status
            // column, e.g. CH01,Alarm_Status,CH02,Alarm_Status for two channels.
            for (int i = 1; i <= DevInfo.file_patrol_chn; i++)
            {
                if (choose_en && GlobalVar.chart_para.curve_en[i - 1] == false) continue;
                str = str + ",CH" + i.ToString("00");
                str += ",Alarm_Status";
            }
            streamWriter.WriteLine(str);
            // The writer is closed before the stream so its buffered text is flushed into the
            // file.
            streamWriter.Close();
            fileStream.Close();
        }
        /// <summary>
        /// Same row structure as SaveCSV_Alarm_Header, but with one column per channel: curve
        /// names, units, decimal counts and the CHnn column row, with no limits or alarm flags.
        /// FileMode.Create replaces any existing file of that name.
        /// </summary>
        public static void SaveCSV_Header(string fileName, bool choose_en)
        {    
            FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Default);
            if (GlobalVar.language == true)
            {
                streamWriter.WriteLine("File Info");
                streamWriter.WriteLine(",Trigger Time," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff\t"));
            }
            string str = ",";
            if (GlobalVar.language == true) str += "Comment";
            else str += "Comment";
            for (int i = 1; i <= DevInfo.file_patrol_chn; i++)
            {
                if (choose_en && GlobalVar.chart_para.curve_en[i - 1] == false) continue;
                if (GlobalVar.chart_para.curve_str[i - 1] != "") str += "," + GlobalVar.chart_para.curve_str[i - 1];
                else str += ",";         
            }
            streamWriter.WriteLine(str);
            if (DevInfo.file_universal_flag == false)
            {
                str = ",Uint";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    if (DevInfo.file_patorl_UINT == 0) str = str + ',' + "C";
                    else str = str + ',' + DevInfo.unit_str[DevInfo.file_patorl_UINT];
                }
                streamWriter.WriteLine(str);
                str = ",Decimal point";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    str += ",2";
                }
                streamWriter.WriteLine(str);
            }
            else
            {
                str = ",Uint";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    if (DevInfo.file_universal_UINT[i] == 0) str = str + ',' + "C";
                    else str = str + ',' + DevInfo.unit_str[DevInfo.file_universal_UINT[i]];
                }
                streamWriter.WriteLine(str);
                str = ",decimal point";
                for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // Each channel's dot code is written as its decimal count.
                    str = str + ',' + DevInfo.file_universal_dot[i].ToString();
                }
                streamWriter.WriteLine(str);

            }
            if (GlobalVar.language == true) str = "NO.," + "Time";
            else str = "NO.,Time";
            for (int i = 1; i <= DevInfo.file_patrol_chn; i++)
            {
                if (choose_en && GlobalVar.chart_para.curve_en[i - 1] == false) continue;
                // i.ToString("00") pads the channel number, so channel 3 becomes CH03 and channel
                // 12 becomes CH12.
                str = str + ",CH" + i.ToString("00");
            }
            streamWriter.WriteLine(str);
            streamWriter.Close();
            fileStream.Close();
        }
        /// <summary>
        /// Starts a batch and must run before a tick's write_CSV_sub calls so the buffers fill from
        /// slot 0; earlier lines are overwritten, not cleared.
        /// </summary>
        public static void write_CSV_pre()
        {
            csv_line_cnt = 0;
        }
        //每次文件写入是一个字符串数组，用来保存从单个周期采集后更新的单个数据记录，总记录数=单个数据记录*槽子数目
        public static void write_CSV_sub(DataRow dr)
        {
            // Plain line: Index, then the sample time ending with a tab inside the same field,
            // then one value per channel read from dr[2 + i].
            string str = "";
            int i;
            str = str + dr[0].ToString() + ",";//Index 写文件
            str = str + Convert.ToDateTime(dr[1]).ToString("yyyy-MM-dd HH:mm:ss.fff") + '\t';//时间 写文件
            if (DevInfo.file_universal_flag == false)
            {
                for (i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // Shared layout: the loop stores readings of 3000 or more as 32765, which is
                    // above 30000 and comes out as OL; the -300 floor stays below 30000 and is
                    // written as a number.
                    if (Convert.ToSingle(dr[2 + i]) > 30000)
                    {
                        str += ",OL";
                    }
                    else
                    {
                        str += "," + dr[2 + i].ToString();
                    }
                }
            }
            else
            {
                for (i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // Universal layout: the loop stores out-of-range readings as Single.MaxValue,
                    // which exceeds this threshold and is written as --.
                    if (Convert.ToSingle(dr[2 + i]) > 3.0625411197467597e+38)
                    {
                        str += ",--";
                    }
                    else
                    {
                        str += "," + dr[2 + i].ToString();
                    }
                }
            }
            // csv_line_cnt advances only after the alarm line for the same row is stored, so both
            // buffers stay aligned slot for slot.
            csv_line_sub[csv_line_cnt] = str;
            //增加报警状态
            str = "";
            str = str + dr[0].ToString() + ",";//Index 写文件
            str = str + Convert.ToDateTime(dr[1]).ToString("yyyy-MM-dd HH:mm:ss.fff") + '\t';//时间 写文件
            // tem holds the reading parsed back from the row's text so it can be compared with the
            // limits.
            float tem = 0;
            if (DevInfo.file_universal_flag == false)
            {
                for (i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // An overflow also gets -- as its status, so the value and status columns stay
                    // paired.
                    if (Convert.ToSingle(dr[2 + i]) > 30000)
                    {
                        str += ",OL";
                        str += ",--";
                    }
                    else
                    {
                        str += "," + dr[2 + i].ToString();
                        if (GlobalVar.alarm_para.enable[i])
                        {
                            //开启报警
                            tem = Convert.ToSingle(dr[2 + i]);
                            // A value on a limit passes: with lower 10 and upper 50, readings of
                            // 10 and 50 give P, 9.9 gives L and 50.1 gives H; a -300 floor with
                            // lower 10 gives L.
                            if (tem < GlobalVar.alarm_para.lower[i]) str += ",L";
                            else if (tem > GlobalVar.alarm_para.upper[i]) str += ",H";
                            else str += ",P";
                        }
                        else str += ",--";
                    }
                }
            }
            else
            {
                for (i = 0; i < DevInfo.file_patrol_chn; i++)
                {
                    // Out-of-range universal values get -- for both the value and the status.
                    if (Convert.ToSingle(dr[2 + i]) > 3.0625411197467597e+38)
                    {
                        str += ",--";
                        str += ",--";
                    }
                    else
                    {
                        str += "," + dr[2 + i].ToString();
                        if (GlobalVar.alarm_para.enable[i])
                        {
                            //开启报警
                            tem = Convert.ToSingle(dr[2 + i]);
                            if (tem < GlobalVar.alarm_para.lower[i]) str += ",L";
                            else if (tem > GlobalVar.alarm_para.upper[i]) str += ",H";
                            else str += ",P";
                        }
                        else str += ",--";
                    }
                }
            }
            csv_line_sub_ex[csv_line_cnt] = str;
            csv_line_cnt++;
        }
        /// <summary>
        /// Appends the tick's buffered plain lines to FileRecordName and, when 德昌标志_Flag is set,
        /// the matching alarm lines to FileRecordName_ex. The method contains no await, so it runs
        /// to completion before returning its task. A write exception is stored in that task, and
        /// the caller's Wait rethrows it as AggregateException.
        /// </summary>
        public static async Task write_CSV_post()
        {
            string[] str = new string[5];
            // The count is read once so both files receive the same number of lines.
            int cnt = csv_line_cnt;
            for (int i = 0; i < cnt; i++) str[i] = csv_line_sub[i];
            // FileMode.Append creates the file if it is missing, so a file without a header
            // written first would get data rows only.
            using (FileStream fs = new FileStream(FileRecordName, FileMode.Append, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    for (int i = 0; i < cnt; i++)
                    {
                        sw.WriteLine(str[i]);
                    }
                }
            }
            if (德昌标志_Flag)
            {
                for (int i = 0; i < cnt; i++) str[i] = csv_line_sub_ex[i];
                using (FileStream fs = new FileStream(FileRecordName_ex, FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        for (int i = 0; i < cnt; i++)
                        {
                            sw.WriteLine(str[i]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Single-row path, used for every interval other than 0. It builds the same plain and
        /// alarm-format lines as write_CSV_sub and appends each one directly, opening and closing
        /// the file for every row.
        /// </summary>
        public static async Task write_CSV(DataRow dr)
        {
            string str;
            using (FileStream fs = new FileStream(FileRecordName, FileMode.Append, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    str = "";
                    str = str + dr[0].ToString() + ",";//Index 写文件
                    str = str + Convert.ToDateTime(dr[1]).ToString("yyyy-MM-dd HH:mm:ss.fff") + '\t';//时间 写文件
                    if (DevInfo.file_universal_flag == false)
                    {
                        for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                        {
                            if (Convert.ToSingle(dr[2 + i]) > 30000)
                            {
                                str += ",OL";
                            }
                            else
                            {
                                str += "," + dr[2 + i].ToString();
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                        {
                            if (Convert.ToSingle(dr[2 + i]) > 3.0625411197467597e+38)
                            {
                                str += ",--";
                            }
                            else
                            {
                                str += "," + dr[2 + i].ToString();
                            }
                        }

                    }
                    sw.WriteLine(str);
                }
            }
            // The alarm-format file is written only when 德昌标志_Flag is set, the same condition
            // under which data_acquistion_start writes its header.
            if (德昌标志_Flag)
            {
                //增加报警状态
                using (FileStream fs = new FileStream(FileRecordName_ex, FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        str = "";
                        str = str + dr[0].ToString() + ",";//Index 写文件
                        str = str + Convert.ToDateTime(dr[1]).ToString("yyyy-MM-dd HH:mm:ss.fff") + '\t';//时间 写文件
                        float tem = 0;
                        if (DevInfo.file_universal_flag == false)
                        {
                            for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                            {
                                if (Convert.ToSingle(dr[2 + i]) > 30000)
                                {
                                    str += ",OL";
                                    str += ",--";
                                }
                                else
                                {
                                    str += "," + dr[2 + i].ToString();
                                    if (GlobalVar.alarm_para.enable[i])
                                    {
                                        //开启报警
                                        tem = Convert.ToSingle(dr[2 + i]);
                                        // Same L, H and P rule as write_CSV_sub.
                                        if (tem < GlobalVar.alarm_para.lower[i]) str += ",L";
                                        else if (tem > GlobalVar.alarm_para.upper[i]) str += ",H";
                                        else str += ",P";
                                    }
                                    else str += ",--";
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < DevInfo.file_patrol_chn; i++)
                            {
                                if (Convert.ToSingle(dr[2 + i]) > 3.0625411197467597e+38)
                                {
                                    str += ",--";
                                    str += ",--";
                                }
                                else
                                {
                                    str += "," + dr[2 + i].ToString();
                                    if (GlobalVar.alarm_para.enable[i])
                                    {
                                        //开启报警
                                        tem = Convert.ToSingle(dr[2 + i]);
                                        if (tem < GlobalVar.alarm_para.lower[i]) str += ",L";
                                        else if (tem > GlobalVar.alarm_para.upper[i]) str += ",H";
                                        else str += ",P";
                                    }
                                    else str += ",--";
                                }
                            }
                        }
                        sw.WriteLine(str);
                    }
                }
            }
        }
        /// <summary>
        /// Starts the acquisition loop on its own thread at the highest priority. The loop runs
        /// until GlobalVar.sys_run_flag turns false, whether or not a recording is active; each
        /// call starts another such thread.
        /// </summary>
        public static void data_acquistion_init()
        {
            Thread thread = new Thread(new ThreadStart(data_acquistion_func));
            thread.Name = "Thread_Collect";
            thread.Priority = ThreadPriority.Highest;//新增2022-09-09线程最高优先级
            thread.Start();
        }
        /// <summary>
        /// Begins a recording, or starts the next file when the loop rolls over. Returns false
        /// without side effects if DataComm.dev_conn_status is false. Otherwise it resets the
        /// disconnect counter and the schedule, builds the file names, writes the headers, notifies
        /// the list and chart handlers and sets FileMaxRecord.
        /// </summary>
        public static bool data_acquistion_start()
        {
            if (DataComm.dev_conn_status)
            {
                disconnect_repeat = 0;
                DevInfo.dev_patrol_start();
                // Reset to 0 so the loop's next pass is due at once and schedules from that
                // moment.
                collect_next_second = 0;
                DirectoryInfo directoryInfo = new DirectoryInfo(GlobalVar.WorkDirectory);

                // Each name is the work directory plus an optional RecFilePre and hyphen, then a
                // yyMMddHHmmss stamp; the alarm file gets the same name under the alarm_Format
                // subfolder.
                if (GlobalVar.RecFilePre == "")
                {
                    FileRecordName = directoryInfo.FullName + "\\" + DateTime.Now.ToString("yyMMddHHmmss") + ".csv";
                    FileRecordName_ex = directoryInfo.FullName + "\\alarm_Format\\" + DateTime.Now.ToString("yyMMddHHmmss") + ".csv";
                }
                else
                {
                    FileRecordName = directoryInfo.FullName + "\\" + GlobalVar.RecFilePre + "-" + DateTime.Now.ToString("yyMMddHHmmss") + ".csv";
                    FileRecordName_ex = directoryInfo.FullName + "\\alarm_Format\\" + GlobalVar.RecFilePre + "-" + DateTime.Now.ToString("yyMMddHHmmss") + ".csv";
                }
                SaveCSV_Header(FileRecordName, false);
                // The subfolder must exist before SaveCSV_Alarm_Header opens its file with
                // FileMode.Create.
                if(!Directory.Exists(directoryInfo.FullName + "\\alarm_Format"))
                {
                    Directory.CreateDirectory(directoryInfo.FullName + "\\alarm_Format");
                }
                if (德昌标志_Flag)
                {
                    SaveCSV_Alarm_Header(FileRecordName_ex, false);
                }
                GlobalVar.g_sendMessage(GlobalVar.listData_handler, message.MEM_START_REC_CMD, "start");
                GlobalVar.g_sendMessage(GlobalVar.Chart_handler, message.MEM_START_REC_CMD, "start");
                data_collect_start = true;
                // 20000 remains for interval codes outside 0–4; the chain sets hours times rows
                // per hour. Interval 0 writes five rows per 500 ms, i.e. 10 per second and 36000
                // per hour, so collect_hour 2 gives 72000. The 1 s interval gives 3600 per hour
                // and the 5 s interval gives 720.
                FileMaxRecord = 20000;
                if (Data_Acquisition.collect_interval == 0) FileMaxRecord = Data_Acquisition.collect_hour * 36000;
                else if (Data_Acquisition.collect_interval == 1) FileMaxRecord = Data_Acquisition.collect_hour * 7200;
                else if (Data_Acquisition.collect_interval == 2) FileMaxRecord = Data_Acquisition.collect_hour * 3600;//1s
                else if (Data_Acquisition.collect_interval == 3) FileMaxRecord = Data_Acquisition.collect_hour * 1800;
                else if (Data_Acquisition.collect_interval == 4) FileMaxRecord = Data_Acquisition.collect_hour * 720;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Only clears the gate the loop checks; nothing is flushed or closed here because every
        /// write opens and closes its own file. Returns false if no recording was running.
        /// </summary>
        public static bool data_acquistion_stop()
        {
            if (data_collect_start)
            {
                data_collect_start = false;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Body of the acquisition thread. Each pass updates the disconnect counter. Once the clock
        /// reaches collect_next_second, the pass stops on a lost link, rolls over when the table is
        /// full, or samples: five rows from DataUdp.upd_data at interval 0, otherwise one row from
        /// DevInfo.dev_data. Listeners are then told to refresh.
        /// </summary>
        public static void data_acquistion_func()
        {
            // Counts passes for the alarm status refresh at the end of the loop.
            int hh = 0;
            while (GlobalVar.sys_run_flag)
            {
                if (data_collect_start)
                {
                    try
                    {
                        // Counted on every pass, not only on due ones; with 25 ms of sleep per
                        // pass, 40 passes are at least about one second without a connection.
                        if (!DataComm.dev_conn_status) disconnect_repeat++;
                        else disconnect_repeat = 0;
                        DateTime dt = DateTime.Now;
                        // Milliseconds since 2000-01-01, the scale collect_next_second uses.
                        TimeSpan ts1 = dt - (new DateTime(2000, 1, 1));
                        double ms = ts1.TotalMilliseconds;
                        if (ms >= collect_next_second)
                        {
                            // Checked only when a sample is due; the stop message lets the main
                            // window react to the loop ending the recording.
                            if (disconnect_repeat >= 40)
                            {
                                data_acquistion_stop();//通讯丢包停止采集
                                GlobalVar.g_sendMessage(GlobalVar.main_ptr, message.MES_STOP_REC_CMD, "stop");
                                continue;
                            }
                            // Rollover: data_acquistion_start builds new file names and headers,
                            // and continue goes back to the top of the loop without sampling,
                            // skipping the sleep at the bottom.
                            if (DevInfo.dt_file_all.Rows.Count >= FileMaxRecord)
                            {
                                data_acquistion_start();//采集文件达到最大行数，自动关闭再新建一个文件采集
                                continue;
                            }
                            string tms;
                            if (collect_interval == 0)
                            {
                                // Fixed 500 ms grid: the first tick is scheduled from now, later
                                // ticks add to the previous target, so a late pass does not shift
                                // the ticks after it.
                                if (collect_next_second == 0) collect_next_second = ms + 500; else collect_next_second += 500;
                                tms = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");//for file write in time format 
                                write_CSV_pre();
                                // Five rows per tick, stamped 0, 100, 200, 300 and 400 ms after
                                // dt. Row i takes column 4 - i of each channel in
                                // DataUdp.upd_data, so column 4 gets the tick time and column 0
                                // gets the +400 ms stamp.
                                for (int i = 0; i < 5; i++)
                                {
                                    tms = dt.AddMilliseconds(i * 100).ToString("yyyy-MM-dd HH:mm:ss.fff");//for file write in time format 
                                    bool exit_flag = false;
                                    if (data_acqui_cnt >= FileMaxRecord)
                                    {
                                        exit_flag = true;
                                    }
                                    else
                                    {
                                        DataRow dr = DevInfo.dt_file_all.NewRow();
                                        // Index is the table's row count plus one, so rows are
                                        // numbered from 1 across the whole table.
                                        dr["Index"] = (DevInfo.dt_file_all.Rows.Count + 1).ToString();
                                        // The time passes through text and back, so the stored
                                        // value keeps millisecond precision.
                                        dr["SampleTime"] = Convert.ToDateTime(tms);
                                        for (int j = 0; j < DevInfo.file_patrol_chn; j++)
                                        {
                                            if (DevInfo.file_universal_flag)
                                            {
                                                // Universal layout: readings at or below -300 or at
                                                // or above 3000 are stored as Single.MaxValue, which
                                                // the writers turn into --; other readings are
                                                // stored as text in the channel's decimal format.
                                                if (DataUdp.upd_data[j, 4 - i] <= -300) dr[2 + j] = Single.MaxValue;//这是文件的数据，遥测值没有9999
                                                else if (DataUdp.upd_data[j, 4 - i] >= 3000) dr[2 + j] = Single.MaxValue;
                                                else
                                                {
                                                    dr[2 + j] = DataUdp.upd_data[j, 4 - i].ToString(DevInfo.dot_str[DevInfo.file_universal_dot[j] % 10]);
                                                }
                                            }
                                            else
                                            {
                                                // Shared layout: out-of-range readings are clamped
                                                // to the texts -300 and 32765, the latter written as
                                                // OL. Others use the shared decimal code, where % 10
                                                // keeps the dot_str index within 0–9.
                                                if (DataUdp.upd_data[j, 4 - i] <= -300) dr[2 + j] = "-300";//这是文件的数据，遥测值没有9999
                                                else if (DataUdp.upd_data[j, 4 - i] >= 3000) dr[2 + j] = "32765";
                                                else
                                                {
                                                    if(DevInfo.file_universal_flag==false)
                                                    dr[2 + j] = DataUdp.upd_data[j, 4 - i].ToString(DevInfo.dot_str[DevInfo.file_patorl_Dot % 10]);
                                                    else
                                                    dr[2 + j] = DataUdp.upd_data[j, 4 - i].ToString(DevInfo.dot_str[DevInfo.file_universal_dot[j] % 10]);
                                                }

                                            }
                                        }
                                        // The row is added to the shared table before its lines
                                        // are buffered, so the listeners refreshed below already
                                        // see it.
                                        DevInfo.dt_file_all.Rows.Add(dr);
                                        write_CSV_sub(dr);
                                    }
                                }//for(o<5)
                                // Flushes all of the tick's buffered rows at once; Wait lets a
                                // failed write reach the AggregateException handler below.
                                write_CSV_post().Wait();//写入文件             
                            }
                            else
                            {
                                // Codes 0 and 1 both mean 500 ms here, though code 0 never reaches
                                // this branch.
                                int interval = 500;
                                 if (Data_Acquisition.collect_interval == 0) interval = 500;
                                else if (Data_Acquisition.collect_interval == 1) interval = 500;
                                else if (Data_Acquisition.collect_interval == 2) interval = 1000;
                                else if (Data_Acquisition.collect_interval == 3) interval = 2000;
                                else if (Data_Acquisition.collect_interval == 4) interval = 5000;
                                // Same drift-free scheduling as the 500 ms path, with the chosen
                                // interval.
                                if (collect_next_second == 0) collect_next_second = ms + interval; else collect_next_second += interval;
                                tms = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

                                bool exit_flag = false;
                                if (data_acqui_cnt >= FileMaxRecord)
                                {
                                    exit_flag = true;
                                }
                                else
                                {
                                    DataRow dr = DevInfo.dt_file_all.NewRow();
                                    //this.dt_file_all.Rows.Count就是数据文件记录数
                                    dr["Index"] = (DevInfo.dt_file_all.Rows.Count + 1).ToString();
                                    dr["SampleTime"] = Convert.ToDateTime(tms);
                                    for (int j = 0; j < DevInfo.file_patrol_chn; j++)
                                    {
                                        // Universal values from DevInfo.dev_data are formatted
                                        // without a range clamp; the shared layout clamps them as
                                        // the 500 ms path does.
                                        if (DevInfo.file_universal_flag)
                                        {
                                            dr[2 + j] = DevInfo.dev_data[j].ToString(DevInfo.dot_str[DevInfo.file_universal_dot[j] % 10]);
                                        }
                                        else
                                        {
                                            if (DevInfo.dev_data[j] <= -300) dr[2 + j] = "-300";//这是文件的数据，遥测值没有9999
                                            else if (DevInfo.dev_data[j] >= 3000) dr[2 + j] = "32765";
                                            else
                                            {
                                                if (DevInfo.file_universal_flag == false)
                                                    dr[2 + j] = DevInfo.dev_data[j].ToString(DevInfo.dot_str[DevInfo.file_patorl_Dot % 10]);
                                                else
                                                    dr[2 + j] = DevInfo.dev_data[j].ToString(DevInfo.dot_str[DevInfo.file_universal_dot[j] % 10]);
                                            }
                                        }
                                    }
                                    DevInfo.dt_file_all.Rows.Add(dr);
                                    // One file write per row; Wait again lets a failure reach the
                                    // AggregateException handler.
                                    write_CSV(dr).Wait();
                                }
                            }
                            // Sent after every due pass that did not stop or roll over, even when
                            // no row was added.
                            GlobalVar.g_sendMessage(GlobalVar.listData_handler, message.MEM_REC_UPDATE_CMD, "update");
                            GlobalVar.g_sendMessage(GlobalVar.Chart_handler, message.MEM_REC_UPDATE_CMD, "update");
                            GlobalVar.g_sendMessage(GlobalVar.file_handler, message.MEM_REC_UPDATE_CMD, "update");
                        }
                    }
                    catch (AggregateException)
                    {
                        // A write that failed (the writers' tasks) ends the recording and tells the
                        // main window, as a lost link does, so rows do not go missing from the file
                        // unseen.
                        data_acquistion_stop();
                        GlobalVar.g_sendMessage(GlobalVar.main_ptr, message.MES_STOP_REC_CMD, "stop");
                    }
                    catch { }
                }
                // Paces the loop; this also runs while no recording is active.
                Thread.Sleep(25);
                // The alarm status refresh runs on every 11th pass, about every 275 ms of sleep,
                // whether or not a recording is active.
                if (++hh > 10)
                {
                    GlobalVar.alarm_status_update();
                    hh = 0;
                }
            }
        }
    }
}
