using System;
using System.IO.Ports;
using System.Linq;
using Xunit;

namespace TempPatrol.Tests
{
    public class SerialApiTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so serial_api_init runs afresh before each
        /// one.
        /// </summary>
        public SerialApiTests() { serial_api.serial_api_init(); }

        // An identification reply as the instrument frames it, with the check value of ms.
        static byte[] Reply(ushort check, int chn, int unit, string name)
        {
            // The reply is 14 header bytes, then the name, then 2 CRC bytes; for "MT500P" that is
            // 22 bytes. Byte 1 is 0x5A, bytes 2–3 hold the check value high byte first, byte 5 the
            // channel count, byte 9 the unit and byte 13 the name length.
            byte[] b = new byte[16 + name.Length];
            b[0] = 1; b[1] = 0x5A; b[2] = (byte)(check >> 8); b[3] = (byte)check;
            b[5] = (byte)chn; b[7] = 1; b[9] = (byte)unit; b[13] = (byte)name.Length;
            for (int i = 0; i < name.Length; i++) b[14 + i] = (byte)name[i];
            // The CRC covers everything but its own two bytes and is stored low byte first, the
            // reverse of the check value.
            int crc = GlobalVar.crc16(b, b.Length - 2);
            b[b.Length - 2] = (byte)crc; b[b.Length - 1] = (byte)(crc >> 8);
            return b;
        }

        [Fact]
        public void Identification_of_a_named_model_fills_DevInfo()
        {
            // The check value is whatever crc16_tst yields for these two bytes, and the reply
            // carries it back to check_device_info.
            ushort check = (ushort)serial_api.crc16_tst(new byte[] { 1, 44 }, 2);
            byte[] b = Reply(check, 8, 1, "MT500P");
            Assert.True(serial_api.check_device_info(b, b.Length, check));
            Assert.Equal("MT500P", DevInfo.dev_mode_serial);
            Assert.Equal(8, DevInfo.dev_patrol_chn);
            Assert.Equal(1, DevInfo.dev_patrol_UINT);
            // The unknown-model test below expects -1 here instead.
            Assert.Equal(16, serial_api.Dev_Conn_index);
            Assert.False(DevInfo.dev_universal_flag);
        }

        [Fact]
        public void WP18_gets_its_fixed_units_and_decimals()
        {
            byte[] b = Reply(0x1234, 16, 0, "WP18");
            Assert.True(serial_api.check_device_info(b, b.Length, 0x1234));
            Assert.True(DevInfo.dev_universal_flag);
            Assert.Equal(0x11, DevInfo.dev_universal_UINT[1]);
            Assert.Equal("V", DevInfo.unit_str[DevInfo.dev_universal_UINT[0x0A]]);
            Assert.Equal("KWH", DevInfo.unit_str[DevInfo.dev_universal_UINT[0x0F]]);
            Assert.Equal(4, DevInfo.dev_universal_dot[0x0F]);
            Assert.Equal(3, DevInfo.dev_universal_dot[0x0B]);
        }

        [Fact]
        public void Unknown_model_bad_crc_or_wrong_challenge_fail()
        {
            // Three failures follow: an unrecognised name, a valid reply checked against a
            // different challenge, and that reply with one bit of the channel byte flipped. The
            // last one is checked against its own challenge 0x1234, so only its CRC is broken.
            byte[] unknown = Reply(0x1234, 8, 0, "XY999");
            Assert.False(serial_api.check_device_info(unknown, unknown.Length, 0x1234));
            Assert.Equal(-1, serial_api.Dev_Conn_index);
            byte[] good = Reply(0x1234, 8, 0, "WT210");
            Assert.False(serial_api.check_device_info(good, good.Length, 0x4321));
            good[5] ^= 1;
            Assert.False(serial_api.check_device_info(good, good.Length, 0x1234));
        }

        [Fact]
        public void Modbus_read_frame_and_register_float()
        {
            byte[] frame = new byte[8];
            // A read-holding-registers request has address 1 and function 3, then start 0x1000 and
            // count 10, both high byte first, then the CRC. Running crc16 over a frame that
            // includes its appended CRC gives 0, which confirms the last two bytes.
            Assert.Equal(8, serial_api.serial_modbus_buf_ins(3, 0x1000, 10, frame));
            Assert.Equal(new byte[] { 1, 3, 0x10, 0x00, 0x00, 0x0A }, frame.Take(6).ToArray());
            Assert.Equal(0, GlobalVar.crc16(frame, 8));
            // A register pair joins high word first into an IEEE 754 single. 0x3F800000 is 1.0,
            // and 0xC0200000 has sign 1, exponent 128 and fraction 0.25, giving -(1.25 × 2) =
            // -2.5.
            Assert.Equal(1.0f, serial_api.TwoUInt16ToFloat(0x3F80, 0x0000));
            Assert.Equal(-2.5f, serial_api.TwoUInt16ToFloat(0xC020, 0x0000));
        }

