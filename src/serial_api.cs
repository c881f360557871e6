/*
 * Identifies a device on a serial port, then reads its measurements over Modbus RTU.
 * serial_api_init fills a static table of supported models: for each one it stores the function
 * code, start register, registers per value, scaling and clock register. It must run before
 * anything reads dev_conn_scb. serial_check_device sends a query frame that carries a challenge
 * taken from the current millisecond. check_device_info then checks the reply's CRC and challenge
 * answer, stores the channel count and unit in DevInfo, and looks up the model string to set
 * Dev_Conn_index. serial_read_data and serial_sync_time use that index to read registers into
 * DevInfo.dev_data or to write the PC clock to the device.
 */
using System;
using System.Text;

namespace TempPatrol
{
    /// <summary>
    /// All state is static, so only one device connection is tracked at a time, and Dev_Conn_index,
    /// conn_subpacket_index and read_tick carry over from one call to the next.
    /// </summary>
    class serial_api
    {
        //包含modbus RTU的所有设备，参数
        public struct Dev_Conn_Scb
        {
            //设备名称
            public string dev_ser;
            //通讯功能码03 / 04
            public byte read_code;
            //数据起始地址
            public ushort data_addr;
            //数据长度
            public byte data_len;
            //数据的单位 data_dot = 1 0.1 , 2=0.01, 3=0.001
            public byte data_dot;
            //数据类型 0 int, 1 单精度浮点
            public byte data_type;
            //通用设备标识
            public bool universal_flag;
            //设备时间设置地址
            public ushort time_addr;
        }
        // 设备相关
        static readonly int Dev_Conn_total = 21;
        /// <summary>
        /// Model table indexed by Dev_Conn_index. It is null until serial_api_init runs, and
        /// check_device_info and serial_read_data index it directly.
        /// </summary>
        public static Dev_Conn_Scb[] dev_conn_scb;
        /// <summary>
        /// Row of dev_conn_scb that matches the last identified model, or -1 when none matched.
        /// check_device_info resets it to -1 before each lookup. serial_read_data and
        /// serial_sync_time index the table with it, so a -1 throws inside their try blocks and
        /// they return false.
        /// </summary>
        public static int Dev_Conn_index = -1;
        /// <summary>
        /// Set to 5 at the end of serial_check_device, except on the early return taken when no
        /// bytes arrived or 128 or more did.
        /// </summary>
        static int conn_repeat = 0;
        /// <summary>
        /// Which 96-register frame the latest serial_read_data call read when a device's data spans
        /// several frames. It is advanced before each read and reset to 0 for single-frame devices.
        /// </summary>
        static int conn_subpacket_index = 0;
        /// <summary>
        /// Incremented only for WT210 and WT220 in serial_read_data. Its odd or even value picks
        /// whether the extra request after the config check reads the config again or the alarm
        /// block.
        /// </summary>
        public static int read_tick = 0;      //读取轮循帧，每次+1，报警的次数变
        //初始化内部变量
        public static void serial_api_init()
        {
            // Exactly Dev_Conn_total rows are filled below, and the row index becomes
            // Dev_Conn_index. Lookup stops at the first dev_ser equal to the reported model
            // string. Fields left out of an initializer default to 0 or false, so those rows get
            // data_type 0 (integer) and universal_flag false.
            dev_conn_scb = new Dev_Conn_Scb[Dev_Conn_total];

            //添加WM-Y01的设备参数
            dev_conn_scb[0] = new Dev_Conn_Scb
            {
                dev_ser = "WM-Y01",
                read_code = 0x04,
                data_addr = 0x000c,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0004
            };
            //添加PZ1000的设备参数
            dev_conn_scb[1] = new Dev_Conn_Scb
            {
                dev_ser = "PZ1000",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0000
            };
            //添加PZ1000S的设备参数
            dev_conn_scb[2] = new Dev_Conn_Scb
            {
                dev_ser = "PZ1000S",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0000
            };
            //添加PZ1000P的设备参数
            dev_conn_scb[3] = new Dev_Conn_Scb
            {
                dev_ser = "PZ1000P",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0000
            };
            //添加WT100设备参数
            dev_conn_scb[4] = new Dev_Conn_Scb
            {
                dev_ser = "WT100",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0004
            };
            //添加WT100P设备参数
            dev_conn_scb[5] = new Dev_Conn_Scb
            {
                dev_ser = "WT100P",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0004
            };
            //添加WT100S设备参数
            dev_conn_scb[6] = new Dev_Conn_Scb
            {
                dev_ser = "WT100S",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0004
            };
            //添加WT200设备参数
            dev_conn_scb[7] = new Dev_Conn_Scb
            {
                dev_ser = "WT200",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0084
            };
            // data_type 1 makes serial_read_data decode each pair of input registers as a 32-bit
            // float, high word first, instead of a scaled integer.
            dev_conn_scb[8] = new Dev_Conn_Scb
            {
                dev_ser = "WT201",
                read_code = 0x04,
                data_addr = 0x0110,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0000,
                data_type = 1
            };
            // universal_flag is copied to DevInfo.dev_universal_flag on identification. The name
            // WT210 itself makes serial_read_data fetch per-channel unit and decimal settings
            // before every data read.
            dev_conn_scb[9] = new Dev_Conn_Scb
            {
                dev_ser = "WT210",
                read_code = 0x04,
                data_addr = 0x0048,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0000,
                data_type = 1,
                universal_flag = true
            };
            dev_conn_scb[10] = new Dev_Conn_Scb
            {
                dev_ser = "WT300",
                read_code = 0x04,
                data_addr = 0x0048,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0000,
                data_type = 1
            };
            // WT310 has WT210's register layout and universal flag, but serial_read_data compares
            // names, so only WT210 and WT220 get the config and alarm reads.
            dev_conn_scb[11] = new Dev_Conn_Scb
            {
                dev_ser = "WT310",
                read_code = 0x04,
                data_addr = 0x0048,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0000,
                data_type = 1,
                universal_flag = true
            };
            // Same float format as WT300, but the readings start at input register 0x002a.
            dev_conn_scb[12] = new Dev_Conn_Scb
            {
                dev_ser = "WT300S",
                read_code = 0x04,
                data_addr = 0x002a,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0000,
                data_type = 1
            };
            // Same registers as WM-Y01 with one decimal place. check_device_info also overwrites
            // DevInfo.dev_patrol_UINT with 0x11 for this model, replacing the unit the device
            // reported.
            dev_conn_scb[13] = new Dev_Conn_Scb
            {
                dev_ser = "WM-Y02",
                read_code = 0x04,
                data_addr = 0x000c,
                data_len = 2,
                data_dot = 1,
                time_addr = 0x0004
            };
            dev_conn_scb[14] = new Dev_Conn_Scb
            {
                dev_ser = "WM-Y03",
                read_code = 0x04,
                data_addr = 0x000c,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0004
            };
            dev_conn_scb[15] = new Dev_Conn_Scb
            {
                dev_ser = "TDP200",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0004
            };
            // MT500 models read one holding register per channel, so with more than 96 channels
            // serial_read_data splits the read into 96-register frames.
            dev_conn_scb[16] = new Dev_Conn_Scb
            {
                dev_ser = "MT500P",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0004
            };
            dev_conn_scb[17] = new Dev_Conn_Scb
            {
                dev_ser = "MT500S",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0004
            };

            // WT220 gets the same config and alarm reads as WT210 in serial_read_data, matched by
            // name.
            dev_conn_scb[18] = new Dev_Conn_Scb
            {
                dev_ser = "WT220",
                read_code = 0x04,
                data_addr = 0x0048,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0000,
                data_type = 1,
                universal_flag = true
            };
            // WP18 uses two registers per value with data_type 0, so each reading is a signed
            // 32-bit integer divided by 100. check_device_info fills fixed unit and decimal tables
            // for it instead of reading them from the device.
            dev_conn_scb[19] = new Dev_Conn_Scb
            {
                dev_ser = "WP18",
                read_code = 0x04,
                data_addr = 0x0002,
                data_len = 2,
                data_dot = 2,
                time_addr = 0x0002,
                data_type = 0,
                universal_flag = true
            };
            dev_conn_scb[20] = new Dev_Conn_Scb
            {
                dev_ser = "MT500X",
                read_code = 0x03,
                data_addr = 0x1000,
                data_len = 1,
                data_dot = 1,
                time_addr = 0x0004
            };
        }
        /// <summary>
        /// Bitwise CRC used only to compute the answer the device must return for the two challenge
        /// bytes of the 0x5A query. For each byte it XORs the byte in, then shifts right eight
        /// times, XORing in poly whenever the bit shifted out was 1. crc starts below 0x10000 and
        /// each step only shifts right or XORs with values under 0x10000, so it stays within 16
        /// bits. No final XOR is applied.
        /// </summary>
        public static int crc16_tst(byte[] data, int len)
        {
            int crc = 0xA5A5;
            int poly = 0xB01F;

            for (int i = 0; i < len; i++)
            {
                crc = crc ^ data[i];
                for (int j = 0; j < 8; j++)
                {
                    int bit = crc & 1;
                    crc = crc >> 1;

                    if (bit == 1)
                    {
                        crc = crc ^ poly;
                    }
                }
            }
            return crc;
        }
        //匹配设备的类型
        public static bool check_device_info(byte[] mbuffer, int length, ushort crc)
        {
            // Stays false unless both the frame checks below pass and the model string is found in
            // the table.
            bool test = false;
            //检查收到的类型
            if (length > 0 && length < 128)
            {
                //原谅蛋疼的通信协议
                if (GlobalVar.crc16(mbuffer, length) == 0 && length == 12)
                {
                    //原谅蛋疼的通信协议
                    if (crc == mbuffer[2] * 256 + mbuffer[3])
                    {
                        // Reply fields are big-endian 16-bit words: bytes 4–5 hold the channel
                        // count, 6–7 the sensor count and 8–9 the unit code. This 12-byte branch
                        // runs only when GlobalVar.crc16 over the whole frame, trailing CRC
                        // included, gives 0 and bytes 2–3 equal the expected challenge answer. It
                        // does not set DevInfo.dev_mode_serial, so the lookup below uses whatever
                        // string that field already held.
                        DevInfo.dev_patrol_chn = mbuffer[4] * 256 + mbuffer[5];
                        DevInfo.dev_patrol_sensors = mbuffer[6] * 256 + mbuffer[7];
                        DevInfo.dev_patrol_UINT = mbuffer[8] * 256 + mbuffer[9];
                        // A channel count of 0 still passes here, unlike in the longer reply
                        // below.
                        test = true;
                    }
                }
                else if ((GlobalVar.crc16(mbuffer, length) == 0) && (length >= 14))
                {
                    //原谅蛋疼的通信协议
                    if (crc == mbuffer[2] * 256 + mbuffer[3])
                    {
                        DevInfo.dev_patrol_chn = mbuffer[4] * 256 + mbuffer[5];
                        DevInfo.dev_patrol_sensors = mbuffer[6] * 256 + mbuffer[7];
                        DevInfo.dev_patrol_UINT = mbuffer[8] * 256 + mbuffer[9];

                        // Replies of 14 bytes or more pass only with at least one channel. For
                        // example, bytes 4–5 of 0x00 0x10 give 16 channels.
                        if (DevInfo.dev_patrol_chn > 0)
                            test = true;
                    }

                    // Replies over 16 bytes carry the model name: byte 13 is its length and the
                    // UTF-8 text starts at byte 14. If byte 13 is 0, the stored model string is
                    // left as it was. Replies of 14 to 16 bytes are treated as PZ1000.
                    if (length > 16)
                    {
                        if (mbuffer[13] > 0)
                        {
                            byte[] tbuffer = new byte[mbuffer[13]];
                            for (int i = 0; i < mbuffer[13]; i++)
                                tbuffer[i] = mbuffer[14 + i];
                            DevInfo.dev_mode_serial = Encoding.UTF8.GetString(tbuffer);
                        }
                    }
                    else
                    {
                        DevInfo.dev_mode_serial = "PZ1000";
                    }
                }

                // The lookup runs even when the frame checks failed, so Dev_Conn_index and the
                // DevInfo fields below can change while the method still returns false.
                Dev_Conn_index = -1;
                //将接收到的DevInfo.dev_mode_serial 匹配数据库中的类型
                DevInfo.dev_mode_serial = DevInfo.dev_mode_serial.Replace("\0", "");
                for (int i = 0; i < Dev_Conn_total; i++)
                {
                    if (DevInfo.dev_mode_serial == dev_conn_scb[i].dev_ser)
                    {
                        Dev_Conn_index = i;
                        break;
                    }
                }
                if (Dev_Conn_index == -1)
                    test = false;
                else
                {
                    // Copies the matched row's universal flag and decimal-place count into
                    // DevInfo.
                    DevInfo.dev_universal_flag = dev_conn_scb[Dev_Conn_index].universal_flag;
                    DevInfo.dev_patrol_Dot = dev_conn_scb[Dev_Conn_index].data_dot;
                    //特殊型号的通道次数和显示格式获取
                    if (DevInfo.dev_mode_serial == "WM-Y02")
                    {
                        DevInfo.dev_patrol_UINT = 0x11;
                    }
                    //根据寄存器信息，并通过DEV_UNIT找到单位，存储到 dev_universal_UNIT中
                    else if (DevInfo.dev_mode_serial == "WP18")
                    {
                        // For WP18 the format tables are set here rather than read with
                        // serial_read_config. All 16 decimal entries start at 2 and unit entries
                        // 0–9 at 0. Entries 0x0A–0x0F (10–15) then get units found by name through
                        // DevInfo.UINT_Find, and entries 0x0B, 0x0D and 0x0F get 3, 3 and 4
                        // decimals.
                        for(int i = 0;i<16;i++)
                        {
                            DevInfo.dev_universal_dot[i] = 2;
                        }
                        for(int i = 0;i<10;i++)
                        {
                            DevInfo.dev_universal_UINT[i] = 0;
                        }

                        DevInfo.dev_universal_UINT[0x01] = 0x11;
                        DevInfo.dev_universal_UINT[0x0A] = DevInfo.UINT_Find("V");
                        DevInfo.dev_universal_UINT[0x0B] = DevInfo.UINT_Find("A");
                        DevInfo.dev_universal_UINT[0x0C] = DevInfo.UINT_Find("Hz");
                        DevInfo.dev_universal_UINT[0x0D] = DevInfo.UINT_Find("");
                        DevInfo.dev_universal_dot[0x0B] = 3;
                        DevInfo.dev_universal_dot[0x0D] = 3;
                        DevInfo.dev_universal_dot[0x0F] = 4;
                        DevInfo.dev_universal_UINT[0x0E] = DevInfo.UINT_Find("W");
                        DevInfo.dev_universal_UINT[0x0F] = DevInfo.UINT_Find("KWH");
                    }
                }
            }
            else
            {
                // A length of 0, or of 128 or more, is rejected without touching DevInfo or
                // Dev_Conn_index.
                test = false;
            }
            return test;
        }
        //串口检查设备
        public static bool serial_check_device(System.IO.Ports.SerialPort serialPort_Dev)
        {
            bool dataReadFlag = false;
            // Sized at 256 so the drain read below for oversize replies fits.
            byte[] tbuffer = new byte[256];
            try
            {
                //获取设备信息
                byte[] send = new byte[2];
                ushort Crc;

                // 1 0x5a
                tbuffer[0] = Convert.ToByte(1);
                // Query frame: station 1, command 0x5A, the current millisecond (0–999) as a
                // big-endian challenge, then GlobalVar.crc16 of those four bytes, low byte first.
                // For example, at millisecond 517 the challenge bytes are 0x02 and 0x05.
                tbuffer[1] = 0x5a;
                tbuffer[2] = Convert.ToByte(DateTime.Now.Millisecond / 256);
                tbuffer[3] = Convert.ToByte(DateTime.Now.Millisecond % 256);
                Crc = (ushort)GlobalVar.crc16(tbuffer, 4);
                tbuffer[4] = Convert.ToByte(Crc % 256);
                tbuffer[5] = Convert.ToByte(Crc / 256);

                // The expected answer is crc16_tst over only the two challenge bytes already
                // placed in the frame, so the same millisecond value feeds both. check_device_info
                // compares it with bytes 2–3 of the reply.
                send[0] = tbuffer[2];
                send[1] = tbuffer[3];
                Crc = (ushort)crc16_tst(send, 2);

                serialPort_Dev.Write(tbuffer, 0, 6);

                // A fixed 300 ms wait for the whole reply. Whatever has arrived by then is treated
                // as the complete frame, with no further reads.
                System.Threading.Thread.Sleep(300);

                int count = serialPort_Dev.BytesToRead;
                // 收到合理的数据
                if ((count > 0) && (count < 128))
                {
                    // The reply overwrites the request in tbuffer, and only the first count bytes
                    // are passed on.
                    serialPort_Dev.Read(tbuffer, 0, count);
                    dataReadFlag = check_device_info(tbuffer, count, Crc);
                }
                else
                {
                    // Oversize input is drained, up to 256 bytes, so it is not read as part of a
                    // later reply. This path and the no-reply path both return before conn_repeat
                    // is set.
                    if (count > 0) serialPort_Dev.Read(tbuffer, 0, 256);
                    return false;
                }
            }
            catch
            {
                // Any exception from the port or from parsing the reply ends as false.
                dataReadFlag = false;
            }
            conn_repeat = 5;
            return dataReadFlag;
        }
        /// <summary>
        /// Reinterprets two 16-bit registers, high word first, as the bits of an IEEE 754 float.
        /// For example, high 0x3F80 and low 0x0000 form 0x3F800000, which is 1.0f. Both
        /// BitConverter calls use machine byte order, so the bit pattern is kept.
        /// </summary>
        public static float TwoUInt16ToFloat(ushort high, ushort low)
        {
            int tmpInt = (high << 16) + (low & 0xFFFF);
            byte[] tmpByte = BitConverter.GetBytes(tmpInt);
            return BitConverter.ToSingle(tmpByte, 0);
        }
        //读取次数单位的单位和格式信息
        public static bool serial_read_config(Modbus.Device.ModbusSerialMaster master)
        {
            bool test = false;
            try
            {
                // Reads one input register per channel from 0x0020 on station 1. Each register
                // holds the unit code in its low byte and the decimal count in its high byte: for
                // example, 0x0211 gives unit 0x11 and 2 decimals.
                ushort[] tbuffer = master.ReadInputRegisters(1, 0x0020, (ushort)(DevInfo.dev_patrol_chn));
                // A missing or short reply leaves the tables untouched and returns false. Any
                // exception is swallowed with the same result.
                if (tbuffer != null && tbuffer.Length == DevInfo.dev_patrol_chn)
                {
                    for (int i = 0; i < (DevInfo.dev_patrol_chn); i++)
                    {
                        DevInfo.dev_universal_UINT[i] = tbuffer[i] % 256;
                        DevInfo.dev_universal_dot[i] = tbuffer[i] / 256;
                    }
                    test = true;
                }
            }
            catch
            {
            }
            return test;
        }
        //读取数据
        public static bool serial_read_data(System.IO.Ports.SerialPort serialPort_Dev)
        {
            bool dataReadFlag = true;
            try
            {
                // A new RTU master over the same port is built on each call, with 1000 ms timeouts
                // and 5 retries. Dev_Conn_index must already have been set by check_device_info.
                Modbus.Device.ModbusSerialMaster tmaster = Modbus.Device.ModbusSerialMaster.CreateRtu(serialPort_Dev);
                tmaster.Transport.ReadTimeout = 1000;
                tmaster.Transport.Retries = 5;
                tmaster.Transport.WriteTimeout = 1000;
                ushort[] tbuffer = null;

                // These two models refresh their format tables before every data read and stop at
                // once if that fails. These early returns skip the multi-device handler at the
                // end.
                if (dev_conn_scb[Dev_Conn_index].dev_ser == "WT210" || dev_conn_scb[Dev_Conn_index].dev_ser == "WT220")
                {
                    if (!serial_read_config(tmaster))
                    {
                        return false;
                    }
                    // An odd read_tick reads the config a second time and an even one reads the
                    // alarm block through comm_serial, so alarms are fetched every other call.
                    read_tick++;
                    if ((read_tick & 0x01) > 0)
                        dataReadFlag = serial_read_config(tmaster);
                    else
                        dataReadFlag = comm_serial.serial_api_read_alarm(tmaster);
                    if (!dataReadFlag) return dataReadFlag;
                }

                int read_data_addr = 0;
                int read_data_len = 0;

                //mt500接收的时候，分几帧进行接收，1帧最大96寄存器
                if (((DevInfo.dev_patrol_chn * dev_conn_scb[Dev_Conn_index].data_len) > 96))
                {
                    // Registers needed are channels times registers per value, and more than 96
                    // are split into ceil(total/96) frames. For example, 100 channels of 2
                    // registers need 200 registers, and 200/96 is 2 remainder 8, giving 3 frames.
                    int sub_Packet_total = ((DevInfo.dev_patrol_chn * dev_conn_scb[Dev_Conn_index].data_len) / 96);
                    if (((DevInfo.dev_patrol_chn * dev_conn_scb[Dev_Conn_index].data_len) % 96) > 0)
                        sub_Packet_total++;

                    // The index advances before the read, so each call reads the next frame and
                    // wraps after the last one. From a fresh start the order is frame 1, 2, 0, 1
                    // and so on, one frame per call.
                    if (conn_subpacket_index < (sub_Packet_total - 1))
                    {
                        conn_subpacket_index++;
                    }
                    else
                    {
                        conn_subpacket_index = 0;
                    }
                    // Frame k starts 96·k registers after data_addr. In the example above, frame 2
                    // starts at data_addr+192 and, being the last, reads 200 − 192 = 8 registers.
                    read_data_addr = dev_conn_scb[Dev_Conn_index].data_addr + (conn_subpacket_index * 96);
                    if (conn_subpacket_index == (sub_Packet_total - 1))
                        read_data_len = (DevInfo.dev_patrol_chn * dev_conn_scb[Dev_Conn_index].data_len) - (conn_subpacket_index * 96);
                    else
                    {
                        read_data_len = 96;
                    }
                }
                else
                {
                    //该设备只有一帧
                    read_data_addr = dev_conn_scb[Dev_Conn_index].data_addr;
                    // A device that fits in one frame is read in a single request. For example, a
                    // PZ1000 with 16 channels reads 16 holding registers from 0x1000.
                    read_data_len = DevInfo.dev_patrol_chn * dev_conn_scb[Dev_Conn_index].data_len;
                    conn_subpacket_index = 0;
                }
                // Function code 0x04 reads input registers. Any other value, which in the table is
                // 0x03, reads holding registers. Both read from station 1.
                if (dev_conn_scb[Dev_Conn_index].read_code == 0x04)
                {
                    tbuffer = tmaster.ReadInputRegisters(1, (ushort)read_data_addr, (ushort)read_data_len);
                }
                else
                {
                    tbuffer = tmaster.ReadHoldingRegisters(1, (ushort)read_data_addr, (ushort)read_data_len);
                }
                // A reply of the wrong length fails the call and leaves dev_data unchanged.
                if (tbuffer != null && tbuffer.Length == read_data_len)
                {
                    // One value is decoded per data_len registers. Results go to dev_data at frame
                    // × 96 for single-register values and at frame × 48 for two-register values,
                    // since a 96-register frame holds 48 pairs.
                    for (int i = 0; i < (read_data_len / dev_conn_scb[Dev_Conn_index].data_len); i++)
                    {
                        if (dev_conn_scb[Dev_Conn_index].data_len == 1)
                        {
                            if (tbuffer[i] >= 32768)
                            {
                                // Single-register readings are signed 16-bit in tenths. Example:
                                // raw 65526 gives (-65536 + 65526) / 10 = -1.0, and raw 32768
                                // gives -3276.8.
                                DevInfo.dev_data[conn_subpacket_index * 96 + i] = Convert.ToSingle(-65536 + tbuffer[i]) / 10;
                            }
                            else
                            {
                                // Values below 32768 are non-negative tenths: for example, raw 235
                                // becomes 23.5. The scale is fixed at 10 here, and the table's
                                // data_dot is not applied.
                                DevInfo.dev_data[conn_subpacket_index * 96 + i] = Convert.ToSingle(tbuffer[i]) / 10;
                            }
                        }
                        else if (dev_conn_scb[Dev_Conn_index].data_len == 2)
                        {
                            if (dev_conn_scb[Dev_Conn_index].data_type == 0)
                            {
                                // data_type 0 joins the two registers, high word first, into a
                                // signed 32-bit integer and divides it by 100. For example, 0x0000
                                // and 0x04D2 give 1234, stored as 12.34, while 0xFFFF and 0xFFFF
                                // give −1, stored as −0.01.
                                int tmpInt = (tbuffer[i * 2] << 16) + (tbuffer[i * 2 + 1] & 0xFFFF);
                                DevInfo.dev_data[conn_subpacket_index * 48 + i] = Convert.ToSingle(tmpInt) / 100;

                            }
                            else
                            {
                                int tdot = i * 2;
                                byte[] tByte = new byte[4];
                                tByte[3] = Convert.ToByte(tbuffer[tdot] / 256);
                                // Each 32-bit float is two registers, high word first; the high
                                // word's bytes land at tByte[2..3] and the low word's at
                                // tByte[0..1], little-endian as BitConverter reads it. NaN
                                // is stored as float.MaxValue, so consumers see an out-of-range
                                // value and not a NaN.
                                tByte[2] = Convert.ToByte(tbuffer[tdot] % 256);
                                tByte[1] = Convert.ToByte(tbuffer[tdot + 1] / 256);
                                tByte[0] = Convert.ToByte(tbuffer[tdot + 1] % 256);
                                float fw = BitConverter.ToSingle(tByte, 0);
                                if (float.IsNaN(fw))
                                    DevInfo.dev_data[conn_subpacket_index * 48 + i] = float.MaxValue;
                                else
                                    DevInfo.dev_data[conn_subpacket_index * 48 + i] = fw;
                            }

                        }
                        else
                        {
                            // Any other register count stops decoding, yet the call still reports
                            // success.
                            break;
                        }
                    }
                    dataReadFlag = true;
                }
                else
                {
                    dataReadFlag = false;
                }
            }
            catch
            {
                dataReadFlag = false;
            }
            // Only a successful read in multi-device mode reaches Multi_Dev_Info.dev_conn_handler.
            if (dataReadFlag)
                if (DataComm.mult_dev_mode)
                    Multi_Dev_Info.dev_conn_handler();
            return dataReadFlag;
        }
        //对时
        public static bool serial_sync_time(System.IO.Ports.SerialPort serialPort_Dev)
        {
            bool dataReadFlag = true;
            try
            {
                Modbus.Device.ModbusSerialMaster tmaster = Modbus.Device.ModbusSerialMaster.CreateRtu(serialPort_Dev);
                tmaster.Transport.ReadTimeout = 1000;
                tmaster.Transport.Retries = 5;
                tmaster.Transport.WriteTimeout = 1000;

                // Six registers hold year, month, day, hour, minute and second from the PC's local
                // clock, as plain binary values. For example, 14:05:09 writes hour 14, minute 5
                // and second 9.
                ushort[] tdate = new ushort[6];
                DateTime date_now = DateTime.Now;

                tdate[0] = Convert.ToUInt16(date_now.Year);
                tdate[1] = Convert.ToUInt16(date_now.Month);
                tdate[2] = Convert.ToUInt16(date_now.Day);
                tdate[3] = Convert.ToUInt16(date_now.Hour);
                tdate[4] = Convert.ToUInt16(date_now.Minute);
                tdate[5] = Convert.ToUInt16(date_now.Second);
                // Written with Modbus function 16 to station 1 at the model's time_addr, so rows
                // that leave time_addr at 0x0000 write to register 0. Any exception, including one
                // caused by a Dev_Conn_index of -1, returns false.
                tmaster.WriteMultipleRegisters(1, dev_conn_scb[Dev_Conn_index].time_addr, tdate);
            }
            catch
            {
                dataReadFlag = false;
            }
            return dataReadFlag;
        }
        //在缓冲区中插入指定的值，对应modbus RTU 3、4功能码
        public static int serial_modbus_buf_ins(byte cmd, ushort addr, ushort qty, byte[] data)
        {
            // data must hold at least 8 bytes. The return value is the number of bytes written for
            // function 3 or 4. For any other command it is 0, and for commands other than 0x5A the
            // buffer is left untouched.
            int index = 0;
            if (cmd == 3 || cmd == 4)
            {
                // Builds an 8-byte Modbus RTU read request: station 1, function, big-endian start
                // address and quantity, then GlobalVar.crc16 low byte first. For example, function
                // 3 with address 0x1000 and quantity 16 gives 01 03 10 00 00 10 followed by the
                // CRC.
                data[index++] = 1;      //站址
                data[index++] = cmd;
                data[index++] = Convert.ToByte(addr / 256);     //起始地址
                data[index++] = Convert.ToByte(addr % 256);
                data[index++] = Convert.ToByte(qty / 256);      //数量
                data[index++] = Convert.ToByte(qty % 256);
                int tCrc = GlobalVar.crc16(data, index);
                data[index++] = Convert.ToByte(tCrc % 256);
                data[index++] = Convert.ToByte(tCrc / 256);
            }
            else if (cmd == 0x5a)
            {   //查询设备型号
                // Builds the same 6-byte model query that serial_check_device sends, and stores
                // the expected challenge answer after it in bytes 6–7. It is high byte first,
                // matching how check_device_info reads reply bytes 2–3. index is not advanced
                // here, so this command returns 0.
                data[0] = Convert.ToByte(1);
                data[1] = 0x5A;
                data[2] = Convert.ToByte(DateTime.Now.Millisecond / 256);
                data[3] = Convert.ToByte(DateTime.Now.Millisecond % 256);
                int tCrc = GlobalVar.crc16(data, 4);
                data[4] = Convert.ToByte(tCrc % 256);
                data[5] = Convert.ToByte(tCrc / 256);

                tCrc = crc16_tst(new byte[] { data[2], data[3] }, 2);
                data[6] = Convert.ToByte(tCrc / 256);
                data[7] = Convert.ToByte(tCrc % 256);
            }
            return index;
        }
    }
}
