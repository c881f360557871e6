/*
 * Lists, downloads and erases records stored on a device over the shared serial port
 * DataComm.serialPort_dev. Each exchange builds a frame that starts 0x01, 0xa1 and ends with a
 * CRC16 trailer, takes DataComm.Comm_mux, writes the frame, waits a fixed time, and accepts the
 * reply only if its CRC checks. Reading the list first asks for the file count, then reads each
 * file's header into record_list and adds one row for each header that was read. Downloading
 * depends on that list: it copies the row checkboxes into record_list and hands the work to a
 * background thread that writes one CSV per checked file. That thread publishes which slot it is
 * on and how many samples it has written, and timer1 turns these into the progress column until
 * the thread clears recode_read_status.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Security.AccessControl;
using System.Threading;
using System.Drawing;
using System.ComponentModel;


namespace TempPatrol.winform
{
    public partial class FromDev : Form
    {
        /// <summary>
        /// File count last reported by the device. The format handler sets it to 1 before its
        /// exchange, so an exchange that gets no valid reply counts as a failure.
        /// </summary>
        int record_qty = 0;

        /// <summary>
        /// Header of one stored record as parsed by WS3x_read_file_info. type and Uint hold one
        /// byte per channel, but the list row and the CSV unit line use only entry 0. num is the
        /// sample count: it fills the Size column, and the download stops once num samples have
        /// been written.
        /// </summary>
        public struct record_list_t
        {
           public bool exisit;       //当前项是否存在
           public bool check;        //是否被选择上
           public int  chn;           //传感器通道数
           public byte[] type;       //每通道信号类型
           public byte[] Uint;        //温度单位
           public int interval;      //采集周期
           public int num;            // 数量
           public string time;        //时间
        }
       /// <summary>
       /// Slot i holds device file i+1. Because this is an array of structs, fields are assigned
       /// through record_list[i] so the changes land in the array itself; a copy taken into a local
       /// variable would not update it. The download loops and the format reset touch only slots 0
       /// to 63.
       /// </summary>
       record_list_t[] record_list = new record_list_t[128];

        /// <summary>
        /// Folder picked in the download dialog. Each CSV is written to this folder plus a
        /// backslash, the record start time as yyyyMMddHHmmss, and ".CSV".
        /// </summary>
        public string file_positsion;
        /// <summary>
        /// These three fields are written by the download thread and read by timer1 on the UI
        /// thread. record_read_index is the slot being downloaded, record_file_readed is the number
        /// of samples written so far, and recode_read_status stays true while the download runs.
        /// </summary>
        public int record_read_index = 0;
        public int record_file_readed = 0;
        public bool recode_read_status = false;

        public FromDev()
        {
            InitializeComponent();
        }

        private void FromDev_Load(object sender, EventArgs e)
        {
            // Called on each load, so the form starts with no rows and no known records until the
            // list is read again.
            record_qty = 0;
            listView1.Items.Clear();
            // When language is true, the designer's Chinese captions are kept and only the title
            // is set. When it is false, every button and column caption is replaced with English
            // text.
            if (GlobalVar.language)
                Text = "从设备读数据";
            else
            {
                btn_list_read.Text = "Read Files";
                btn_info_read.Text = "Download Files";
                btn_select.Text = "Select All";
                btn_record_clear.Text = "Format memory";

                listView1.Columns[0].Text = "Index";
                listView1.Columns[1].Text = "SampleTime";
                listView1.Columns[2].Text = "Sensor";
                listView1.Columns[3].Text = "Uint";
                listView1.Columns[4].Text = "Chn";
                listView1.Columns[5].Text = "Interval";
                listView1.Columns[6].Text = "Size";
                listView1.Columns[7].Text = "Process";
            }
            progressBar1.Visible = false;
            progressBar1.Value = 0;
            // Allocates 256 bytes per array, so any channel count that fits in the single count
            // byte (0 to 255) can be stored without overflow.
            for (int i = 0; i < 128; i++)
            {
                record_list[i].type = new byte[256];
                record_list[i].Uint = new byte[256];
                record_list[i].exisit = false;
            }
        }
        //读文件总数
        private int  WS3x_read_file_qty()
        {
            // Builds the count query: 0x01, 0xa1, then eight bytes with the command and index both
            // 0, then the CRC, 12 bytes in total. Returns 0 if there is no reply, if the reply is
            // 1024 bytes or more, if the CRC fails, or if an exception occurs.
            int ptr = 0;
            int qty = 0;
            byte[] buf = new byte[1024];
            buf[ptr++] = 0x01;
            buf[ptr++] = 0xa1;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            // The CRC is sent low byte first. For example, 0x1234 is sent as 0x34 and then 0x12.
            int crc = GlobalVar.crc16(buf, ptr);
            buf[ptr++] = Convert.ToByte(crc % 256);
            buf[ptr++] = Convert.ToByte((crc / 256) % 256);

            // The mutex serializes access to the port with other users of DataComm. It is released
            // after the try/catch, so a port exception cannot leave it held.
            DataComm.Comm_mux.WaitOne();
            try
            {
                DataComm.serialPort_dev.Write(buf, 0, ptr);
                // There is no framing. The reply is whatever has arrived 250 ms after the write,
                // read in one call.
                Thread.Sleep(250);
                int recieve = DataComm.serialPort_dev.BytesToRead;
                if (recieve > 0 && recieve < 1024)
                {
                    DataComm.serialPort_dev.Read(buf, 0, recieve);
                    // The CRC is run over the whole reply including its trailer, and a result of
                    // zero is taken as a valid frame.
                    if (GlobalVar.crc16(buf, recieve) == 0)
                    {
                        // The count is in bytes 3 and 4. GlobalVar.Int16EndChange is applied to
                        // them in place before BitConverter reads them.
                        int idx = 3;
                        GlobalVar.Int16EndChange(buf,idx);
                        qty = BitConverter.ToInt16(buf, idx);
                    }
                }
            }
            catch
            {
            }
            DataComm.Comm_mux.ReleaseMutex();

            return qty;
        }
        //读文件参数
        private bool  WS3x_read_file_info(int index)
        {
            // Same frame as the count query, except that byte 3 holds index+1, so slot 0 asks for
            // device file 1. Returns true only when the whole header was parsed without an
            // exception.
            int ptr = 0;
            bool success = false;
            byte[] buf = new byte[1024];
            buf[ptr++] = 0x01;
            buf[ptr++] = 0xa1;
            buf[ptr++] = 0x00;
            buf[ptr++] = Convert.ToByte((index + 1) % 256);
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            int crc = GlobalVar.crc16(buf, ptr);
            buf[ptr++] = Convert.ToByte(crc % 256);
            buf[ptr++] = Convert.ToByte((crc / 256) % 256);

            DataComm.Comm_mux.WaitOne();
            try
            {
                DataComm.serialPort_dev.Write(buf, 0, ptr);
                Thread.Sleep(250);
                int recieve = DataComm.serialPort_dev.BytesToRead;
                if (recieve > 0 && recieve < 1024)
                {
                    DataComm.serialPort_dev.Read(buf, 0, recieve);
                    if (GlobalVar.crc16(buf, recieve) == 0)
                    {
                        // Reply layout: byte 3 holds the channel count, followed by chn type
                        // bytes, then chn unit bytes, then 7 time bytes, 2 interval bytes and 4
                        // count bytes. For chn=2, the types are at 4 and 5, the units at 6 and 7,
                        // the time at 8 to 14, the interval at 15 and 16, and num at 17 to 20.
                        record_list[index].exisit = true;
                        record_list[index].chn = buf[3];
                        for (ptr = 0; ptr < record_list[index].chn; ptr++)
                        {
                            // The type code is kept in the upper five bits. For example, a raw
                            // byte of 0x10 shifts to 2, which the list shows as "E".
                            record_list[index].type[ptr] = Convert.ToByte(buf[4 + ptr] >>3);
                            record_list[index].Uint[ptr] = buf[4+record_list[index].chn+ptr];
                        }
                        int idx = 4 + record_list[index].chn + record_list[index].chn;
                        record_list[index].time = "";

                        // The year is two bytes, high byte first (high*256+low), followed by
                        // month, day, hour, minute and second. If these bytes do not form a valid
                        // date, the constructor throws, the catch leaves success false, and exisit
                        // has already been set to true.
                        DateTime time = new DateTime(buf[idx] * 256 + buf[idx + 1], buf[idx + 2], buf[idx + 3],
                            buf[idx + 4], buf[idx + 5], buf[idx + 6]);
                        // This string, including its double space, is parsed back with
                        // Convert.ToDateTime when a CSV is named and when its timestamps are
                        // built.
                        record_list[index].time = time.ToString("yyyy-MM-dd  HH:mm:ss");
                        idx += 7;
                        // The interval is big-endian. For example, 0x01, 0x2C gives 300. The
                        // download adds this value as seconds between samples.
                        record_list[index].interval = buf[idx] * 256 + buf[idx + 1];
                        idx += 2;
                        // num is the four bytes right after the interval. It is prepared by
                        // GlobalVar.Int32EndChange before it is read.
                        GlobalVar.Int32EndChange(buf, idx);
                        record_list[index].num = BitConverter.ToInt32(buf, idx);
                        success = true;
                    }
                }
            }
            catch
            {
            }
            DataComm.Comm_mux.ReleaseMutex();

            return success;
        }
        /// <summary>
        /// The row number is the row's position in the list, not the slot. The slot index is stored
        /// as the row Name, and timer1 and the download handler use it to find the slot. Type codes
        /// 0 to 7 map to the letters shown, and unit codes 0 to 2 map to ℃, ℉ and K. Any other code
        /// is shown as K or ℃.
        /// </summary>
        private void WS3x_Item_insert(int index)
        {
            ListViewItem lvi = new ListViewItem();
            lvi.Text = (listView1.Items.Count+1).ToString();
            lvi.SubItems.Add(record_list[index].time);
            switch (record_list[index].type[0])
            {
                case 0: lvi.SubItems.Add("K");  break;
                case 1: lvi.SubItems.Add("J");  break;
                case 2: lvi.SubItems.Add("E");  break;
                case 3: lvi.SubItems.Add("T");  break;
                case 4: lvi.SubItems.Add("N");  break;
                case 5: lvi.SubItems.Add("S");  break;
                case 6: lvi.SubItems.Add("R");  break;
                case 7: lvi.SubItems.Add("B");  break;
                default: lvi.SubItems.Add("K");  break;
            }
            switch(record_list[index].Uint[0])
            {
                case 0: lvi.SubItems.Add("℃"); break;
                case 1: lvi.SubItems.Add("℉"); break;
                case 2: lvi.SubItems.Add("K"); break;
                default: lvi.SubItems.Add("℃"); break;
            }
            lvi.SubItems.Add(record_list[index].chn.ToString());
            lvi.SubItems.Add(record_list[index].interval.ToString());
            lvi.SubItems.Add(record_list[index].num.ToString());
            lvi.SubItems.Add("0%");
            lvi.Name = index.ToString();
            listView1.Items.Add(lvi);
        }
        private void btn_list_read_Click(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            // Slots are filled by device index, but rows are added only for entries that were read
            // successfully. After a failed read, row numbers and record_list slots no longer line
            // up, so each row keeps its slot number as its Name.
            record_qty = WS3x_read_file_qty();
            if (record_qty >0)
            {
                for (int i = 0; i < record_qty; i++)
                {
                    if (WS3x_read_file_info(i))
                    {
                        WS3x_Item_insert(i);
                    }
                }
            }

        }
        //读取文件数据块
        private void WS3x_record_info_read_block(int file_index, int block)
        {
            int ptr = 0;
            bool success = false;
            int recieve;
            byte[] buf = new byte[256*1024];

            buf[ptr++] = 0x01;
            buf[ptr++] = 0xa1;

            buf[ptr++] = 0x03;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x0c;

            int crc = GlobalVar.crc16(buf, ptr);
            buf[ptr++] = Convert.ToByte(crc % 256);
            buf[ptr++] = Convert.ToByte((crc / 256) % 256);
            float data;
            string tmpstr = Convert.ToDateTime(record_list[file_index].time).ToString("yyyyMMddHHmmss");
            FileStream fileStream = new FileStream(file_positsion + "\\" + tmpstr + ".CSV", FileMode.Create, FileAccess.Write);
            StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Default);
            string s = ",";
            if (GlobalVar.language)
                s += "通道名";
            else
                s += "ChnName";
            for (int i = 1; i <= record_list[file_index].chn; i++)
                s += ",CH" + i.ToString();
            streamWriter.WriteLine(s);

            s = "";
            s = "C,";
            for (int i = 1; i <= record_list[file_index].chn; i++)
                s += ",K";
            streamWriter.WriteLine(s);
            DataComm.Comm_mux.WaitOne();
            try
            {
                DataComm.serialPort_dev.Write(buf, 0, ptr);
                Thread.Sleep(250);
                recieve = DataComm.serialPort_dev.BytesToRead;
                if (recieve > 0 && recieve < 1024)
                {
                    DataComm.serialPort_dev.Read(buf, 0, recieve);
                    if (GlobalVar.crc16(buf, recieve) == 0)
                    {
                        success = true;
                        data = BitConverter.ToSingle(buf,9);
                    }
                }
            }
            catch
            {
            }
            DataComm.Comm_mux.ReleaseMutex();
            streamWriter.Close();

            fileStream.Close();


        }
        /// <summary>
        /// Byte 2 is 0x04 when start is true and 0x05 otherwise. The reply's content is not
        /// inspected: true means only that a reply with a valid CRC arrived within 250 ms.
        /// </summary>
        private bool WS3x_record_info_start(bool start)
        {
            int  ptr = 0;
            bool success = false;

            byte[] buf = new byte[1024];
            buf[ptr++] = 0x01;
            buf[ptr++] = 0xa1;
            if (start)
                buf[ptr++] = 0x04;
            else
                buf[ptr++] = 0x05;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            buf[ptr++] = 0x00;
            int crc = GlobalVar.crc16(buf, ptr);
            buf[ptr++] = Convert.ToByte(crc % 256);
            buf[ptr++] = Convert.ToByte((crc / 256) % 256);
           
            DataComm.Comm_mux.WaitOne();
            try
            {
                DataComm.serialPort_dev.Write(buf, 0, ptr);
                Thread.Sleep(250);
                int recieve = DataComm.serialPort_dev.BytesToRead;
                if (recieve > 0 && recieve < 1024)
                {
                    DataComm.serialPort_dev.Read(buf, 0, recieve);
                    if (GlobalVar.crc16(buf, recieve) == 0)
                    {
                        success = true;
                    }
                }
            }
            catch
            {
            }
            DataComm.Comm_mux.ReleaseMutex();

            return success;
        }
        /// <summary>
        /// Body of the download thread. It holds Comm_mux for the whole download of every checked
        /// file, so any other exchange on the port waits until the download ends.
        /// </summary>
        private void WS3x_record_info_read()
        {
            int i = 0;
            int recieve_fail = 0;
            string str = "";
            StreamWriter streamWriter = null;
            DataComm.Comm_mux.WaitOne();
            Thread.Sleep(500);
            try
            {
                DateTime time = DateTime.Now;
                byte[] buf = new byte[20480];
                // Only slots 0 to 63 are scanned. A slot is skipped if it is not checked or if num
                // is 0.
                for (int file = 0; file < 64; file++)
                {
                    if (!record_list[file].check || record_list[file].num == 0)
                        continue;
                    // The 8-byte request is 0x01, 0xa1, 0x00, file+1, 0x00, 0x01 followed by the
                    // CRC. After this the device streams samples, which the loop below drains.
                    buf[0] = 0x01;
                    buf[1] = 0xa1;
                    buf[2] = 0x00;
                    buf[3] = Convert.ToByte(1+file);
                    buf[4] = 0x00;
                    buf[5] = 0x01;
                    int crc = GlobalVar.crc16(buf, 6);
                    buf[6] = Convert.ToByte(crc % 256);
                    buf[7] = Convert.ToByte((crc / 256) % 256);
                    DataComm.serialPort_dev.Write(buf, 0, 8);
                    // Publishes progress for timer1. The sample count restarts at 0 for each file.
                    record_read_index = file;
                    record_file_readed = 0;
                    recieve_fail = 0;
                    // Files are named by start time alone. Two records with the same start second
                    // write to the same name, and FileMode.Create replaces any existing file.
                    string tmpstr = Convert.ToDateTime(record_list[file].time).ToString("yyyyMMddHHmmss");
                    FileStream fileStream = new FileStream(file_positsion + "\\" + tmpstr + ".CSV", FileMode.Create, FileAccess.Write);
                    streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Default);
                    Thread.Sleep(100);
                    while (true)
                    {
                        int recieve = DataComm.serialPort_dev.BytesToRead;
                        // A pass only starts when at least one full sample is waiting, which is
                        // chn channels times a 4-byte float.
                        if (recieve >= record_list[file].chn * 4)
                        {
                            recieve_fail = 0;
                            // The three header lines are written only when the first data of the
                            // file arrives: channel count with the channel names, then the unit of
                            // channel 1, then the column titles.
                            if (record_file_readed == 0)
                            {
                                str = record_list[file].chn.ToString() + ",";
                                if (GlobalVar.language)
                                    str += "通道名";
                                else
                                    str += "ChnName";
                                for (int j = 1; j <= record_list[file].chn; j++)
                                {
                                    str += ",CH" + j.ToString("00");
                                }
                                streamWriter.WriteLine(str);
                                str = "";
                                switch (record_list[file].Uint[0])
                                {
                                    case 0: str += "℃";   break;
                                    case 1: str += "℉";   break;
                                    case 2: str += "K";   break;
                                    default: str += "℃"; break;
                                }
                                if (GlobalVar.language)
                                    str += ",类型";
                                else
                                    str += ",Type";
                                streamWriter.WriteLine(str);
                                if (GlobalVar.language)
                                    str = "序号,采样时间";
                                else
                                    str = "Index,SampleTime";
                                for (int j = 1; j <= record_list[file].chn; j++)
                                {
                                    str += ",CH" + j.ToString("00");
                                }
                                streamWriter.WriteLine(str);

                                i = 0;
                                time = Convert.ToDateTime(record_list[file].time);
                            }
                            // Drops an odd byte and then rounds down to whole samples. For chn=3
                            // (12 bytes per sample), 125 waiting bytes become 124, which is 10
                            // samples or 120 bytes. The remaining bytes stay in the port for the
                            // next pass.
                            if ((recieve & 0x001) > 0) recieve--;
                            int len = recieve / (record_list[file].chn * 4);
                            len *= record_list[file].chn * 4;
                            // The cap is also rounded down to whole samples. For chn=3 this is
                            // 20480/12 = 1706 samples, or 20472 bytes, so the read always fits in
                            // buf.
                            if (len > 20480)
                            {
                                len = 20480 / (record_list[file].chn * 4);
                                len *= record_list[file].chn * 4;
                            }
                            DataComm.serialPort_dev.Read(buf, 0, len);
                            int ptr = 0;
                            for (int j = 0; j < len / (record_list[file].chn * 4); j++)
                            {
                                str = "";
                                i++;
                                str = i.ToString();
                                str += ",";
                                str += time.ToString("yyyy-MM-dd  HH:mm:ss");
                                // Sample n is stamped with the start time plus (n-1) times
                                // interval seconds. The stamps are computed, not read from the
                                // device.
                                time = time.AddSeconds(record_list[file].interval);
                                str += ",";
                                for (int k = 0; k < record_list[file].chn; k++)
                                {
                                    float t = BitConverter.ToSingle(buf, ptr);
                                    ptr += 4;
                                    // Values of 32767 or more are written as OL. Other values use
                                    // float.ToString with the current culture.
                                    if (t >= 32767)
                                    {
                                        str += "OL";
                                    }
                                    else
                                        str += t.ToString();
                                    if (k < record_list[file].chn - 1)
                                    {
                                        str += ",";
                                    }
                                }
                                streamWriter.WriteLine(str);
                            }
                            // The file is finished once the number of samples written reaches num.
                            // Any bytes still waiting are left for the next file's reads.
                            record_file_readed += (len / (record_list[file].chn * 4));
                            if(record_file_readed >= record_list[file].num)
                            {
                                streamWriter.Flush();
                                streamWriter.Close();
                               fileStream.Close();
                                break;
                            }
                        }
                        else
                        {
                            // The file ends after 11 consecutive polls with less than one sample
                            // waiting. With a 50 ms sleep between polls, that is about half a
                            // second of silence. The rows already written are kept.
                            if ((++recieve_fail) > 10)
                            {
                                streamWriter.Flush();
                                streamWriter.Close();
                                fileStream.Close();
                                break;
                            }
                            Thread.Sleep(50);
                        }
                    }
                    Thread.Sleep(500);
                }
            }
            catch
            {
                // The file being written is closed, so what arrived stays in it.
                streamWriter?.Close();
            }
            // Clearing this flag makes timer1 disable itself on its next tick.
            recode_read_status = false;
            DataComm.Comm_mux.ReleaseMutex();
        }
        /// <summary>
        /// A variant of the download in which each channel value is a 16-bit integer in tenths. It
        /// waits 500 ms before every poll, ends a file at the first poll that finds less than one
        /// sample waiting, and does not compare the count with num.
        /// </summary>
        private void record_info_read()
        {
            StreamWriter streamWriter = null;
            DataComm.Comm_mux.WaitOne();
            Thread.Sleep(500);
            try
            {
                byte[] buf = new byte[2048];

                for (int file = 0; file < 64; file++)
                {
                    if (!record_list[file].check || record_list[file].num == 0)
                        continue;
                    buf[0] = 0x01;
                    buf[1] = 0xa1;
                    buf[2] = 0x00;
                    buf[3] = Convert.ToByte(1 + file);
                    buf[4] = 0x00;
                    buf[5] = 0x01;
                    int crc = GlobalVar.crc16(buf, 6);
                    buf[6] = Convert.ToByte(crc % 256);
                    buf[7] = Convert.ToByte((crc / 256) % 256);
                    DataComm.serialPort_dev.Write(buf, 0, 8);
                    record_read_index = file;
                    record_file_readed = 0;
                    string tmpstr = Convert.ToDateTime(record_list[file].time).ToString("yyyyMMddHHmmss");
                    FileStream fileStream = new FileStream(file_positsion + "\\" + tmpstr + ".CSV", FileMode.Create, FileAccess.Write);
                    streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Default);
                    string str = "";
                    int i=0;
                    DateTime time = DateTime.Now;
                    while (true)
                    {
                        Thread.Sleep(500);
                        int recieve = DataComm.serialPort_dev.BytesToRead;
                        // One sample here is chn times 2 bytes.
                        if (recieve >= record_list[file].chn * 2)
                        {
                            if (record_file_readed == 0)
                            {
                                str = record_list[file].chn.ToString() + ",";
                                if (GlobalVar.language)
                                    str += "通道名";
                                else
                                    str += "ChnName";
                                for (int j = 1; j <= record_list[file].chn; j++)
                                    str += ",CH" + j.ToString("00");
                                streamWriter.WriteLine(str);
                                str = "";
                                switch (record_list[file].Uint[0])
                                {
                                    case 0: str += "℃"; break;
                                    case 1: str += "℉"; break;
                                    case 2: str += "K"; break;
                                    default: str += "℃"; break;
                                }
                                if (GlobalVar.language)
                                    str += ",类型";
                                else
                                    str += ",Type";
                                streamWriter.WriteLine(str);
                                if (GlobalVar.language)
                                    str = "序号,采样时间";
                                else
                                    str = "Index,SampleTime";
                                for (int j = 1; j <= record_list[file].chn; j++)
                                    str += ",CH" + j.ToString("00");
                                streamWriter.WriteLine(str);


                                i = 0;
                                time = Convert.ToDateTime(record_list[file].time);
                            }
                            if ((recieve & 0x001) > 0) recieve--;
                            int len = recieve/(record_list[file].chn * 2);
                            len *= record_list[file].chn * 2;
                            // The cap is rounded down to whole samples, so a block cut at 2048
                            // bytes ends on a sample boundary.
                            if (len > 2048) len = 2048 / (record_list[file].chn * 2) * (record_list[file].chn * 2);
                            DataComm.serialPort_dev.Read(buf, 0, len);
                            int ptr = 0;
                            for (int j = 0; j < len / (record_list[file].chn * 2); j++)
                            {
                                str = "";
                                i++;
                                str = i.ToString();
                                str += ",";
                                str += time.ToString("yyyy-MM-dd  HH:mm:ss");
                                time = time.AddSeconds(record_list[file].interval);
                                str += ",";
                                for (int k = 0; k < record_list[file].chn; k++)
                                {
                                    // The value is in tenths, so 253 is written as 25.3. Only
                                    // exactly 32767 is written as OL.
                                    short t = BitConverter.ToInt16(buf, ptr);
                                    ptr += 2;
                                    if (t == 32767)
                                    {
                                        str += "OL";
                                    }
                                    else
                                        str += (Convert.ToSingle(t) / 10f).ToString();
                                    if (k < record_list[file].chn - 1)
                                    {
                                        str += ",";
                                    }
                                }
                                streamWriter.WriteLine(str);
                            }
                            // Kept up to date so timer1 can show progress for this variant too.
                            record_file_readed += len / (record_list[file].chn * 2);

                        }
                        else
                        {
                            streamWriter.Close();
                            fileStream.Close();
                            break;
                        }
                    }

                    Thread.Sleep(500);
                }
            }
            catch
            {
                streamWriter?.Close();
            }
            recode_read_status = false;
            DataComm.Comm_mux.ReleaseMutex();

        }
        /// <summary>
        /// Requires a list read first, because slots are selected only through list rows. The
        /// message shown when nothing is checked is in Chinese whatever the language setting.
        /// </summary>
        private void btn_info_read_Click(object sender, EventArgs e)
        {
            int  i;
            int check = 0;
            // Each row's checkbox is copied onto the slot named by the row. Slots without a row
            // (a failed info read, or an earlier, longer list) are unchecked first.
            for (i = 0; i < 64; i++)
                record_list[i].check = false;
            for (i = 0; i < listView1.Items.Count; i++)
            {
                int slot = int.Parse(listView1.Items[i].Name);
                if (listView1.Items[i].Checked)
                {
                    record_list[slot].check = true;
                    check++;
                }
                else
                {
                    record_list[slot].check = false;
                }
            }
            if (check == 0)
            {
                MessageBox.Show("请选择一个文件！");
                return;
            }

            System.Windows.Forms.FolderBrowserDialog dialog =new FolderBrowserDialog();
            // The dialog opens at the DataFiles folder under GlobalVar.CurrentDirectory. An empty
            // path is rejected before any file is created.
            dialog.SelectedPath = GlobalVar.CurrentDirectory + "/DataFiles/";
            dialog.Description = "请选择导出文件所在文件夹";

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    MessageBox.Show(this, "文件夹路径不能为空", "提示");
                    return;
                }
                file_positsion = dialog.SelectedPath;
                // The download runs on a background thread so the form stays responsive. The
                // status flag and the timer are then switched on so the Process column updates
                // every 250 ms.
                Thread rt = new Thread(WS3x_record_info_read);
                rt.Name = "Thread_Collect";
                rt.Priority = ThreadPriority.Lowest;//优先级低
                rt.Start();
                recode_read_status = true;
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Only checks rows and never unchecks them, so pressing it a second time changes nothing.
        /// </summary>
        private void btn_select_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                listView1.Items[i].Checked = true;
            }
        }

        /// <summary>
        /// The No button is the default, so pressing Enter does not format the device.
        /// </summary>
        private void btn_record_clear_Click(object sender, EventArgs e)
        {
            string str = "确定格式化设备记录吗？";
            string str1 = "格式化";
            if (!GlobalVar.language)
            {
                str = "Please Confirm the format the Data of Device?";
                str1 = "Format";
            }
            DialogResult msg = MessageBox.Show( str, str1,   MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (msg == DialogResult.Yes)
            {
                // The rows and the flags of slots 0 to 63 are cleared before the device answers,
                // so the list is empty even if the format then fails.
                listView1.Items.Clear();
                // A value other than 0 means failure. It stays 1 if there is no reply, the CRC
                // fails, or an exception occurs. Success requires the device to report a count of
                // 0 in bytes 3 and 4.
                record_qty = 1;
                for (int i = 0; i < 64; i++)
                {
                    record_list[i].exisit = false;
                    record_list[i].check = false;
                }
                // The 8-byte request is 0x01, 0xa1, 0x00, 0x00, 0x00, 0x01 followed by the CRC.
                // This handler waits 200 ms for the reply, not 250 ms.
                int ptr = 0;
                byte[] buf = new byte[1024];
                buf[ptr++] = 0x01;
                buf[ptr++] = 0xa1;
                buf[ptr++] = 0x00;
                buf[ptr++] = 0x00;
                buf[ptr++] = 0x00;
                buf[ptr++] = 0x01;
                int crc = GlobalVar.crc16(buf, ptr);
                buf[ptr++] = Convert.ToByte(crc % 256);
                buf[ptr++] = Convert.ToByte((crc / 256) % 256);
                // As in the other exchanges, a failed write or read ends the exchange as a failure
                // and the mutex is still released.
                DataComm.Comm_mux.WaitOne();
                try
                {
                    DataComm.serialPort_dev.Write(buf, 0, ptr);
                    Thread.Sleep(200);
                    int recieve = DataComm.serialPort_dev.BytesToRead;
                    if (recieve > 0 && recieve < 1024)
                    {
                        DataComm.serialPort_dev.Read(buf, 0, recieve);
                        if (GlobalVar.crc16(buf, recieve) == 0)
                        {
                            int idx = 3;
                            GlobalVar.Int16EndChange(buf,idx);
                            record_qty =BitConverter.ToInt16(buf, idx);
                        }
                    }
                }
                catch
                {
                }
                // The result message box is shown while Comm_mux is still held, so the port stays
                // locked until the user closes it.
                if (record_qty == 0)
                {
                    MessageBox.Show("清除成功！");
                }
                else
                {
                    MessageBox.Show("清除失败！");
                }
                DataComm.Comm_mux.ReleaseMutex();
            }
        }

        /// <summary>
        /// Runs every 250 ms. The row is found by its Name, which is the slot index. Progress uses
        /// integer math: 150 of 600 samples shows 25%, and 1 of 600 shows 0%.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (recode_read_status)
            {
                listView1.Items[record_read_index.ToString()].SubItems[7].Text = (record_file_readed * 100 / record_list[record_read_index].num).ToString() + "%";
            }
            else
            {
                // The timer stops itself once the download thread has cleared recode_read_status.
                timer1.Enabled = false;
            }
        }
    }
}
