/*
 * Checks recording without a serial link. Poll fills DevInfo as an identified device's poll would
 * and marks the link as up. Record then starts Data_Acquisition, waits for rows in
 * DevInfo.dt_file_all, stops, and returns the written CSV split into cells. AssertReadsBack
 * reopens that file with DevInfo.file_open and compares the header fields and every row with what
 * the recording held. The tests cover a refused start, fixed-unit and universal files, the alarm
 * file FileRecordName_ex, a failed write, and files that are rejected.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace TempPatrol.Tests
{
    public class RecordingTests
    {
        // The identified device and its readings, as a poll leaves them.
        static void Poll(int chn, bool universal, int unit, int dot, params float[] values)
        {
            Helpers.Start();
            DevInfo.dev_patrol_chn = chn;
            DevInfo.dev_universal_flag = universal;
            DevInfo.dev_patrol_UINT = unit;
            DevInfo.dev_patrol_Dot = dot;
            for (int i = 0; i < chn; i++)
            {
                // Per-channel units are used only by universal files: channel 1 gets 0x11 and the
                // rest get 3, which the universal test expects as "%RH" and "V".
                DevInfo.dev_universal_UINT[i] = i == 0 ? 0x11 : 3;
                DevInfo.dev_universal_dot[i] = dot;
                DevInfo.dev_data[i] = values[i];
            }
            for (int i = 0; i < 5; i++) DataUdp.upd_data_push();
            DataComm.dev_conn_status = true;
        }

        /// <summary>
        /// interval is an index into the same list as the main window's interval box.
        /// </summary>
        static string[][] Record(int interval, int rows)
        {
            Data_Acquisition.collect_interval = interval;
            Assert.True(Data_Acquisition.data_acquistion_start());
            Assert.True(Helpers.WaitFor(() => DevInfo.dt_file_all.Rows.Count >= rows, 10000));
            Assert.True(Data_Acquisition.data_acquistion_stop());
            System.Threading.Thread.Sleep(100);
            // The link flag is cleared so later tests do not start from a connected state.
            DataComm.dev_conn_status = false;
            return File.ReadAllLines(Data_Acquisition.FileRecordName).Select(l => l.Split(',')).ToArray();
        }

        // Opening the file gives back what the recording held.
        static void AssertReadsBack(string file)
        {
            // The recording's header fields and table are captured before file_open loads the same
            // static fields. The arrays are cloned so the comparison uses the values from before
            // the reload.
            int chn = DevInfo.file_patrol_chn, unit = DevInfo.file_patorl_UINT, dot = DevInfo.file_patorl_Dot;
            bool universal = DevInfo.file_universal_flag;
            int[] units = (int[])DevInfo.file_universal_UINT.Clone(), dots = (int[])DevInfo.file_universal_dot.Clone();
            DataTable recorded = DevInfo.dt_file_all;
            string name = GlobalVar.chart_para.curve_str[0];
            // Blanking the first channel name makes the later equality prove that file_open
            // restored it from the file.
            GlobalVar.chart_para.curve_str[0] = "";
            Assert.True(DevInfo.file_open(file));
            Assert.Equal(chn, DevInfo.file_patrol_chn);
            Assert.Equal(universal, DevInfo.file_universal_flag);
            Assert.Equal(name, GlobalVar.chart_para.curve_str[0]);
            if (universal)
            {
                Assert.Equal(units.Take(chn), DevInfo.file_universal_UINT.Take(chn));
                Assert.Equal(dots.Take(chn), DevInfo.file_universal_dot.Take(chn));
            }
            else
            {
                Assert.Equal(unit, DevInfo.file_patorl_UINT);
                Assert.Equal(dot, DevInfo.file_patorl_Dot);
            }
            Assert.Equal(recorded.Rows.Count, DevInfo.dt_file_all.Rows.Count);
            for (int r = 0; r < DevInfo.dt_file_all.Rows.Count; r++)
                Assert.Equal(recorded.Rows[r].ItemArray, DevInfo.dt_file_all.Rows[r].ItemArray);
        }

        [Fact]
        public void Start_without_a_link_fails()
        {
            Helpers.Start();
            DataComm.dev_conn_status = false;
            // A refused start must also leave the recording flag false.
            Assert.False(Data_Acquisition.data_acquistion_start());
            Assert.False(Data_Acquisition.data_collect_start);
        }

        [Fact]
        public void Fixed_unit_rows_at_one_second_write_values_marks_and_alarms()
        {
            // A fixed-unit device with four channels, unit 1 and two decimals. The value 3500 is
            // written as OL, and on reading back, column CH02 holds "32765".
            Poll(4, false, 1, 2, 12.3f, 3500f, -5f, 5f);
            GlobalVar.chart_para.curve_str[0] = "炉温";
            for (int i = 0; i < 4; i++)
            {
                // Alarms use limits 0 to 10 on every channel but CH02. Hence 12.3 gives H, 5 gives
                // P, -5 gives L, and the disabled CH02 gives "--".
                GlobalVar.alarm_para.enable[i] = i != 1;
                GlobalVar.alarm_para.upper[i] = 10;
                GlobalVar.alarm_para.lower[i] = 0;
            }
            // Interval index 2 gives rows about one second apart, which the test checks as 900 to
            // 1200 ms.
            string[][] lines = Record(2, 2);
            Assert.Contains(lines, l => l.SequenceEqual(new[] { "", "Comment", "炉温", "", "", "" }));
            Assert.Contains(lines, l => l.SequenceEqual(new[] { "", "Uint", "℉", "℉", "℉", "℉" }));
            Assert.Contains(lines, l => l.SequenceEqual(new[] { "", "Decimal point", "2", "2", "2", "2" }));
            int head = Array.FindIndex(lines, l => l[0] == "NO.");
            Assert.Equal(new[] { "NO.", "Time", "CH01", "CH02", "CH03", "CH04" }, lines[head]);
            string[][] rows = lines.Skip(head + 1).ToArray();
            // The time column is skipped. Values carry the file's two decimals, for example 12.3
            // becomes "12.30".
            Assert.Equal(new[] { "1", "12.30", "OL", "-5.00", "5.00" }, rows[0].Take(1).Concat(rows[0].Skip(2)));
            // Time cells end with a tab, which is trimmed before parsing.
            double step = (DateTime.Parse(rows[1][1].TrimEnd('\t')) - DateTime.Parse(rows[0][1].TrimEnd('\t'))).TotalMilliseconds;
            Assert.InRange(step, 900, 1200);
            string[] alarm = File.ReadAllLines(Data_Acquisition.FileRecordName_ex).Last().Split(',');
            Assert.Equal(new[] { "12.30", "H", "OL", "--", "-5.00", "L", "5.00", "P" }, alarm.Skip(2));
            AssertReadsBack(Data_Acquisition.FileRecordName);
            Assert.Equal("32765", DevInfo.dt_file_all.Rows[0][3]);
        }

        [Fact]
        public void Universal_bursts_keep_decimals_and_mark_missing()
        {
            // Two universal channels with three decimals: 1.2345 is written as "1.235", and 3500
            // is written as "--" rather than OL.
            Poll(2, true, 0, 3, 1.2345f, 3500f);
            Array.Clear(GlobalVar.alarm_para.enable, 0, 256);
            string[][] lines = Record(0, 10);
            Assert.Contains(lines, l => l.SequenceEqual(new[] { "", "Uint", "%RH", "V" }));
            // Universal files spell this header "decimal point" in lower case, while fixed-unit
            // files spell it "Decimal point".
            Assert.Contains(lines, l => l.SequenceEqual(new[] { "", "decimal point", "3", "3" }));
            string[][] rows = lines.Skip(Array.FindIndex(lines, l => l[0] == "NO.") + 1).ToArray();
            Assert.Equal(new[] { "1.235", "--" }, rows[0].Skip(2));
            // five rows a burst, 100 ms apart
            DateTime t0 = DateTime.Parse(rows[0][1].TrimEnd('\t')), t4 = DateTime.Parse(rows[4][1].TrimEnd('\t'));
            // Interval index 0 writes bursts of five rows 100 ms apart, so row 4 lies 400 ms after
            // row 0.
            Assert.Equal(400, (t4 - t0).TotalMilliseconds);
            // With every alarm disabled, each channel's status in the alarm file is "--".
            Assert.Equal(new[] { "1.235", "--", "--", "--" }, File.ReadAllLines(Data_Acquisition.FileRecordName_ex).Last().Split(',').Skip(2));
            AssertReadsBack(Data_Acquisition.FileRecordName);
        }

        [Fact]
        public void A_failed_file_write_stops_the_recording()
        {
            Poll(1, false, 0, 1, 20f);
            Data_Acquisition.collect_interval = 2;
            Assert.True(Data_Acquisition.data_acquistion_start());
            string file = Data_Acquisition.FileRecordName;
            File.Delete(file);
            // Replacing the recording file with a directory of the same name makes the next write
            // fail, and the recording must stop by itself within five seconds.
            Directory.CreateDirectory(file);
            try
            {
                Assert.True(Helpers.WaitFor(() => !Data_Acquisition.data_collect_start, 5000));
            }
            finally
            {
                // The recording is stopped, the link flag cleared and the directory removed even
                // when the wait fails, so later tests start clean.
                Data_Acquisition.data_acquistion_stop();
                DataComm.dev_conn_status = false;
                Directory.Delete(file);
            }
        }

        [Fact]
        public void Files_that_are_not_recordings_change_nothing()
        {
            Helpers.Start();
            DataTable before = DevInfo.dt_file_all;
            string path = Path.GetTempFileName();
            // The first text has the row layout but none of the header lines before it; the second
            // is not CSV data at all. Both must be rejected, and the same table instance must stay
            // loaded.
            File.WriteAllText(path, "NO.,Time,CH01\n1,2026-01-01 00:00:00.000\t,1.0\n");
            Assert.False(DevInfo.file_open(path));
            File.WriteAllText(path, "hello\nworld\n");
            Assert.False(DevInfo.file_open(path));
            Assert.Same(before, DevInfo.dt_file_all);
        }
    }
}
