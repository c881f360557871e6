using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TempPatrol.Tests
{
    static class Helpers
    {
        static bool started;
        // The program's own start (device table, directories, recording thread), once per run.
        public static void Start()
        {
            if (started) return;
            started = true;
            Program.program_init();
        }

        // A private member of one of the program's forms, as its own code uses it.
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        // Waits until cond holds, pumping the UI thread's messages meanwhile.
        public static bool WaitFor(Func<bool> cond, int ms = 5000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }

    // The instrument stand-in behind a socat pty pair, as stubs/run.sh starts it.
    sealed class Instrument : IDisposable
    {
        static int count;
        readonly Process socat;
        public readonly string Port = "/tmp/ttyTP-test" + Process.GetCurrentProcess().Id + "-" + (++count);

        public Instrument(string model, int channels)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.exe");
            socat = Process.Start(new ProcessStartInfo("socat", $"PTY,link={Port},raw,echo=0 \"EXEC:mono {exe} {model} {channels}\"") { UseShellExecute = false });
            Helpers.WaitFor(() => File.Exists(Port));
            Thread.Sleep(1500);     // mono starts the stand-in
        }

        // A port opened on the stand-in, as DataComm's.
        public SerialPort Open()
        {
            SerialPort port = new SerialPort(Port, 9600, Parity.None, 8, StopBits.One);
            port.Open();
            return port;
        }

        public void Dispose()
        {
            try { socat.Kill(); socat.WaitForExit(2000); } catch { }
        }
    }
}