        // Identifies the stand-in on port, as DataComm's poll does first.
        static void Identify(SerialPort port, string model, int chn)
        {
            Assert.True(serial_api.serial_check_device(port));
            Assert.Equal(model, DevInfo.dev_mode_serial);
            Assert.Equal(chn, DevInfo.dev_patrol_chn);
            Assert.Equal(0, DevInfo.dev_patrol_UINT);
        }

        // Each channel holds the stand-in's reading of a moment during the read.
        static void AssertReadings(int chn, DateTime before, DateTime after, double tolerance)
        {
            for (int ch = 0; ch < chn; ch++)
                Assert.True(Math.Abs(DevInfo.dev_data[ch] - device.Instrument.reading(ch, before)) < tolerance
                    || Math.Abs(DevInfo.dev_data[ch] - device.Instrument.reading(ch, after)) < tolerance, "CH" + (ch + 1) + ": " + DevInfo.dev_data[ch]);
        }

        [Fact]
        public void Sixteen_bit_model_reads_signed_tenths()
        {
            using (Instrument dev = new Instrument("MT500P", 8))
            using (SerialPort port = dev.Open())
            {
                Identify(port, "MT500P", 8);
                DateTime before = DateTime.Now;
                Assert.True(serial_api.serial_read_data(port));
                AssertReadings(8, before, DateTime.Now, 0.05);
                // -3276.8 is raw 0x8000 (-32768) divided by ten, which only comes out if the
                // register is taken as signed; read unsigned it would be 3276.8.
                Assert.Equal(-3276.8f, DevInfo.dev_data[5]);
            }
        }

        [Fact]
        public void Universal_float_model_reads_units_decimals_and_alarms()
        {
            using (Instrument dev = new Instrument("WT210", 6))
            using (SerialPort port = dev.Open())
            {
                Identify(port, "WT210", 6);
                // Cleared first, so enables left over from earlier tests cannot satisfy the
                // comparisons below.
                Array.Clear(GlobalVar.alarm_para.enable, 0, 256);
                for (int pass = 0; pass < 2; pass++)
                {
                    DateTime before = DateTime.Now;
                    Assert.True(serial_api.serial_read_data(port));
                    AssertReadings(6, before, DateTime.Now, 0.001);
                }
                for (int ch = 0; ch < 6; ch++)
                {
                    Assert.Equal(device.Instrument.unit_code(ch), DevInfo.dev_universal_UINT[ch]);
                    Assert.Equal(device.Instrument.decimals(ch), DevInfo.dev_universal_dot[ch]);
                    Assert.Equal(device.Instrument.alarm_enable(ch), GlobalVar.alarm_para.enable[ch]);
                }
                Assert.Equal(device.Instrument.alarm_upper, GlobalVar.alarm_para.upper[0]);
                Assert.Equal(device.Instrument.alarm_lower, GlobalVar.alarm_para.lower[4]);
            }
        }

        [Fact]
        public void Model_over_96_registers_is_read_frame_by_frame()
        {
            using (Instrument dev = new Instrument("WM-Y01", 60))
            using (SerialPort port = dev.Open())
            {
                Identify(port, "WM-Y01", 60);
                // This is cleared so the check after the first call can show that call published
                // nothing. This model needs more than 96 registers, and its values appear only
                // after the second call.
                Array.Clear(DevInfo.dev_data, 0, 256);
                DateTime before = DateTime.Now;
                Assert.True(serial_api.serial_read_data(port));
                Assert.Equal(0f, DevInfo.dev_data[0]);
                Assert.True(serial_api.serial_read_data(port));
                AssertReadings(60, before, DateTime.Now, 0.005);
            }
        }

        [Fact]
        public void Clock_is_written_to_the_time_registers()
        {
            using (Instrument dev = new Instrument("WT100", 4))
            using (SerialPort port = dev.Open())
            {
                Identify(port, "WT100", 4);
                DateTime before = DateTime.Now;
                Assert.True(serial_api.serial_sync_time(port));
                // The clock is read back directly through NModbus from register 0x0004 as year,
                // month, day, hour, minute and second.
                ushort[] t = Modbus.Device.ModbusSerialMaster.CreateRtu(port).ReadHoldingRegisters(1, 0x0004, 6);
                DateTime written = new DateTime(t[0], t[1], t[2], t[3], t[4], t[5]);
                // The written time carries whole seconds only, so it may fall up to a second
                // before the start mark.
                Assert.InRange(written, before.AddSeconds(-1), DateTime.Now);
            }
        }

        [Fact]
        public void Read_from_a_silent_port_fails_without_throwing()
        {
            using (Instrument dev = new Instrument("WT100", 4))
            using (SerialPort port = dev.Open())
            {
                Identify(port, "WT100", 4);
                // Killing socat leaves the port open but unanswered, and both calls must then
                // return false rather than throw. The using block's second Dispose swallows its
                // own kill error.
                dev.Dispose();
                Assert.False(serial_api.serial_read_data(port));
                Assert.False(serial_api.serial_check_device(port));
            }
        }
    }
}
