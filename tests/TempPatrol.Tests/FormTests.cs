/*
 * Drives the forms end to end. FromDev lists and downloads an instrument's recordings. FormMain
 * connects, records, and reacts to a lost link. Wid_Chart maps curves, measures a span, appends
 * live rows, opens a one-row file and enters edit modes. Private handlers and fields are reached
 * through Helpers.Call and Helpers.Field. All state sits in the static DevInfo, GlobalVar,
 * DataComm and Data_Acquisition, so each test begins with Helpers.Start and then sets only the
 * fields it relies on.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TempPatrol.Tests
{
    public class FormTests
    {
        [Fact]
        public void FromDev_lists_and_downloads_the_instrument_recordings()
        {
            Helpers.Start();
            // A fresh folder for each run keeps the downloaded CSV names, which come from
            // recording start times, from meeting files left by earlier runs.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fromdev" + Guid.NewGuid().ToString("N"))).FullName;
            using (Instrument dev = new Instrument("WT100", 4))
            using (winform.FromDev frm = new winform.FromDev())
            {
                // The port must open before any list or download request can be sent.
                Assert.True(DataComm.serial_open(dev.Port));
                try
                {
                    frm.Show();
                    Helpers.Call(frm, "btn_list_read_Click", null, EventArgs.Empty);
                    ListView list = Helpers.Field<ListView>(frm, "listView1");
                    // The expected row is recording 2 of the three the simulated instrument holds.
                    // Its columns are number, start time, type text, unit text, channel count (2),
                    // interval (60), sample count (10) and download progress (0%).
                    Assert.Equal(3, list.Items.Count);
                    Assert.Equal(new[] { "2", "2026-11-02  09:30:00", "J", "℉", "2", "60", "10", "0%" },
                        list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                    // the download of the checked recording, as btn_info_read_Click starts it
                    Array records = Helpers.Field<Array>(frm, "record_list");
                    object first = records.GetValue(0);
                    first.GetType().GetField("check").SetValue(first, true);
                    records.SetValue(first, 0);
                    // Setting the target folder directly skips the folder dialog that
                    // btn_info_read_Click would show.
                    frm.file_positsion = dir;
                    Helpers.Call(frm, "WS3x_record_info_read");
                    // The file is named from the start time 2026-11-01 08:00:00. Its first line
                    // begins with the channel count 4, and three header lines precede the 20
                    // samples.
                    string[] lines = File.ReadAllLines(Path.Combine(dir, "20261101080000.CSV"));
                    Assert.StartsWith("4,", lines[0]);
                    Assert.Equal(3 + 20, lines.Length);
                    for (int i = 0; i < 20; i++)
                    {
                        // Each row holds its number, the start time plus five seconds per row with
                        // two spaces between date and time, and four values. A stored 32767 is
                        // written as OL. For example, row i = 2 reads 08:00:10.
                        string[] values = Enumerable.Range(0, 4).Select(ch => device.Instrument.sample(0, i, ch))
                            .Select(v => v >= 32767 ? "OL" : v.ToString()).ToArray();
                        string time = new DateTime(2026, 11, 1, 8, 0, 0).AddSeconds(5 * i).ToString("yyyy-MM-dd  HH:mm:ss");
                        Assert.Equal(new[] { (i + 1).ToString(), time }.Concat(values), lines[3 + i].Split(','));
                    }
                    Assert.Contains("OL", lines[3 + 3]);
                    // the list as btn_list_read_Click leaves it when the info read of recording 1 fails:
                    // the checked row and its progress stay with recording 2
                    list.Items.Clear();
                    // Only recordings 2 and 3 are inserted, so list row 0 stands for recording 2
                    // while record_list[0] still stands for recording 1.
                    for (int i = 1; i < 3; i++) Helpers.Call(frm, "WS3x_Item_insert", i);
                    list.Items[0].Checked = true;
                    // ShowDialog runs a message loop, so this timer still ticks inside the folder
                    // dialog and closes every modal form, and the click returns as cancelled.
                    using (Timer close = new Timer { Interval = 500 })      // cancels the folder dialog
                    {
                        close.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) f.Close(); };
                        close.Start();
                        Helpers.Call(frm, "btn_info_read_Click", null, EventArgs.Empty);
                    }
                    // Removing the first download leaves only files written from here on. The
                    // single expected name then shows that the checked row led to recording 2,
                    // even though recording 1's check flag was set earlier.
                    File.Delete(Path.Combine(dir, "20261101080000.CSV"));
                    Helpers.Call(frm, "WS3x_record_info_read");
                    Assert.Equal(new[] { "20261102093000.CSV" }, Directory.GetFiles(dir).Select(Path.GetFileName));
                    // Marking the read as finished lets timer1_Tick write the progress column:
                    // 100% on the checked row and 0% on the other.
                    frm.recode_read_status = true;
                    Helpers.Call(frm, "timer1_Tick", null, EventArgs.Empty);
                    Assert.Equal(new[] { "100%", "0%" }, list.Items.Cast<ListViewItem>().Select(row => row.SubItems[7].Text));
                }
                finally
                {
                    DataComm.serial_close();
                }
            }
        }

        [Fact]
        public void Main_window_hosts_the_chart_records_from_the_instrument_and_hears_a_lost_link()
        {
            Helpers.Start();
            using (Instrument dev = new Instrument("MT500P", 4))
            using (winform.FormMain main = new winform.FormMain())
            {
                main.Show();
                // FormMain_Load shares the main handle, and the chart it hosts is found through
                // Chart_handler as a child of the main window.
                Assert.Equal((int)main.Handle, GlobalVar.main_ptr);
                Wid_Chart chart = Control.FromHandle((IntPtr)GlobalVar.Chart_handler) as Wid_Chart;
                Assert.NotNull(chart);
                Assert.True(main.Contains(chart));
                try
                {
                    // btn_connect_Click opens whatever port name cmb_port holds.
                    Helpers.Field<ToolStripComboBox>(main, "cmb_port").Text = dev.Port;
                    Helpers.Call(main, "btn_connect_Click", null, EventArgs.Empty);
                    // The device is identified after the port opens, so the test waits up to ten
                    // seconds for the link flag and then checks the reported model.
                    Assert.True(Helpers.WaitFor(() => DataComm.dev_conn_status, 10000));
                    Assert.Equal("MT500P", DevInfo.dev_mode_serial);
                    // Setting the index fires cmb_interval_SelectedIndexChanged, which stores it
                    // in collect_interval before recording starts.
                    Helpers.Field<ToolStripComboBox>(main, "cmb_interval").SelectedIndex = 0;
                    Helpers.Call(main, "btn_record_Click", null, EventArgs.Empty);
                    Assert.True(Data_Acquisition.data_collect_start);
                    Assert.True(Helpers.WaitFor(() => DevInfo.dt_file_all.Rows.Count >= 10));
                    // Disposing the instrument cuts the link. The recording must then stop by
                    // itself, and FormMain's WndProc must show the link-lost reason because
                    // dev_conn_status is false by then.
                    dev.Dispose();
                    Assert.True(Helpers.WaitFor(() => !Data_Acquisition.data_collect_start, 20000));
                    ToolStripStatusLabel state = Helpers.Field<ToolStripStatusLabel>(main, "lbl_record");
                    Assert.True(Helpers.WaitFor(() => state.Text.Contains(GlobalVar.language ? "通讯中断" : "link lost")));
                    Assert.True(File.ReadAllLines(Data_Acquisition.FileRecordName).Length > 10);
                }
                finally
                {
                    DataComm.serial_close();
                }
            }
        }

        [Fact]
        public void A_universal_recording_after_a_smaller_history_maps_every_live_curve()
        {
            Helpers.Start();
            DevInfo.dev_universal_flag = true;
            DateTime start = new DateTime(2026, 1, 1);
            using (Wid_Chart chart = new Wid_Chart())
            {
                chart.Show();
                // The loop runs with chn = 3 and then chn = 8. It first opens a three-channel
                // history, then starts a live recording on eight channels, so curves 3 to 7 exist
                // only in the second pass.
                for (int chn = 3; chn <= 8; chn += 5)
                {
                    DevInfo.dev_patrol_chn = chn;
                    DevInfo.dev_patrol_start();
                    for (int i = 0; i < chn; i++)
                    {
                        GlobalVar.chart_para.curve_en[i] = true;
                        GlobalVar.chart_para.Ymin[i] = -i;
                        GlobalVar.chart_para.Ymax[i] = 20 + i;
                    }
                    for (int i = 0; i < 5; i++)
                        DevInfo.dt_file_all.Rows.Add(new object[] { (i + 1).ToString(), start.AddSeconds(i) }.Concat(Enumerable.Repeat("10.5", chn)).ToArray());
                    // The message depends on the pass: MEM_OPEN_FILE_FIN for the three-channel
                    // history, MEM_START_REC_CMD for the eight-channel live recording.
                    GlobalVar.g_sendMessage((int)chart.Handle, chn == 3 ? message.MEM_OPEN_FILE_FIN : message.MEM_START_REC_CMD, "");
                }
                GlobalVar.g_sendMessage((int)chart.Handle, message.MEM_REC_UPDATE_CMD, "");
                chartCurve[] curves = Helpers.Field<chartCurve[]>(chart, "ChartCurve");
                // Each curve is scaled to its own Y range: ScaleY = 1/(Ymax - Ymin) and OffsetY =
                // -Ymin/(Ymax - Ymin). For i = 7 the range is -7 to 27, giving 1/34 and 7/34.
                for (int i = 0; i < 8; i++)
                {
                    Assert.True(curves[i].curve_visiable);
                    Assert.Equal(1.0 / (20 + 2 * i), curves[i].SignalPlot.ScaleY, 9);
                    Assert.Equal(i / (20.0 + 2 * i), curves[i].SignalPlot.OffsetY, 9);
                }
            }
        }

        [Fact]
        public void Area_analysis_reports_the_rows_under_the_span_after_the_cache_moved()
        {
            // The values equal their seconds from start, so the span's maximum is its right edge,
            // its minimum its left edge, and its mean their midpoint.
            DateTime start = Table(10000);
            using (Wid_Chart chart = new Wid_Chart())
            {
                chart.Show();
                GlobalVar.g_sendMessage((int)chart.Handle, message.MEM_OPEN_FILE_FIN, "open");
                // wheel zoom to the smallest mark near the end of the recording
                Helpers.Call(chart, "Chart_change_mark", 15, start.AddSeconds(8000).ToOADate());
                Helpers.Call(chart, "span_init", true);
                Helpers.Call(chart, "span_label_display");
                ScottPlot.Plottable.HSpan span = Helpers.Field<ScottPlot.Plottable.HSpan>(chart, "vSpan");
                // OADate differences are in days; multiplying by 86400 gives seconds, which here
                // equal the row values.
                int x1 = (int)Math.Round((span.X1 - start.ToOADate()) * 86400), x2 = (int)Math.Round((span.X2 - start.ToOADate()) * 86400);
                // A left edge past 2400 s shows that the span was taken after the cached window
                // moved away from the start of the recording.
                Assert.True(x1 > 2400);
                string[] label = Helpers.Field<ScottPlot.Plottable.Annotation>(chart, "Ann").Label.Split('\n');
                Assert.Equal(new[] { "左边界:" + x1, "右边界:" + x2, "最大值:" + x2.ToString("F2"), "最小值:" + x1.ToString("F2"), "平均值:" + ((x1 + x2) / 2.0).ToString("F2"), "" }, label);
            }
        }

        // A table of one channel holding its row numbers, from 2026-01-01 one second apart.
        static DateTime Table(int rows)
        {
            // Builds one fixed-unit channel in which row i holds number i + 1, time start + i
            // seconds, and value i as text.
            Helpers.Start();
            DevInfo.dev_patrol_chn = 1;
            DevInfo.dev_universal_flag = false;
            DevInfo.dev_patrol_start();
            GlobalVar.chart_para.curve_en[0] = true;
            DateTime start = new DateTime(2026, 1, 1);
            for (int i = 0; i < rows; i++)
                DevInfo.dt_file_all.Rows.Add((i + 1).ToString(), start.AddSeconds(i), i.ToString());
            return start;
        }

        [Fact]
        public void Live_view_of_a_long_table_appends_only_the_new_rows()
        {
            DateTime start = Table(7300);
            using (Wid_Chart chart = new Wid_Chart())
            {
                chart.Show();
                GlobalVar.g_sendMessage((int)chart.Handle, message.MEM_START_REC_CMD, "start");
                DevInfo.dt_file_all.Rows.Add("7301", start.AddSeconds(7300), "7300");
                GlobalVar.g_sendMessage((int)chart.Handle, message.MEM_REC_UPDATE_CMD, "update");
                double[] values = Helpers.Field<chartCurve[]>(chart, "ChartCurve")[0].Values;
                // After 7300 rows the live buffer starts at row 100 (7300 - 7200). Index 7199
                // therefore holds 7299, the appended row lands at index 7200, and the slot after
                // it is still zero.
                Assert.Equal(new double[] { 100, 7299, 7300, 0 }, new[] { values[0], values[7199], values[7200], values[7201] });
            }
        }

        [Fact]
        public void A_file_of_one_row_opens_at_one_second()
        {
            Table(1);
            using (Wid_Chart chart = new Wid_Chart())
            {
                chart.Show();
                GlobalVar.g_sendMessage((int)chart.Handle, message.MEM_OPEN_FILE_FIN, "open");
                // A single row has no time step to measure, and the interval comes out as one
                // second.
                Assert.Equal(1.0, chart.his_interval_get());
            }
        }

        [Fact]
        public void English_edit_buttons_enter_edit_mode_first()
        {
            Table(20);
            // The language flag is static and shared with the other tests, so it is restored in
            // finally.
            bool language = GlobalVar.language;
            GlobalVar.language = false;
            try
            {
                using (Wid_Chart chart = new Wid_Chart())
                {
                    chart.Show();
                    GlobalVar.g_sendMessage((int)chart.Handle, message.MEM_OPEN_FILE_FIN, "open");
                    // In English mode, the first click on each button must enable its edit field.
                    Helpers.Call(chart, "btn_axis_set_Click", null, EventArgs.Empty);
                    Assert.True(Helpers.Field<NumericUpDown>(chart, "numericUpDown_axis_mux").Enabled);
                    Helpers.Call(chart, "btn_yasix_update_Click", null, EventArgs.Empty);
                    Assert.True(Helpers.Field<TextBox>(chart, "txt_Ymin").Enabled);
                }
            }
            finally
            {
                GlobalVar.language = language;
            }
        }
    }
}
