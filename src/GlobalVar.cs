/*
 * Process-wide state: language and run flags, directories, window handles, and the per-channel
 * chart and alarm settings. Helpers cover curve colours, cross-thread window messages, the Modbus
 * CRC, byte-order swaps and alarm status. alarm_status_update reads the live values and connection
 * flag from DevInfo and DataComm and writes one status per channel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TempPatrol
{
    //全局变量
    class GlobalVar
    {
        //曲线参数，每通道一项
        public class chart_para_t
        {
            public bool[] curve_en = new bool[256];
            public string[] curve_str = new string[256];
            public Color[] curve_color = new Color[256];
            public double[] Ymax = new double[256];
            public double[] Ymin = new double[256];
            //图背景，数据背景，X网格，Y网格，X轴，Y轴
            public Color[] plot_color = { Color.White, Color.White, Color.LightGray, Color.LightGray, Color.Black, Color.Black };
            /// <summary>
            /// Defaults are every channel enabled, unnamed, drawn on a 0 to 100 Y range, with its
            /// own colour.
            /// </summary>
            public chart_para_t()
            {
                for (int i = 0; i < 256; i++)
                {
                    curve_en[i] = true;
                    curve_str[i] = "";
                    // 色相按黄金角错开，相邻通道颜色明显不同
                    curve_color[i] = hsv_color((i * 137.508) % 360, i % 2 == 0 ? 0.9 : 0.6);
                    Ymax[i] = 100;
                    Ymin[i] = 0;
                }
            }
        }
        //报警参数，每通道一项
        public class alarm_para_t
        {
            public bool[] enable = new bool[256];
            public float[] upper = new float[256];
            public float[] lower = new float[256];
            public string[] status = new string[256];
            public alarm_para_t()
            {
                for (int i = 0; i < 256; i++) status[i] = "";
            }
        }
        public static bool language = true;     //true 中文
        /// <summary>
        /// The serial polling loop runs only while this is true, and Program clears it after the
        /// main window closes.
        /// </summary>
        public static bool sys_run_flag = false;
        public static string CurrentDirectory = "";
        public static string WorkDirectory = "";
        public static string RecFilePre = "";
        public static int main_ptr = 0;
        public static int Chart_handler = 0;
        public static int listData_handler = 0;
        public static int file_handler = 0;
        public static chart_para_t chart_para = new chart_para_t();
        public static alarm_para_t alarm_para = new alarm_para_t();

        /// <summary>
        /// Converts hue h in degrees at full saturation and brightness v to a colour; channel 1,
        /// for example, gets h ≈ 137.5 and v = 0.6, so x ≈ 0.175 and the 120 to 180 branch gives
        /// RGB(0, 153, 44).
        /// </summary>
        static Color hsv_color(double h, double v)
        {
            double c = v, x = c * (1 - Math.Abs(h / 60 % 2 - 1));
            double[] rgb = h < 60 ? new[] { c, x, 0 } : h < 120 ? new[] { x, c, 0 } : h < 180 ? new[] { 0, c, x }
                : h < 240 ? new[] { 0, x, c } : h < 300 ? new[] { x, 0, c } : new[] { c, 0, x };
            return Color.FromArgb((int)(rgb[0] * 255), (int)(rgb[1] * 255), (int)(rgb[2] * 255));
        }
        //向窗口发送消息，等同SendMessage：在窗口的UI线程执行其WndProc并等待
        public static void g_sendMessage(int handle, int msg, string text)
        {
            // A zero handle, a handle with no control, or a disposed control drops the message.
            if (handle == 0) return;
            Control c = Control.FromHandle((IntPtr)handle);
            if (c == null || c.IsDisposed) return;
            // Invoke blocks the caller until the UI thread has run the window's handler, with both
            // message parameters zero.
            c.Invoke((MethodInvoker)delegate
            {
                Message m = Message.Create(c.Handle, msg, IntPtr.Zero, IntPtr.Zero);
                c.WindowTarget.OnMessage(ref m);
            });
        }
        //modbus CRC16，低字节在前，整帧(含CRC)计算结果为0
        public static int crc16(byte[] data, int len)
        {
            // Starts at 0xFFFF and shifts right with the reflected polynomial 0xA001 over the
            // first len bytes only.
            int crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
        //大小端转换
        public static void Int16EndChange(byte[] buf, int idx)
        {
            // Reverses the bytes in place, so 12 34 becomes 34 12.
            Array.Reverse(buf, idx, 2);
        }
        public static void Int32EndChange(byte[] buf, int idx)
        {
            Array.Reverse(buf, idx, 4);
        }
        //刷新报警状态 L 低于下限, H 高于上限, P 正常, "" 未开启或未连接
        public static void alarm_status_update()
        {
            for (int i = 0; i < 256; i++)
            {
                string s = "";
                // Channels past the device's channel count also get empty status.
                if (DataComm.dev_conn_status && i < DevInfo.dev_patrol_chn && alarm_para.enable[i])
                {
                    float tem = DevInfo.dev_data[i];
                    // Limits are exclusive: with lower 20 and upper 30, a reading of 30 is P and
                    // 30.1 is H.
                    if (tem < alarm_para.lower[i]) s = "L";
                    else if (tem > alarm_para.upper[i]) s = "H";
                    else s = "P";
                }
                alarm_para.status[i] = s;
            }
        }
    }
}
