// Stand-in for the instrument (there is none here): plays one model on its standard input and
// output, which socat joins to a pseudo-terminal (see stubs/run.sh). It answers what src/ sends:
// identification (0x5A), Modbus 03/04/16 for the model's registers, and the recordings (0xA1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TempPatrol;

namespace device
{
    public class Recording
    {
        public int chn, interval, num;
        public byte type, unit;
        public DateTime start;
    }

    public class Instrument
    {
        readonly serial_api.Dev_Conn_Scb model;
        readonly int chn;
        readonly Dictionary<int, ushort> registers = new Dictionary<int, ushort>();
        readonly List<Recording> recordings = new List<Recording>
        {
            new Recording { chn = 4, type = 0 << 3, unit = 0, start = new DateTime(2026, 11, 1, 8, 0, 0), interval = 5, num = 20 },
            new Recording { chn = 2, type = 1 << 3, unit = 1, start = new DateTime(2026, 11, 2, 9, 30, 0), interval = 60, num = 10 },
            new Recording { chn = 3, type = 0 << 3, unit = 2, start = new DateTime(2026, 11, 3, 10, 0, 0), interval = 1, num = 5 },
        };

        public Instrument(string name, int chn)
        {
            serial_api.serial_api_init();
            model = serial_api.dev_conn_scb.First(m => m.dev_ser == name);
            this.chn = chn;
        }

        // The reading of a channel: it moves every second; channel 6 is an open input at the
        // lowest 16-bit code.
        public static double reading(int ch, DateTime t)
        {
            if (ch == 5) return -3276.8;
            return (ch % 2 == 0 ? 1 : -1) * (10 + ch) + (t.Second % 10) / 10.0;
        }
        // Units and decimals of the universal models, and their alarms (on where ch % 4 != 3).
        public static int unit_code(int ch) { return new[] { 0, 0x11, 3 }[ch % 3]; }
        public static int decimals(int ch) { return new[] { 1, 1, 2 }[ch % 3]; }
        public static bool alarm_enable(int ch) { return ch % 4 != 3; }
        public const float alarm_upper = 11.5f, alarm_lower = -10.5f;
        // Stored sample i of recording rec; every seventh sample of channel 1 is over range.
        public static float sample(int rec, int i, int ch)
        {
            return ch == 0 && i % 7 == 3 ? 32767f : 20 + rec + ch + i * 0.5f;
        }

        ushort register(int function, int addr)
        {
            int off = addr - model.data_addr;
            if (function == model.read_code && off >= 0 && off < chn * model.data_len)
            {
                double v = reading(off / model.data_len, DateTime.Now);
                if (model.data_len == 1) return (ushort)(short)Math.Round(v * 10);
                uint word32 = model.data_type == 1 ? BitConverter.ToUInt32(BitConverter.GetBytes((float)v), 0) : (uint)(int)Math.Round(v * 100);
                return (ushort)(off % 2 == 0 ? word32 >> 16 : word32 & 0xFFFF);
            }
            if (model.universal_flag && function == 4 && addr >= 0x20 && addr < 0x20 + chn)
                return (ushort)(unit_code(addr - 0x20) | decimals(addr - 0x20) << 8);
            if (model.universal_flag && function == 4 && addr >= 0x200 && addr < 0x200 + chn * 5)
            {
                int ch = (addr - 0x200) / 5, k = (addr - 0x200) % 5;
                if (k == 0) return (ushort)(alarm_enable(ch) ? 1 : 0);
                uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(k < 3 ? alarm_upper : alarm_lower), 0);
                return (ushort)(k % 2 == 1 ? bits >> 16 : bits & 0xFFFF);
            }
            return registers.TryGetValue(addr, out ushort r) ? r : (ushort)0;
        }

