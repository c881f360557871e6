/*
 * Opens a serial port and runs a background thread that polls the device every 100 ms. While it is
 * not connected, each cycle probes with serial_check_device, and on success it marks the link up
 * and calls serial_sync_time. Once connected, each good read pushes the values into the DataUdp
 * history, and a failed read drops the link so that the next cycle probes again.
 */
using System.IO.Ports;
using System.Threading;

namespace TempPatrol
{
    //串口通讯：打开后每100ms轮询一次设备
    class DataComm
    {
        public static SerialPort serialPort_dev = new SerialPort("COM1", 9600, Parity.None, 8, StopBits.One);
        public static Mutex Comm_mux = new Mutex();
        public static bool dev_conn_status = false;
        public static bool mult_dev_mode = false;
        static Thread poll_thread;

        public static bool serial_open(string port)
        {
            // PortName can't be changed on an open SerialPort, and an old polling thread must stop
            // before a new one starts, so any previous connection is closed first.
            serial_close();
            try
            {
                serialPort_dev.PortName = port;
                serialPort_dev.Open();
            }
            catch
            {
                // When Open fails no thread is started, and dev_conn_status stays false from
                // serial_close.
                return false;
            }
            poll_thread = new Thread(serial_poll_func);
            poll_thread.Name = "Thread_Comm";
            poll_thread.IsBackground = true;
            poll_thread.Start();
            return true;
        }
        public static void serial_close()
        {
            Thread t = poll_thread;
            // Clearing poll_thread makes the loop condition false for the running thread, and Join
            // then waits for its current cycle to end so the port is not closed mid-transfer.
            poll_thread = null;
            if (t != null) t.Join();
            dev_conn_status = false;
            if (serialPort_dev.IsOpen) serialPort_dev.Close();
        }
        static void serial_poll_func()
        {
            while (poll_thread == Thread.CurrentThread && GlobalVar.sys_run_flag)
            {
                // Comm_mux is held for a whole cycle so that other holders of the mutex never use
                // the port during a probe or read.
                Comm_mux.WaitOne();
                try
                {
                    if (!dev_conn_status)
                    {
                        if (serial_api.serial_check_device(serialPort_dev))
                        {
                            dev_conn_status = true;
                            serial_api.serial_sync_time(serialPort_dev);
                        }
                    }
                    else if (serial_api.serial_read_data(serialPort_dev))
                        DataUdp.upd_data_push();
                    else
                        dev_conn_status = false;
                }
                finally
                {
                    Comm_mux.ReleaseMutex();
                }
                // Sleeping after the mutex is released leaves a gap in which others can take
                // Comm_mux.
                Thread.Sleep(100);
            }
        }
    }
}
