// Stand-in for NModbus4's Modbus.Device.ModbusSerialMaster (NModbus4 is not served here).
// A small Modbus RTU master: functions 03, 04 and 16 as real frames with their CRC-16, the reply
// checked (address, function, byte count, CRC), retried up to Retries times, then an exception.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace Modbus.Device
{
    public class ModbusTransport
    {
        /// <summary>
        /// These are plain fields starting at 1000 ms that this stub applies itself, WriteTimeout
        /// to the port before each write and ReadTimeout in Receive's polling loop; in NModbus4,
        /// ReadTimeout and WriteTimeout read and set the serial port's own timeouts.
        /// </summary>
        public int ReadTimeout = 1000;
        public int WriteTimeout = 1000;
        public int Retries = 3;
    }

    public class ModbusSerialMaster
    {
        readonly SerialPort port;
        public ModbusTransport Transport { get; } = new ModbusTransport();

        ModbusSerialMaster(SerialPort port) { this.port = port; }

        public static ModbusSerialMaster CreateRtu(SerialPort port) { return new ModbusSerialMaster(port); }

        /// <summary>
        /// The count is not checked in this stub; NModbus4 throws an ArgumentException for a count
        /// outside 1 to 125.
        /// </summary>
        public ushort[] ReadHoldingRegisters(byte slave, ushort start, ushort count) { return ReadRegisters(slave, 3, start, count); }

        public ushort[] ReadInputRegisters(byte slave, ushort start, ushort count) { return ReadRegisters(slave, 4, start, count); }

        /// <summary>
        /// The data is not checked in this stub; NModbus4 throws for null data or for more than 123
        /// registers.
        /// </summary>
        public void WriteMultipleRegisters(byte slave, ushort start, ushort[] data)
        {
            byte[] pdu = new byte[7 + data.Length * 2];
            pdu[0] = slave; pdu[1] = 16;
            PutWord(pdu, 2, start); PutWord(pdu, 4, (ushort)data.Length);
            pdu[6] = (byte)(data.Length * 2);
            for (int i = 0; i < data.Length; i++) PutWord(pdu, 7 + i * 2, data[i]);
            Exchange(pdu, 8);
        }

        ushort[] ReadRegisters(byte slave, byte function, ushort start, ushort count)
        {
            byte[] pdu = new byte[6];
            pdu[0] = slave; pdu[1] = function;
            PutWord(pdu, 2, start); PutWord(pdu, 4, count);
            byte[] reply = Exchange(pdu, 5 + count * 2);
            if (reply[2] != count * 2) throw new IOException("byte count " + reply[2] + ", expected " + count * 2);
            ushort[] values = new ushort[count];
            for (int i = 0; i < count; i++) values[i] = (ushort)(reply[3 + i * 2] << 8 | reply[4 + i * 2]);
            return values;
        }

        // Sends the frame with its CRC and returns the checked reply of replyLength bytes.
        byte[] Exchange(byte[] pdu, int replyLength)
        {
            byte[] frame = new byte[pdu.Length + 2];
            Array.Copy(pdu, frame, pdu.Length);
            int crc = Crc16(frame, pdu.Length);
            frame[pdu.Length] = (byte)crc; frame[pdu.Length + 1] = (byte)(crc >> 8);
            Exception last = null;
            // In this stub each attempt follows the last at once; NModbus4 waits
            // WaitToRetryMilliseconds before each retry.
            for (int attempt = 0; attempt <= Transport.Retries; attempt++)
            {
                try
                {
                    port.DiscardInBuffer();
                    port.WriteTimeout = Transport.WriteTimeout;
                    port.Write(frame, 0, frame.Length);
                    byte[] reply = Receive(replyLength, pdu[1]);
                    if (reply[0] != pdu[0]) throw new IOException("reply from slave " + reply[0]);
                    if (reply[1] == (pdu[1] | 0x80)) throw new SlaveException(reply[2]);
                    if (reply[1] != pdu[1]) throw new IOException("reply function " + reply[1]);
                    return reply;
                }
                catch (SlaveException) { throw; }
                catch (Exception e) { last = e; }
            }
            throw last;
        }

        // Reads until the expected length (5 for an exception reply) or the read timeout.
        byte[] Receive(int length, byte function)
        {
            byte[] buf = new byte[Math.Max(length, 5)];
            int got = 0;
            Stopwatch sw = Stopwatch.StartNew();
            while (got < length && sw.ElapsedMilliseconds < Transport.ReadTimeout)
            {
                if (got >= 2 && buf[1] == (function | 0x80)) length = 5;
                int n = port.BytesToRead;
                if (n > 0) got += port.Read(buf, got, Math.Min(n, length - got));
                else Thread.Sleep(5);
            }
            if (got < length) throw new TimeoutException("reply of " + got + " bytes, expected " + length);
            if (Crc16(buf, length) != 0) throw new IOException("reply CRC error");
            Array.Resize(ref buf, length);
            return buf;
        }

        static void PutWord(byte[] b, int i, ushort v) { b[i] = (byte)(v >> 8); b[i + 1] = (byte)v; }

        static int Crc16(byte[] data, int len)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= data[i];
                for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
    }

    // An exception reply from the slave (function | 0x80, exception code).
    public class SlaveException : Exception
    {
        public SlaveException(byte code) : base("slave exception " + code) { }
    }
}