        // Length of the request at the start of buf: 0 while incomplete, -1 when it is no request.
        public int frame_length(List<byte> buf)
        {
            if (buf[0] != 1) return -1;
            if (buf.Count < 2) return 0;
            int len;
            switch (buf[1])
            {
                case 0x5A: len = 6; break;
                case 3: case 4: len = 8; break;
                case 16: if (buf.Count < 7) return 0; len = 9 + buf[6]; break;
                case 0xA1:
                    if (buf.Count < 8) return 0;
                    len = GlobalVar.crc16(buf.Take(8).ToArray(), 8) == 0 ? 8 : 12; break;
                default: return -1;
            }
            if (buf.Count < len) return 0;
            return GlobalVar.crc16(buf.Take(len).ToArray(), len) == 0 ? len : -1;
        }

        static byte[] framed(List<byte> reply)
        {
            int crc = GlobalVar.crc16(reply.ToArray(), reply.Count);
            reply.Add((byte)crc);
            reply.Add((byte)(crc >> 8));
            return reply.ToArray();
        }
        static void word(List<byte> b, int v) { b.Add((byte)(v >> 8)); b.Add((byte)v); }

        public byte[] answer(byte[] req)
        {
            List<byte> r = new List<byte> { 1, req[1] };
            int addr = req[2] << 8 | req[3], qty = req[4] << 8 | req[5];
            switch (req[1])
            {
                case 0x5A:
                    word(r, serial_api.crc16_tst(new[] { req[2], req[3] }, 2));
                    word(r, chn); word(r, 1); word(r, 0);
                    r.AddRange(new byte[] { 0, 0, 0, (byte)model.dev_ser.Length });
                    r.AddRange(model.dev_ser.Select(c => (byte)c));
                    return framed(r);
                case 3: case 4:
                    r.Add((byte)(qty * 2));
                    for (int i = 0; i < qty; i++) word(r, register(req[1], addr + i));
                    return framed(r);
                case 16:
                    for (int i = 0; i < qty; i++) registers[addr + i] = (ushort)(req[7 + i * 2] << 8 | req[8 + i * 2]);
                    r.AddRange(req.Skip(2).Take(4));
                    return framed(r);
            }
            int n = req[3];
            if (req.Length == 8 && n == 0) recordings.Clear();
            if (n == 0)
            {
                r.Add(0); word(r, recordings.Count);
                return framed(r);
            }
            if (n > recordings.Count) return null;
            Recording rec = recordings[n - 1];
            if (req.Length == 8)
            {
                List<byte> data = new List<byte>();
                for (int i = 0; i < rec.num; i++)
                    for (int ch = 0; ch < rec.chn; ch++) data.AddRange(BitConverter.GetBytes(sample(n - 1, i, ch)));
                return data.ToArray();
            }
            r.Add(0); r.Add((byte)rec.chn);
            for (int ch = 0; ch < rec.chn; ch++) r.Add(rec.type);
            for (int ch = 0; ch < rec.chn; ch++) r.Add(rec.unit);
            word(r, rec.start.Year);
            r.AddRange(new[] { rec.start.Month, rec.start.Day, rec.start.Hour, rec.start.Minute, rec.start.Second }.Select(v => (byte)v));
            word(r, rec.interval);
            word(r, rec.num >> 16); word(r, rec.num);
            return framed(r);
        }

        // device MODEL CHANNELS: answers requests on standard input, replies on standard output.
        static void Main(string[] args)
        {
            Instrument dev = new Instrument(args[0], int.Parse(args[1]));
            Stream input = Console.OpenStandardInput(), output = Console.OpenStandardOutput();
            List<byte> buf = new List<byte>();
            byte[] chunk = new byte[1024];
            int n;
            while ((n = input.Read(chunk, 0, chunk.Length)) > 0)
            {
                buf.AddRange(chunk.Take(n));
                while (buf.Count > 0)
                {
                    int len = dev.frame_length(buf);
                    if (len == 0) break;
                    if (len < 0) { buf.RemoveAt(0); continue; }
                    byte[] reply = dev.answer(buf.Take(len).ToArray());
                    buf.RemoveRange(0, len);
                    if (reply == null) continue;
                    output.Write(reply, 0, reply.Length);
                    output.Flush();
                }
            }
        }
    }
}
