/*
 * Draws channel curves from DevInfo.dt_file_all on a ScottPlot chart in a docking pane, in one of
 * two modes: a live mode that appends rows as collection messages arrive, and a history mode that
 * browses a whole loaded table through a decimated cache. Both modes share the ChartCurve slots
 * (each a 10000-point buffer bound to a signal plot), the crosshair, legend and scrollbar, while
 * his_chart_para and rt_curve_para hold each mode's cache position, step and mark width, and their
 * status flags tell every handler which one to use. Wid_Chart_Load must run first because it
 * creates the slots; custom messages in WndProc then switch modes and feed data. Wheel, drag,
 * scrollbar and menu handlers change the X span (seconds per mark, ten marks per view), the Y
 * range, and reload the history cache when the view leaves it. When DevInfo.file_universal_flag is
 * set each curve keeps its own Y range on a plot axis fixed at 0..1.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using ScottPlot;
using System.Drawing;
using System.Data;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Linq;
using static TempPatrol.Data_Acquisition;
using System.Media;
using System.Windows.Forms.VisualStyles;

namespace TempPatrol
{
    public partial class Wid_Chart : DockContent
    {
        /// <summary>
        /// Size of the ChartCurve array and the cap on how many enabled channels get a curve; the
        /// curve-building loops stop filling slots after 64.
        /// </summary>
        public readonly int max_curve_cnt = 64;
        /// <summary>
        /// Set by the span's Dragged event; while true MouseMove skips the crosshair work, and
        /// MouseUp recomputes the span statistics once and clears it.
        /// </summary>
        bool isSpanDrag = false;
        /// <summary>
        /// True from MouseDown until MouseUp or MouseLeave; MouseMove then drags Y ranges instead
        /// of updating the crosshair labels.
        /// </summary>
        bool isMouseDown = false;
        /// <summary>
        /// Last pointer position seen while the button is down, so each MouseMove shifts by the
        /// pixels moved since the previous event, not since the press.
        /// </summary>
        private Point previousLocation;

        /// <summary>
        /// Slot n holds the n-th enabled channel in ascending channel order, its curve_index being
        /// the channel number. listview_init lists channels in the same order, so a list row index
        /// is used directly as a slot index throughout.
        /// </summary>
        private chartCurve[] ChartCurve;
        /// <summary>
        /// Builds the manual X tick positions and texts: charCurve_Label_setup takes a start time,
        /// seconds per mark and a tick count, and the results are read back from pose and label.
        /// </summary>
        charCurve_Label CharCurve_Label = new charCurve_Label();
        /// <summary>
        /// Seconds per mark for the empty view shown before any data arrives; later views use the
        /// mode structs instead.
        /// </summary>
        int chart_mark_interval = 300;
        /// <summary>
        /// Recreated after every Plot.Clear, since clearing removes it from the plot; MouseEnter
        /// and MouseLeave show and hide it.
        /// </summary>
        private ScottPlot.Plottable.Crosshair Crosshair;
        /// <summary>
        /// Legend that shows the per-curve labels MouseMove writes; it is fetched again after each
        /// rebuild and is visible only while the pointer is over the plot.
        /// </summary>
        private Renderable.Legend leg;
        /// <summary>
        /// Area-analysis span; it exists only after span_init(true) and span_init(false) hides it
        /// without removing it.
        /// </summary>
        private ScottPlot.Plottable.HSpan vSpan;
        /// <summary>
        /// Annotation at the top left of the view that span_label_display fills with edge values
        /// and statistics.
        /// </summary>
        private ScottPlot.Plottable.Annotation Ann;

        /// <summary>
        /// State of the history view of a loaded table. The cache holds cache_qty decimated points,
        /// slot k standing for table row cache_index_in_dt + k * interaval_mux, and the view is
        /// mark_interval * 10 seconds wide.
        /// </summary>
        private struct his_chart_para_t
        {
            /// <summary>
            /// True while the history view is the active mode; cleared when live mode starts.
            /// </summary>
            public bool status;
            /// <summary>
            /// Number of points copied into each curve buffer.
            /// </summary>
            public int cache_qty;
            /// <summary>
            /// Table row that buffer slot 0 stands for.
            /// </summary>
            public int cache_index_in_dt;
            /// <summary>
            /// Average seconds between table rows, rounded to whole milliseconds.
            /// </summary>
            public double sample_interval;
            /// <summary>
            /// Decimation step: only every interaval_mux-th row is copied into the buffers.
            /// </summary>
            public int interaval_mux;
            /// <summary>
            /// Number of ChartCurve slots in use.
            /// </summary>
            public int vaild_cnt;
            /// <summary>
            /// Seconds per X mark; the wheel and the edit box keep it a multiple of 15.
            /// </summary>
            public int mark_interval;
            /// <summary>
            /// Upper bound for mark_interval, fixed at the width that shows the whole file in ten
            /// marks.
            /// </summary>
            public int mark_interval_max;
            public DateTime start;
            public DateTime end;
            /// <summary>
            /// Number of rows the table had when it was opened.
            /// </summary>
            public int his_data_total;
            public DateTime his_start, his_end;
            /// <summary>
            /// Set when the table has more than 2400 rows, so the first load had to decimate.
            /// </summary>
            public bool over_data_flag;
        }
        his_chart_para_t his_chart_para;

        /// <summary>
        /// Read by hScrollBar1_ValueChanged, which skips moving the view while it is set and clears
        /// it on exit.
        /// </summary>
        private bool scoll_lock = false;
        /// <summary>
        /// State of the live view. The buffers hold one row per slot, slot 0 being row
        /// cache_index_in_dt at time start.
        /// </summary>
        private struct rt_curve_para_t
        {
            public bool status;
            public int cache_qty;
            /// <summary>
            /// Table row that buffer slot 0 stands for.
            /// </summary>
            public int cache_index_in_dt;
            /// <summary>
            /// Seconds between samples, taken from the collection interval code.
            /// </summary>
            public double sample_interval;
            /// <summary>
            /// Set to 1 by rt_patorl_curve_init and not changed elsewhere in this class, so the
            /// live formulas multiplying by it reduce to one row per slot.
            /// </summary>
            public int interaval_mux;
            public int vaild_cnt;
            /// <summary>
            /// Seconds per mark: mark_dot_cnt times the step times the sample interval.
            /// </summary>
            public int mark_interval;
            /// <summary>
            /// Samples per mark; mark_interval is derived from it.
            /// </summary>
            public int mark_dot_cnt;
            /// <summary>
            /// Time of slot 0.
            /// </summary>
            public DateTime start;
            public DateTime end;
            public int lock_interval; //数据锁不再更新時間间隔
            public int grid_seconds;  //表格序列 秒
        }
        rt_curve_para_t rt_curve_para;

        /// <summary>
        /// Adds a crosshair at once so mouse handlers have one before any data loads. Removing
        /// ScottPlot's own right-click handler leaves the designer's contextMenuStrip_Chart as the
        /// only right-click menu, and Plot_MouseWheel adds the axis-zone wheel behaviour.
        /// </summary>
        public Wid_Chart()
        {
            InitializeComponent();
            Crosshair = formsPlot1.Plot.AddCrosshair(0, 0);
            leg = formsPlot1.Plot.Legend();
            formsPlot1.RightClicked -= formsPlot1.DefaultRightClickEvent;
            formsPlot1.MouseWheel += Plot_MouseWheel;
        }

        /// <summary>
        /// Rebuilds the X tick labels so the first tick sits at the current left edge, spaced by
        /// the active mode's mark_interval, with 12 ticks covering a ten-mark view plus two spare.
        /// It is called after X limit changes because manual ticks do not follow the axis on their
        /// own.
        /// </summary>
        private void Fix_Axis_Label()
        {
            double left = formsPlot1.Plot.GetAxisLimits().XMin;
            DateTime labelTimeStart = DateTime.FromOADate(left);
            if(his_chart_para.status)
                CharCurve_Label.charCurve_Label_setup(labelTimeStart, his_chart_para.mark_interval, 12);
            else
                CharCurve_Label.charCurve_Label_setup(labelTimeStart, rt_curve_para.mark_interval, 12);
            formsPlot1.Plot.XAxis.ManualTickPositions(CharCurve_Label.pose, CharCurve_Label.label);
        }

        /// <summary>
        /// Splits the wheel by where the pointer is in plot coordinates: left of the data area
        /// (over the Y axis) it zooms Y, below the data area in history mode it changes the seconds
        /// per mark, and inside the data area it scrolls the selected curve's own Y range when
        /// DevInfo.file_universal_flag is set. Elsewhere it does nothing.
        /// </summary>
        private void Plot_MouseWheel(object sender, MouseEventArgs e)
        {
            // Positive when the wheel turns away from the user; only its sign is used.
            int val = e.Delta;

            int halfH = formsPlot1.Height / 2; //从上面往下数的位置

            double mouseX = formsPlot1.GetMouseCoordinates().x;
            double mouseY = formsPlot1.GetMouseCoordinates().y;
            double left = formsPlot1.Plot.GetAxisLimits().XMin;

            if(mouseX <= formsPlot1.Plot.GetAxisLimits().XMin)
            {
                // With per-curve ranges the plot axis is fixed at 0..1 by universal_pre_handler,
                // so mouseY here is the pointer's fraction of the height and serves directly as
                // the zoom anchor.
                if(DevInfo.file_universal_flag && mouseY <= formsPlot1.Plot.GetAxisLimits().YMax && mouseY >= formsPlot1.Plot.GetAxisLimits().YMin)
                {
                    int chn_index = 0;
                    // Zero or one selected row: act on that row's curve, or on slot 0.
                    if(listView1.SelectedItems.Count <= 1)
                    {
                        chn_index = 0;

                        var SelectedItem = listView1.SelectedItems;
                        if(SelectedItem != null && SelectedItem.Count > 0)
                            chn_index = SelectedItem[0].Index;

                        // A row beyond the active mode's curve count falls back to slot 0.
                        if(his_chart_para.status)
                        {
                            if(chn_index >= his_chart_para.vaild_cnt)
                                chn_index = 0;
                        }
                        else
                        {
                            if(chn_index >= rt_curve_para.vaild_cnt)
                                chn_index = 0;
                        }

                        double ChartCurve_max = ChartCurve[chn_index].get_ymax();
                        double ChartCurve_min = ChartCurve[chn_index].get_ymin();
                        // Zoom in: the range halves and the lower bound rises by half the range
                        // times the anchor fraction; MaxY holds the new lower bound and MinY the
                        // upper, in the order yAsix_set_val takes them. Example: 0..100 with the
                        // pointer at 0.5 gives 25..75.
                        if(val > 0)
                        {
                            double MaxY = (ChartCurve_max - ChartCurve_min) * mouseY / 2 + ChartCurve_min;
                            double MinY = MaxY + (ChartCurve_max - ChartCurve_min) / 2;
                            ChartCurve[chn_index].yAsix_set_val(MaxY, MinY);
                        }
                        else
                        {
                            // Zoom out: the range grows to one and a half times and the lower
                            // bound drops by the same anchored amount. Example: 0..100 with the
                            // pointer at 0.5 gives -25..125.
                            double MaxY = -(ChartCurve_max - ChartCurve_min) * mouseY / 2 + ChartCurve_min;
                            double MinY = MaxY + (ChartCurve_max - ChartCurve_min) * 3 / 2;
                            ChartCurve[chn_index].yAsix_set_val(MaxY, MinY);
                        }
                        // The 0..1 plot axis carries the curve's own tick texts, so they are
                        // rebuilt after each range change.
                        formsPlot1.Plot.YAxis.ManualTickPositions(ChartCurve[chn_index].yPose, ChartCurve[chn_index].yLabel);
                    }
                    else
                    {
                        // Several rows selected: the same zoom is applied to each selected curve
                        // in turn.
                        chn_index = 0;
                        for(int n = 0; n < listView1.SelectedItems.Count; n++)
                        {
                            var SelectedItem = listView1.SelectedItems;
                            if(SelectedItem != null && SelectedItem.Count > 0)
                                chn_index = SelectedItem[n].Index;

                            if(his_chart_para.status)
                            {
                                if(chn_index >= his_chart_para.vaild_cnt)
                                    chn_index = 0;
                            }
                            else
                            {
                                if(chn_index >= rt_curve_para.vaild_cnt)
                                    chn_index = 0;
                            }

                            double ChartCurve_max = ChartCurve[chn_index].get_ymax();
                            double ChartCurve_min = ChartCurve[chn_index].get_ymin();
                            if(val > 0)
                            {
                                double MaxY = (ChartCurve_max - ChartCurve_min) * mouseY / 2 + ChartCurve_min;
                                double MinY = MaxY + (ChartCurve_max - ChartCurve_min) / 2;
                                ChartCurve[chn_index].yAsix_set_val(MaxY, MinY);
                            }
                            else
                            {
                                double MaxY = -(ChartCurve_max - ChartCurve_min) * mouseY / 2 + ChartCurve_min;
                                double MinY = MaxY + (ChartCurve_max - ChartCurve_min) * 3 / 2;
                                ChartCurve[chn_index].yAsix_set_val(MaxY, MinY);
                            }
                        }
                    }
                    formsPlot1.Refresh(false, false);
                }
                else
                {
                    try
                    {
                        // Shared Y axis: the same math, but the anchor fraction is computed from
                        // the current limits because mouseY is in data units here. Example: limits
                        // 0..50 with the pointer at 10 give a fraction of 0.2, and zooming in
                        // yields 5..30.
                        double ChartCurve_max = formsPlot1.Plot.GetAxisLimits().YMax;
                        double ChartCurve_min = formsPlot1.Plot.GetAxisLimits().YMin;
                        double percent = (mouseY - ChartCurve_min) / (ChartCurve_max - ChartCurve_min);
                        if(val > 0)
                        {
                            double MaxY = (ChartCurve_max - ChartCurve_min) * percent / 2 + ChartCurve_min;
                            double MinY = MaxY + (ChartCurve_max - ChartCurve_min) / 2;
                            formsPlot1.Plot.SetAxisLimitsY(MaxY, MinY);
                        }
                        else
                        {
                            double MaxY = -(ChartCurve_max - ChartCurve_min) * percent / 2 + ChartCurve_min;
                            double MinY = MaxY + (ChartCurve_max - ChartCurve_min) * 3 / 2;
                            formsPlot1.Plot.SetAxisLimitsY(MaxY, MinY);
                        }
                        formsPlot1.Refresh(false, false);
                    }
                    catch { }
                }
            }
            else if(mouseY <= formsPlot1.Plot.GetAxisLimits().YMin)
            {
                // Below the X axis and within its span, in history mode only: change the seconds
                // per mark around the pointer's time.
                if(his_chart_para.status && mouseX <= formsPlot1.Plot.GetAxisLimits().XMax && mouseX >= formsPlot1.Plot.GetAxisLimits().XMin)
                {
                    // Restores the vertical axis lock that formsPlot1_MouseDown lifts in shared
                    // mode.
                    if(!DevInfo.file_universal_flag)
                    {
                        formsPlot1.Configuration.LockVerticalAxis = true;
                        formsPlot1.Refresh(false, false);
                    }
                    // Hides any area-analysis span before the view is rescaled.
                    span_init(false);

                    int mark_interval_new;
                    if(val > 0)
                    {
                        //从大到小，加快播放，向左移动
                        if(his_chart_para.mark_interval > 15)
                        {
                            // Narrow by 20 percent, round down to a multiple of 15, never below
                            // 15. Example: 300 gives 240; 30 gives 24 and then 15.
                            mark_interval_new = his_chart_para.mark_interval * 8 / 10;

                            mark_interval_new /= 15;
                            mark_interval_new *= 15;
                            if(mark_interval_new <= 15)
                                mark_interval_new = 15;

                            // The pointer's time keeps its fraction of the view width; see
                            // Chart_change_mark.
                            Chart_change_mark(mark_interval_new, mouseX);
                            // Keeps the edit box in step with the wheel.
                            numericUpDown_axis_mux.Value = his_chart_para.mark_interval;
                        }
                    }
                    else if(val < 0)
                    {
                        //加少播放,变密集向右缩小
                        if(his_chart_para.mark_interval < his_chart_para.mark_interval_max)
                        {
                            // Widen: intervals under 75 s (whose fifth is under 15) grow by 15 s,
                            // larger ones by 20 percent; the result is rounded down to a multiple
                            // of 15 and clamped to mark_interval_max. Example: 30 gives 45, 75
                            // gives 90, 300 gives 360.
                            mark_interval_new = his_chart_para.mark_interval * 2 / 10;
                            if(mark_interval_new < 15)
                                mark_interval_new = his_chart_para.mark_interval + 15;
                            else
                                mark_interval_new = his_chart_para.mark_interval * 12 / 10;

                            mark_interval_new /= 15;
                            mark_interval_new *= 15;
                            if(mark_interval_new <= 15)
                                mark_interval_new = 15;
                            else if(mark_interval_new > his_chart_para.mark_interval_max)
                                mark_interval_new = his_chart_para.mark_interval_max;

                            Chart_change_mark(mark_interval_new, mouseX);
                            numericUpDown_axis_mux.Value = his_chart_para.mark_interval;
                        }
                    }
                    Fix_Axis_Label();
                    formsPlot1.Refresh(false, false);
                }
            }
            else
            {
                // Inside the data area with per-curve ranges: scroll the selected curve's range by
                // a sixteenth of its height, up for a positive wheel delta. Example: 0..160
                // becomes 10..170.
                if(DevInfo.file_universal_flag)
                {
                    int chn_index = 0;

                    var SelectedItem = listView1.SelectedItems;
                    if(SelectedItem != null && SelectedItem.Count > 0)
                        chn_index = SelectedItem[0].Index;
                    if(his_chart_para.status)
                    {
                        if(chn_index >= his_chart_para.vaild_cnt)
                            chn_index = 0;
                    }
                    else
                    {
                        if(chn_index >= rt_curve_para.vaild_cnt)
                            chn_index = 0;
                    }

                    double ChartCurve_max = ChartCurve[chn_index].get_ymax();
                    double ChartCurve_min = ChartCurve[chn_index].get_ymin();
                    double delta_ver = (ChartCurve_max - ChartCurve_min) / 16;
                    if(val > 0)
                    {
                        ChartCurve[chn_index].yAsix_set_val(ChartCurve_min + delta_ver, ChartCurve_max + delta_ver);
                    }
                    else
                    {
                        ChartCurve[chn_index].yAsix_set_val(ChartCurve_min - delta_ver, ChartCurve_max - delta_ver);
                    }
                    formsPlot1.Plot.YAxis.ManualTickPositions(ChartCurve[chn_index].yPose, ChartCurve[chn_index].yLabel);
                    formsPlot1.Refresh(false, false);
                }
            }
        }

        /// <summary>
        /// Fills one row per enabled channel in ascending channel order: a colour-only first cell
        /// and the two-digit channel number with its name. UseItemStyleForSubItems is turned off so
        /// the first cell can carry its own background colour.
        /// </summary>
        private void listview_init()
        {
            listView1.Items.Clear();
            for(int i = 0; i < DevInfo.file_patrol_chn; i++)
            {
                if(GlobalVar.chart_para.curve_en[i])
                {
                    ListViewItem item = new ListViewItem()
                    {
                        UseItemStyleForSubItems = false
                    };
                    item.SubItems[0].BackColor = GlobalVar.chart_para.curve_color[i];
                    item.SubItems.Add((i + 1).ToString("00") + " " + GlobalVar.chart_para.curve_str[i]);
                    listView1.Items.Add(item);
                }
            }
        }
        /// <summary>
        /// Adds a draggable red vertical line at the middle of the current X view.
        /// </summary>
        private void constLine_display()
        {
            double left = formsPlot1.Plot.GetAxisLimits().XMin;
            double right = formsPlot1.Plot.GetAxisLimits().XMax;
            var constantLine = formsPlot1.Plot.AddVerticalLine((left + right) / 2, lineStyle: LineStyle.Solid);
            constantLine.Color = Color.Red;
            constantLine.DragEnabled = true;
        }
        /// <summary>
        /// Returns the first selected row as a curve slot, or 0 when nothing is selected or the row
        /// lies past the active mode's curve count. With neither mode active the row index is
        /// returned without that check.
        /// </summary>
        private int listview_get_select()
        {
            int chn_index = 0;
            var SelectedItem = listView1.SelectedItems;
            if(SelectedItem != null && SelectedItem.Count > 0)
                chn_index = SelectedItem[0].Index;
            if(his_chart_para.status)
            {
                if(chn_index >= his_chart_para.vaild_cnt)
                    chn_index = 0;
            }
            else if(rt_curve_para.status)
            {
                if(chn_index >= rt_curve_para.vaild_cnt)
                    chn_index = 0;
            }
            return chn_index;
        }

        /// <summary>
        /// Replaces designer texts with resource strings keyed "Wid_Chart." plus a name. The loop
        /// visits top-level controls and their direct children only, keeping the designer text when
        /// a key gives null or empty; the labels inside groupBox1 sit two levels down, so label1 to
        /// label4 are set explicitly above. An exception ends the updates silently, leaving the
        /// rest as they were.
        /// </summary>
        private void local_language_init()
        {
            try
            {
                this.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.Caption");
                坐标设置ToolStripMenuItem.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.坐标设置ToolStripMenuItem");
                通道使能ToolStripMenuItem.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.通道使能ToolStripMenuItem");
                自定义名称ToolStripMenuItem.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.自定义名称ToolStripMenuItem");
                实时暂停ToolStripMenuItem.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.实时暂停ToolStripMenuItem");
                区域分析ToolStripMenuItem.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.区域分析ToolStripMenuItem");
                保存图片ToolStripMenuItem.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.保存图片ToolStripMenuItem");
                最佳纵坐标ToolStripMenuItem.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.最佳纵坐标ToolStripMenuItem");
                label1.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.label1");
                label2.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.label2");
                label3.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.label3");
                label4.Text = Properties.Resources.ResourceManager.GetString("Wid_Chart.label4");

                string text;
                foreach(Control item in this.Controls)
                {
                    if(item is Label || item is Button || item is TextBox)
                    {
                        text = Properties.Resources.ResourceManager.GetString("Wid_Chart." + item.Name);
                        if(!string.IsNullOrEmpty(text)) item.Text = text;
                    }
                    else
                    {
                        foreach(Control ctrl in item.Controls)
                        {
                            text = Properties.Resources.ResourceManager.GetString("Wid_Chart." + ctrl.Name);
                            if(!string.IsNullOrEmpty(text)) ctrl.Text = text;
                        }
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Sets up the start-up view: localised texts when GlobalVar.language is false, the channel
        /// list, colours from GlobalVar.chart_para.plot_color, and an empty eleven-mark view
        /// starting now. All 64 ChartCurve slots are created here; rt_patorl_curve_init reuses
        /// these objects rather than making new ones. The edit controls start disabled until their
        /// Edit buttons are clicked.
        /// </summary>
        private void Wid_Chart_Load(object sender, EventArgs e)
        {
            if(!GlobalVar.language)
            {
                local_language_init();
                btn_axis_set.Text = "Edit";
                btn_yasix_update.Text = "Edit";
            }
            listview_init();

            formsPlot1.Plot.SetAxisLimits(yMin: -2, yMax: 2);         //设定y坐标轴坐标，x坐标轴使用额外一行单独设置
            DateTime now = DateTime.Now;
            DateTime next = now.AddHours(1);
            formsPlot1.Plot.XAxis.DateTimeFormat(true);

            // This one-hour range is replaced below by the eleven-mark range once the tick labels
            // exist.
            formsPlot1.Plot.SetAxisLimits(xMin: now.ToOADate(), xMax: next.ToOADate());
            // Both axes start locked so ScottPlot's own mouse pan and zoom leave the view alone;
            // MouseDown lifts the vertical lock in shared mode.
            formsPlot1.Configuration.LockVerticalAxis = true;
            formsPlot1.Configuration.LockHorizontalAxis = true;
            formsPlot1.Plot.XAxis.ManualTickSpacing(5, ScottPlot.Ticks.DateTimeUnit.Second);
            formsPlot1.Plot.XAxis.MajorGrid(color: Color.FromArgb(100, Color.Black));
            formsPlot1.Plot.YAxis.MajorGrid(color: Color.FromArgb(100, Color.Black));

            // Index use of plot_color: 0 figure background, 1 data background, 2 and 3 X and Y
            // grid, 4 and 5 X and Y axis. WndProc reapplies the same mapping on MES_PLOT_COLOR.
            formsPlot1.Plot.Style(figureBackground: GlobalVar.chart_para.plot_color[0], dataBackground: GlobalVar.chart_para.plot_color[1]);
            formsPlot1.Plot.XAxis.MajorGrid(color: GlobalVar.chart_para.plot_color[2]);
            formsPlot1.Plot.YAxis.MajorGrid(color: GlobalVar.chart_para.plot_color[3]);
            formsPlot1.Plot.XAxis.Color(GlobalVar.chart_para.plot_color[4]);
            formsPlot1.Plot.YAxis.Color(GlobalVar.chart_para.plot_color[5]);

            ChartCurve = new chartCurve[max_curve_cnt];
            for(int i = 0; i < max_curve_cnt; i++)
            {
                ChartCurve[i] = new chartCurve();
            }

            // Publishes the window handle as an int in GlobalVar.Chart_handler; the custom
            // messages handled in WndProc are received through this window.
            GlobalVar.Chart_handler = (int)this.Handle;

            chart_mark_interval = 30;
            // 30 s per mark with 1100 tick positions; the view set below shows 11 marks, 330 s.
            CharCurve_Label.charCurve_Label_setup(now, chart_mark_interval, 1100);


            formsPlot1.Plot.XAxis.ManualTickPositions(CharCurve_Label.pose, CharCurve_Label.label);
            formsPlot1.Plot.SetAxisLimits(xMin: now.ToOADate(), xMax: now.AddSeconds(chart_mark_interval * 11).ToOADate());

            if(GlobalVar.language)
                formsPlot1.Plot.YAxis.Label("单位: ℃");
            else
                formsPlot1.Plot.YAxis.Label("Unit: ℃");

            formsPlot1.Refresh(false, false);   //以前删除了刷新，否则皮肤不能画
            // The edit box starts at the 15 s floor and stays disabled until btn_axis_set is
            // clicked.
            numericUpDown_axis_mux.Value = 15;
            numericUpDown_axis_mux.Enabled = false;
            numericUpDown_axis_mux.Minimum = 15;

            txt_Ymin.Enabled = false;
            txt_Ymax.Enabled = false;
            checkBox_All.Enabled = false;

            hScrollBar1.Minimum = hScrollBar1.Value = 0;
        }

        /// <summary>
        /// Sets the Y axis mode before curves are built. Shared mode unlocks vertical dragging and
        /// uses automatic ticks; per-curve mode locks the axis to 0..1, with tick positions and
        /// texts supplied per curve through yPose and yLabel.
        /// </summary>
        private void universal_pre_handler()
        {
            if(!DevInfo.file_universal_flag)
            {
                formsPlot1.Configuration.LockVerticalAxis = false;
                formsPlot1.Plot.YAxis.AutomaticTickPositions();
            }
            else
            {
                formsPlot1.Configuration.LockVerticalAxis = true;
                formsPlot1.Plot.SetAxisLimitsY(0, 1);
            }
        }

        /// <summary>
        /// In per-curve mode, resets every active curve's range with yAsix_init_val, draws the
        /// selected curve at width 3 and the others at 1, and gives the Y axis that curve's ticks,
        /// unit text and colour; otherwise only the shared unit text is set. It calls
        /// universal_pre_handler itself, so it also reapplies the 0..1 lock.
        /// </summary>
        private void universal_pos_handler()
        {
            if(DevInfo.file_universal_flag)
            {
                universal_pre_handler();
                int chn_index = 0;
                int index;
                var SelectedItem = listView1.SelectedItems;
                if(SelectedItem != null && SelectedItem.Count > 0)
                    chn_index = SelectedItem[0].Index;
                if(his_chart_para.status)
                {
                    if(chn_index >= his_chart_para.vaild_cnt)
                        chn_index = 0;

                    for(index = 0; index < his_chart_para.vaild_cnt; index++)
                    {
                        ChartCurve[index].yAsix_init_val();
                        ChartCurve[index].SignalPlot.LineWidth = 1;
                    }
                }
                else
                {
                    if(chn_index >= rt_curve_para.vaild_cnt)
                        chn_index = 0;
                    for(index = 0; index < rt_curve_para.vaild_cnt; index++)
                    {
                        ChartCurve[index].yAsix_init_val();
                        ChartCurve[index].SignalPlot.LineWidth = 1;
                    }
                }
                ChartCurve[chn_index].SignalPlot.LineWidth = 3;
                formsPlot1.Plot.YAxis.ManualTickPositions(ChartCurve[chn_index].yPose, ChartCurve[chn_index].yLabel);
                // Chinese label when GlobalVar.language is true, English otherwise; the unit comes
                // from the channel's own unit code.
                if(GlobalVar.language)
                    formsPlot1.Plot.YAxis.Label("单位:" + DevInfo.unit_str[DevInfo.file_universal_UINT[ChartCurve[chn_index].curve_index]]);
                else
                    formsPlot1.Plot.YAxis.Label("Unit:" + DevInfo.unit_str[DevInfo.file_universal_UINT[ChartCurve[chn_index].curve_index]]);
                formsPlot1.Plot.YAxis.Color(GlobalVar.chart_para.curve_color[ChartCurve[chn_index].curve_index]);
            }
            else
            {
                if(GlobalVar.language)
                    formsPlot1.Plot.YAxis.Label("单位:" + DevInfo.unit_str[DevInfo.file_patorl_UINT]);
                else
                    formsPlot1.Plot.YAxis.Label("Unit:" + DevInfo.unit_str[DevInfo.file_patorl_UINT]);
            }
        }
        /// <summary>
        /// Seconds between rows of the loaded table, as averaged by Chart_Open_Init.
        /// </summary>
        public double his_interval_get()
        {
            return his_chart_para.sample_interval;
        }
        /// <summary>
        /// Builds the history view for the whole table: averages the row interval, picks a step so
        /// at most 2400 points are cached, creates one signal per enabled channel, and chooses a
        /// mark width that shows the full file in ten marks. It needs a table with at least one
        /// row, and must run before the scroll, wheel and area handlers read his_chart_para.
        /// </summary>
        private void Chart_Open_Init()
        {
            //历史通道波形重新初始化
            formsPlot1.Plot.Clear();
            universal_pre_handler();

            DateTime start_timestamp = Convert.ToDateTime(DevInfo.dt_file_all.Rows[0]["SampleTIme"]);
            his_chart_para.his_start = start_timestamp;
            his_chart_para.his_data_total = DevInfo.dt_file_all.Rows.Count;
            DateTime end_timestamp = Convert.ToDateTime(DevInfo.dt_file_all.Rows[his_chart_para.his_data_total - 1]["SampleTIme"]);
            TimeSpan timespan = end_timestamp.Subtract(start_timestamp);
            // The average step is the whole time span divided by the number of gaps, Count - 1.
            // Example: 3601 rows spanning 3600 s give 1.0 s. A file with one row has no gap and
            // takes 1 s.
            double totalSeconds = DevInfo.dt_file_all.Rows.Count > 1 ? timespan.TotalSeconds / (DevInfo.dt_file_all.Rows.Count - 1) : 1;
            // Rounds to whole milliseconds after adding 0.4. Example: 0.9996 s gives 999.6 + 0.4 =
            // 1000 ms, so 1.0 s.
            int totalMilliseconds = Convert.ToInt32(totalSeconds * 1000 + 0.4);
            // Stored through float, so the interval carries single precision; the hidden label3
            // shows it.
            his_chart_para.sample_interval = Convert.ToSingle(totalMilliseconds) / 1000;
            label3.Text = his_chart_para.sample_interval.ToString();
            // Start plus the unrounded average times the number of gaps, which equals the last
            // row's time; for a one-row table it equals the start.
            his_chart_para.his_end = start_timestamp.AddSeconds((totalSeconds) * (DevInfo.dt_file_all.Rows.Count - 1));


            //历史通道波形重新初始化,采用不同的点数，不同的qty和sample_inteval
            if(his_chart_para.his_data_total <= 2400)
            {
                his_chart_para.over_data_flag = false;
                his_chart_para.interaval_mux = 1;
            }
            else
            {
                //由于cache分配的固定，这里也需要重新算步长。
                his_chart_para.interaval_mux = DevInfo.dt_file_all.Rows.Count / 2400;
                if(DevInfo.dt_file_all.Rows.Count % 2400 > 0)
                    his_chart_para.interaval_mux++;

                his_chart_para.over_data_flag = true;

            }
            // 8.64E+11 is the number of 100 ns ticks in a day, so dividing by a span's ticks gives
            // samples per day, the unit a signal needs when X is an OADate in days. cnt is the
            // rate for one sample every 10 ms.
            double cnt = 8.64E+11 / TimeSpan.FromSeconds(0.01).Ticks;       //时间戳要备份最初值，不能经常变化。
            // Time of the row one step after the first, clamped to the last row for very small
            // tables.
            DateTime temp1 = Convert.ToDateTime(DevInfo.dt_file_all.Rows[Math.Min(his_chart_para.interaval_mux, DevInfo.dt_file_all.Rows.Count - 1)]["SampleTIme"]);
            // Rate for one cached point per step times interval. Example: 1 s rows at step 1 give
            // 86400 per day.
            double cnt2 = 8.64E+11 / TimeSpan.FromSeconds(his_chart_para.interaval_mux * his_chart_para.sample_interval).Ticks;

            //经过验证，还是cnt2算出来的适用于不同点之间
            if(temp1.Subtract(start_timestamp).TotalMilliseconds < 10)
                cnt2 = cnt;

            //再计算cache
            his_chart_para.cache_qty = DevInfo.dt_file_all.Rows.Count / his_chart_para.interaval_mux;

            // At most max_curve_cnt slots are filled.
            int num_chn = DevInfo.file_patrol_chn;
            if(num_chn > max_curve_cnt)
                num_chn = max_curve_cnt;
            //初始化通道曲线
            int index_chn = -1; //每次下一个，加待对比数据库的index没有下一个需要退出
            int n1, n2;
            int num = 0;
            // For each slot, search forward from the last used channel for the next enabled one;
            // when none is left the loop ends early, so vaild_cnt counts the enabled channels up
            // to 64.
            for(n1 = 0; n1 < num_chn; n1++)
            {
                for(n2 = index_chn + 1; n2 < DevInfo.file_patrol_chn; n2++)
                {
                    if(GlobalVar.chart_para.curve_en[n2])
                    {
                        break;
                    }
                }
                if(n2 == DevInfo.file_patrol_chn)
                {
                    break;
                }
                else
                {
                    index_chn = n2;
                }
                ChartCurve[n1] = new chartCurve();

                // 10000 slots leave room for the first load of at most 2400 points and for the
                // 7200-point reloads in Chart_His_reload and Chart_His_move_reload.
                ChartCurve[n1].Values = new double[10000];
                ChartCurve[n1].SignalPlot = formsPlot1.Plot.AddSignal(ChartCurve[n1].Values, cnt2);
                ChartCurve[n1].SignalPlot.Color = GlobalVar.chart_para.curve_color[index_chn];
                ChartCurve[n1].SignalPlot.Smooth = false;
                ChartCurve[n1].SignalPlot.LineStyle = LineStyle.Solid;
                ChartCurve[n1].SignalPlot.MarkerShape = MarkerShape.none;
                // X offset in OADate days, so point k sits at the start plus k samples at the rate
                // above.
                ChartCurve[n1].SignalPlot.OffsetX = start_timestamp.ToOADate();
                // Limits drawing to the first rows / step points of the buffer.
                ChartCurve[n1].SignalPlot.MaxRenderIndex = DevInfo.dt_file_all.Rows.Count / his_chart_para.interaval_mux - 1;
                ChartCurve[n1].curve_index = index_chn;
                num++;
            }

            his_chart_para.vaild_cnt = num;
            // The legend is fetched again because Plot.Clear ran at the top.
            leg = formsPlot1.Plot.Legend();

            //初始化数据
            his_chart_para.cache_index_in_dt = 0;
            int num1 = 0;
            // Copies every step-th row; channel values start at column 2, so channel c is read
            // from column c + 2.
            for(n1 = 0; n1 < DevInfo.dt_file_all.Rows.Count; n1 += his_chart_para.interaval_mux)
            {
                int num2;
                int index2;
                for(num2 = 0; num2 < his_chart_para.vaild_cnt; num2++)
                {
                    index2 = ChartCurve[num2].curve_index;
                    ChartCurve[num2].Values[num1] = Convert.ToDouble(DevInfo.dt_file_all.Rows[n1][index2 + 2]);
                }
                num1++;
            }
            // Replaces the estimate above with the number of points actually copied, rows / step
            // rounded up.
            his_chart_para.cache_qty = num1;

            //修正mark_interval和x显示区域
            TimeSpan width = his_chart_para.his_end.Subtract(his_chart_para.his_start);
            // About a tenth of the file span, rounded to the nearest multiple of 15 (adding 74
            // before dividing by 150 rounds to the nearest 150 s), so ten marks show the whole
            // file. Example: 3600 s gives 3674 / 150 = 24.49, rounded to 24, so 360 s per mark. A
            // span of 1 s or less gives 0.
            his_chart_para.mark_interval = System.Convert.ToInt32((((width.TotalSeconds) + 74) / 150)) * 15;
            CharCurve_Label.charCurve_Label_setup(his_chart_para.his_start, his_chart_para.mark_interval, 1100);
            formsPlot1.Plot.XAxis.ManualTickPositions(CharCurve_Label.pose, CharCurve_Label.label);

            //刷新滚动条
            hScrollBar1.Value = hScrollBar1.Maximum = 0;

            his_chart_para.status = true;
            rt_curve_para.status = false;
            // Temporary limits; universal_pos_handler or AxisAutoY below replaces them depending
            // on the mode.
            formsPlot1.Plot.SetAxisLimits(yMin: 0, yMax: 50);

            //修正鼠标滚轮的最大可变mark-interval-max
            his_chart_para.mark_interval_max = his_chart_para.mark_interval;
            // The wheel and edit box can widen only up to the full-file width, and the edit box's
            // range follows it.
            numericUpDown_axis_mux.Maximum = his_chart_para.mark_interval_max;
            numericUpDown_axis_mux.Value = his_chart_para.mark_interval_max;

            // Plot.Clear at the top removed the previous crosshair.
            Crosshair = formsPlot1.Plot.AddCrosshair(0, 0);
            universal_pos_handler();
            // Initial view: ten marks from the file start.
            formsPlot1.Plot.SetAxisLimits(xMin: his_chart_para.his_start.ToOADate(),
                xMax:his_chart_para.his_start.AddSeconds(
                his_chart_para.mark_interval * 10)
                .ToOADate());
            if(!DevInfo.file_universal_flag)
            {
                formsPlot1.Plot.AxisAutoY();
            }
            Fix_Axis_Label();
            formsPlot1.Refresh(false, false);
        }
        //这个函数只在case=3的时候发挥作用。
        private void Chart_His_reload(int new_mux)
        {
            // Re-caches up to 7200 points at a new step around the current view. Within 2400 steps
            // of the file start the cache starts at row 0; otherwise, if the right edge plus 2400
            // steps is still inside the file, the cache starts 2400 steps before the left edge,
            // and near the end it holds the last 7200 steps. Example: step 2 on 1 s rows with the
            // left edge at 6000 s gives 6000 > 4800, so the cache starts at row 1200.
            DateTime start_curve;
            int start_index, start_index_in_dt;
            int index_next;

            start_curve = DateTime.FromOADate(formsPlot1.Plot.GetAxisLimits().XMin);

            // A view starting before the file is treated as starting at the file.
            if(start_curve < his_chart_para.his_start)
                start_curve = his_chart_para.his_start;
            TimeSpan span = start_curve.Subtract(his_chart_para.his_start);
            //数据库开始的索引。
            start_index = System.Convert.ToInt32(span.TotalSeconds / his_chart_para.sample_interval);
            if(start_index > 2400 * new_mux)
            {
                start_curve = DateTime.FromOADate(formsPlot1.Plot.GetAxisLimits().XMax);
                if(start_curve > his_chart_para.his_end)
                    start_curve = his_chart_para.his_end;
                index_next = System.Convert.ToInt32(start_curve.Subtract(his_chart_para.his_start).TotalSeconds / his_chart_para.sample_interval);
                if(index_next + 2400 * new_mux < his_chart_para.his_data_total)
                {
                    start_index_in_dt = start_index - 2400 * new_mux;
                    // Aligns the cache start to a multiple of the step, so cached slots stay on
                    // the same decimation grid that the area analysis maps back with start + slot * step.
                    start_index_in_dt -= start_index_in_dt % new_mux;
                }
                else
                {
                    // Near the end of the file: cache the last 7200 steps, or the whole file when
                    // it is shorter than that.
                    if(his_chart_para.his_data_total > 7200 * new_mux)
                    {
                        start_index_in_dt = his_chart_para.his_data_total - 7200 * new_mux;
                        start_index_in_dt -= start_index_in_dt % new_mux;
                    }
                    else
                    {
                        start_index_in_dt = 0;
                    }
                }
            }
            else
            {
                start_index_in_dt = 0;
            }

            //重新读数据库
            his_chart_para.interaval_mux = new_mux;
            int index_dt, n1;
            int num = 0;
            // Stops at 7200 points so the 10000-slot buffers are never overrun; cache_qty then
            // counts the points copied.
            for(index_dt = start_index_in_dt; index_dt < DevInfo.dt_file_all.Rows.Count; index_dt += his_chart_para.interaval_mux)
            {
                int index_chn;
                for(n1 = 0; n1 < his_chart_para.vaild_cnt; n1++)
                {
                    index_chn = ChartCurve[n1].curve_index;
                    ChartCurve[n1].Values[num] = Convert.ToDouble(DevInfo.dt_file_all.Rows[index_dt][index_chn + 2]);
                }
                num++;
                if(num >= 7200)//有时候会超出
                {
                    break;
                }
            }
            his_chart_para.cache_index_in_dt = start_index_in_dt;
            his_chart_para.cache_qty = num;

            // Slot 0's time is the file start plus its row times the row interval; the sample rate
            // is refreshed because the step changed.
            double start_tm = his_chart_para.his_start.AddSeconds(start_index_in_dt * his_chart_para.sample_interval).ToOADate();
            TimeSpan ts = TimeSpan.FromSeconds(his_chart_para.interaval_mux * his_chart_para.sample_interval);
            double cnt = 8.64E+11 / ts.Ticks;
            for(n1 = 0; n1 < his_chart_para.vaild_cnt; n1++)
            {
                ChartCurve[n1].SignalPlot.OffsetX = start_tm;
                ChartCurve[n1].SignalPlot.SampleRate = cnt;
                ChartCurve[n1].SignalPlot.MaxRenderIndex = num - 1;
            }
        }
        //这函数只能在case=3的情况下使用
        private void Chart_His_move_reload()
        {
            // Reloads the cache at the current step only when the view has left it. Leaving on the
            // left starts the new cache 2400 steps before the left edge; leaving on the right
            // starts it 4800 steps before the right edge, putting the view in the later part of
            // the new 7200-point window. Example: step 1, cache rows 0 to 7199, right edge at row
            // 7500 gives a new cache from row 2700 to 9899. The sample rate is left as it is since
            // the step does not change.
            bool reload_flag = false;
            DateTime start_curve;
            start_curve = DateTime.FromOADate(formsPlot1.Plot.GetAxisLimits().XMin);
            if(start_curve < his_chart_para.his_start)
                start_curve = his_chart_para.his_start;
            TimeSpan span = start_curve.Subtract(his_chart_para.his_start);
            int start_index = System.Convert.ToInt32(span.TotalSeconds / his_chart_para.sample_interval);
            int start_index_in_dt = 0;
            // start_index is a table-row index, and cache_index_in_dt is a table row too.
            if(start_index < his_chart_para.cache_index_in_dt)
            {
                reload_flag = true;
                if(start_index > 2400 * his_chart_para.interaval_mux)
                {
                    start_index_in_dt = start_index - 2400 * his_chart_para.interaval_mux;
                    start_index_in_dt -= start_index_in_dt % his_chart_para.interaval_mux;
                }
                else
                {
                    start_index_in_dt = 0;
                }
            }
            else
            {
                start_curve = DateTime.FromOADate(formsPlot1.Plot.GetAxisLimits().XMax);
                if(start_curve < his_chart_para.his_start)
                    start_curve = his_chart_para.his_start;
                span = start_curve.Subtract(his_chart_para.his_start);
                start_index = System.Convert.ToInt32(span.TotalSeconds / his_chart_para.sample_interval);
                // The cache covers rows below cache_index_in_dt + cache_qty * step; a right edge
                // at or past that needs new data.
                if(start_index >= his_chart_para.cache_index_in_dt + his_chart_para.cache_qty * his_chart_para.interaval_mux)
                {
                    reload_flag = true;
                    if(start_index > 4800 * his_chart_para.interaval_mux)
                    {
                        start_index_in_dt = start_index - 4800 * his_chart_para.interaval_mux;
                        start_index_in_dt -= start_index_in_dt % his_chart_para.interaval_mux;
                    }
                    else
                    {
                        start_index_in_dt = 0;
                    }
                }
            }
            if(reload_flag)
            {
                //读数据库
                int index, n1;
                int num = 0;
                for(index = start_index_in_dt; index < DevInfo.dt_file_all.Rows.Count; index += his_chart_para.interaval_mux)
                {
                    int index_chn;
                    for(n1 = 0; n1 < his_chart_para.vaild_cnt; n1++)
                    {
                        index_chn = ChartCurve[n1].curve_index;
                        ChartCurve[n1].Values[num] = Convert.ToDouble(DevInfo.dt_file_all.Rows[index][index_chn + 2]);
                    }

                    num++;
                    if(num >= 7200)//有时候会超出
                    {
                        break;
                    }
                }
                his_chart_para.cache_index_in_dt = start_index_in_dt;
                his_chart_para.cache_qty = num;

                // OffsetX moves to the new first row, and MaxRenderIndex hides buffer slots past
                // the new count.
                double start_tm = his_chart_para.his_start.AddSeconds(start_index_in_dt * his_chart_para.sample_interval).ToOADate();
                for(n1 = 0; n1 < his_chart_para.vaild_cnt; n1++)
                {
                    ChartCurve[n1].SignalPlot.OffsetX = start_tm;
                    ChartCurve[n1].SignalPlot.MaxRenderIndex = num - 1;
                }
            }
        }

        /// <summary>
        /// Sets scoll_lock so that setting the scrollbar here does not run the scroll handler and
        /// move the view a second time. The lock is cleared at the end, also when the value did
        /// not change and the handler did not run.
        /// </summary>
        private void scoll_val_update()
        {
            scoll_lock = true;
            // Points visible in a ten-mark view at the current step. Example: 60 s marks, 1 s
            // rows, step 1 give 600.
            int mark_dot_cnt = System.Convert.ToInt32(his_chart_para.mark_interval * 10 / his_chart_para.sample_interval / his_chart_para.interaval_mux);
            int total_cnt = his_chart_para.his_data_total / his_chart_para.interaval_mux;
            // With more points than one view holds, the thumb range is the number of points that
            // can scroll, and the thumb is placed at the current left edge in points, capped at
            // Maximum. Example: 3600 points and a 600-point view give Maximum 3000, and a left
            // edge 1200 s in gives 1200.
            if(total_cnt > mark_dot_cnt)
            {
                hScrollBar1.Minimum = 0;
                hScrollBar1.Maximum = total_cnt - mark_dot_cnt;
                DateTime start_timestamp = DateTime.FromOADate(formsPlot1.Plot.GetAxisLimits().XMin);
                TimeSpan timespan = start_timestamp.Subtract(his_chart_para.his_start);
                int current_pos_cnt = System.Convert.ToInt32(timespan.TotalSeconds / his_chart_para.sample_interval / his_chart_para.interaval_mux);

                if(current_pos_cnt < hScrollBar1.Maximum)
                    hScrollBar1.Value = current_pos_cnt;
                else
                {
                    hScrollBar1.Value = hScrollBar1.Maximum;
                }
            }
            else
            {
                // The whole file fits in the view, so there is nothing to scroll.
                hScrollBar1.Minimum = 0;
                hScrollBar1.Maximum = 0;
                hScrollBar1.Value = 0;
            }
            scoll_lock = false;
        }
        /// <summary>
        /// Changes the seconds per mark in history mode, keeping the anchor time (mid_pos, or the
        /// view centre when it is 0) at the same fraction of the view width, then clamps the view
        /// into the file and syncs the scrollbar. Nothing happens when the interval is unchanged or
        /// history mode is off. For tables over 2400 rows it also picks a step so one view holds
        /// fewer than 4800 points, and re-caches when the step changes.
        /// </summary>
        private void Chart_change_mark(int new_mark_interval, double mid_pos)
        {
            if(his_chart_para.status)
            {
                int tmp;
                double mid_point;
                DateTime start_curve, end_curve;
                if(his_chart_para.his_data_total <= 2400)
                {
                    if(his_chart_para.mark_interval != new_mark_interval)
                    {
                        his_chart_para.mark_interval = new_mark_interval;
                        // Enough tick positions to label the whole file at the new width plus 10,
                        // and never fewer than 500.
                        tmp = System.Convert.ToInt32(his_chart_para.his_end.Subtract(his_chart_para.his_start).TotalSeconds / his_chart_para.mark_interval) + 10;
                        if(tmp < 500)
                            tmp = 500;
                        CharCurve_Label.charCurve_Label_setup(his_chart_para.his_start, his_chart_para.mark_interval, tmp);
                        formsPlot1.Plot.XAxis.ManualTickPositions(CharCurve_Label.pose, CharCurve_Label.label);
                        //这里的xmax,xmin是最大最小时间戳的OADoule形式,和x的刻度无关
                        if(mid_pos == 0)
                            mid_point = (formsPlot1.Plot.GetAxisLimits().XMin + formsPlot1.Plot.GetAxisLimits().XMax) / 2;
                        else
                            mid_point = mid_pos;
                        start_curve = DateTime.FromOADate(mid_point);
                        // New start is the anchor minus the new width times the anchor's fraction
                        // of the old width. Example: view 0 to 600 s, anchor at 150 s (fraction
                        // 0.25), 30 s marks give a 300 s width, so 75 to 375 s.
                        start_curve = start_curve.AddSeconds(-his_chart_para.mark_interval * 10 * (mid_point - formsPlot1.Plot.GetAxisLimits().XMin) / (formsPlot1.Plot.GetAxisLimits().XMax - formsPlot1.Plot.GetAxisLimits().XMin));
                        end_curve = start_curve.AddSeconds(his_chart_para.mark_interval * 10);

                        // Past the end, the view slides back to end at his_end; the start clamp
                        // runs after it, so a file shorter than the view starts at his_start and
                        // ends past his_end.
                        if(his_chart_para.his_end < end_curve)
                        {
                            end_curve = his_chart_para.his_end;
                            start_curve = end_curve.AddSeconds(-his_chart_para.mark_interval * 10);
                        }
                        if(his_chart_para.his_start > start_curve)
                        {
                            start_curve = his_chart_para.his_start;
                            end_curve = start_curve.AddSeconds(his_chart_para.mark_interval * 10);
                        }

                        formsPlot1.Plot.SetAxisLimitsX(start_curve.ToOADate(), end_curve.ToOADate());

                        _ = ChartCurve[0].SignalPlot.GetPointNearestX(0).index;

                        // Syncs the scrollbar to the new view without moving it again, through
                        // scoll_lock.
                        scoll_val_update();
                    }
                }
                else
                {
                    if(his_chart_para.mark_interval != new_mark_interval)
                    {
                        int val1, val2;

                        his_chart_para.mark_interval = new_mark_interval;
                        tmp = System.Convert.ToInt32(his_chart_para.his_end.Subtract(his_chart_para.his_start).TotalSeconds / his_chart_para.mark_interval) + 10;
                        if(tmp < 500)
                            tmp = 500;
                        CharCurve_Label.charCurve_Label_setup(his_chart_para.his_start, his_chart_para.mark_interval, tmp);
                        formsPlot1.Plot.XAxis.ManualTickPositions(CharCurve_Label.pose, CharCurve_Label.label);
                        //这里的xmax,xmin是最大最小时间戳的OADoule形式,和x的刻度无关
                        mid_point = (formsPlot1.Plot.GetAxisLimits().XMin + formsPlot1.Plot.GetAxisLimits().XMax) / 2;
                        if(mid_pos != 0)
                            mid_point = mid_pos;
                        start_curve = DateTime.FromOADate(mid_point);
                        start_curve = start_curve.AddSeconds(-his_chart_para.mark_interval * 10 * (mid_point - formsPlot1.Plot.GetAxisLimits().XMin) / (formsPlot1.Plot.GetAxisLimits().XMax - formsPlot1.Plot.GetAxisLimits().XMin));
                        end_curve = start_curve.AddSeconds(his_chart_para.mark_interval * 10);
                        if(his_chart_para.his_end < end_curve)
                        {
                            end_curve = his_chart_para.his_end;
                            start_curve = end_curve.AddSeconds(-his_chart_para.mark_interval * 10);
                        }
                        if(his_chart_para.his_start > start_curve)
                        {
                            start_curve = his_chart_para.his_start;
                            end_curve = start_curve.AddSeconds(his_chart_para.mark_interval * 10);
                        }

                        formsPlot1.Plot.SetAxisLimitsX(start_curve.ToOADate(), end_curve.ToOADate());

                        _ = ChartCurve[0].SignalPlot.GetPointNearestX(0).index;

                        //显示范围变大，重新读数据库
                        val1 = System.Convert.ToInt32(his_chart_para.mark_interval * 10 / his_chart_para.sample_interval);
                        val2 = val1 / (2400);
                        if(val2 <= 0)
                            val2 = 1;

                        if(val2 != his_chart_para.interaval_mux)//获得合适的取样抽取间隔
                        {
                            // Re-caches at the new step around the view just set.
                            Chart_His_reload(val2);
                        }

                        scoll_val_update();
                    }
                }
            }
        }
        //通道曲线滚动状态下，通道使能有修改
        private void rt_chart_en_reload()
        {
            // Rebuilds the live curves after the enabled-channel set changes while keeping the
            // view: the sample rate, X offset and drawn length of slot 0 are saved and reused,
            // every curve is recreated, and the cached rows from cache_index_in_dt are copied back
            // one per slot. Slot 0 must already hold a signal.
            double sampe_rate = ChartCurve[0].SignalPlot.SampleRate;
            double OffsetX = ChartCurve[0].SignalPlot.OffsetX;
            int max_index = ChartCurve[0].SignalPlot.MaxRenderIndex;
            double x_min = formsPlot1.Plot.GetAxisLimits().XMin;
            double x_max = formsPlot1.Plot.GetAxisLimits().XMax;
            double y_min = formsPlot1.Plot.GetAxisLimits().YMin;
            double y_max = formsPlot1.Plot.GetAxisLimits().YMax;


            // Clearing removes every plottable, the crosshair and any area-analysis span included,
            // so the crosshair is added again.
            formsPlot1.Plot.Clear();
            Crosshair = formsPlot1.Plot.AddCrosshair(0, 0);
            Crosshair.HorizontalLine.IsVisible = false;
            int num_chn = DevInfo.file_patrol_chn;
            if(num_chn > max_curve_cnt)
                num_chn = max_curve_cnt;
            //初始化通道曲线
            int index_chn = -1; //每次下一个，加待对比数据库的index没有下一个需要退出
            int n1, n2;
            int num = 0;
            for(n1 = 0; n1 < num_chn; n1++)
            {
                for(n2 = index_chn + 1; n2 < DevInfo.file_patrol_chn; n2++)
                {
                    if(GlobalVar.chart_para.curve_en[n2])
                    {
                        break;
                    }
                }
                if(n2 == DevInfo.file_patrol_chn)
                {
                    break;
                }
                else
                {
                    index_chn = n2;
                }
                ChartCurve[n1] = new chartCurve();
                ChartCurve[n1].Values = new double[10000];
                ChartCurve[n1].SignalPlot = formsPlot1.Plot.AddSignal(ChartCurve[n1].Values, sampe_rate);
                ChartCurve[n1].SignalPlot.Color = GlobalVar.chart_para.curve_color[index_chn];
                ChartCurve[n1].SignalPlot.Smooth = false;
                ChartCurve[n1].SignalPlot.LineStyle = LineStyle.Solid;
                ChartCurve[n1].SignalPlot.MarkerShape = MarkerShape.none;
                ChartCurve[n1].SignalPlot.OffsetX = OffsetX;
                ChartCurve[n1].SignalPlot.MaxRenderIndex = max_index;
                ChartCurve[n1].curve_index = index_chn;
                num++;
            }

            rt_curve_para.vaild_cnt = num;
            leg = formsPlot1.Plot.Legend();

            //初始化数据
            int num1 = 0;
            // Copies back at most cache_qty rows, the same count as before the rebuild.
            for(n1 = rt_curve_para.cache_index_in_dt; n1 < DevInfo.dt_file_all.Rows.Count; n1++)
            {
                int num2;
                int index2;
                for(num2 = 0; num2 < rt_curve_para.vaild_cnt; num2++)
                {
                    index2 = ChartCurve[num2].curve_index;
                    ChartCurve[num2].Values[num1] = Convert.ToDouble(DevInfo.dt_file_all.Rows[n1][index2 + 2]);
                }
                num1++;
                if(num1 >= rt_curve_para.cache_qty)
                    break;
            }

            // Restores the saved X view; in per-curve mode the Y ranges are reset by
            // universal_pos_handler instead of restored.
            formsPlot1.Plot.SetAxisLimitsX(x_min, x_max);
            if(!DevInfo.file_universal_flag)
            {
                formsPlot1.Plot.SetAxisLimitsY(y_min, y_max);
            }
            else
            {
                universal_pos_handler();
            }
            formsPlot1.Refresh(false, false);
        }
        /// <summary>
        /// History counterpart of rt_chart_en_reload: the same save, clear and rebuild sequence,
        /// with rows copied at the current step from cache_index_in_dt so slot k again stands for
        /// row cache_index_in_dt + k * step.
        /// </summary>
        private void his_chart_en_reload()
        {
            double sampe_rate = ChartCurve[0].SignalPlot.SampleRate;
            double OffsetX = ChartCurve[0].SignalPlot.OffsetX;
            int max_index = ChartCurve[0].SignalPlot.MaxRenderIndex;
            double x_min = formsPlot1.Plot.GetAxisLimits().XMin;
            double x_max = formsPlot1.Plot.GetAxisLimits().XMax;
            double y_min = formsPlot1.Plot.GetAxisLimits().YMin;
            double y_max = formsPlot1.Plot.GetAxisLimits().YMax;


            formsPlot1.Plot.Clear();
            // Resets the Y mode before the signals are added, as Chart_Open_Init does.
            universal_pre_handler();
            Crosshair = formsPlot1.Plot.AddCrosshair(0, 0);
            Crosshair.HorizontalLine.IsVisible = false;

            int num_chn = DevInfo.file_patrol_chn;
            if(num_chn > max_curve_cnt)
                num_chn = max_curve_cnt;
            //初始化通道曲线
            int index_chn = -1; //每次下一个，加待对比数据库的index没有下一个需要退出
            int n1, n2;
            int num = 0;
            for(n1 = 0; n1 < num_chn; n1++)
            {
                for(n2 = index_chn + 1; n2 < DevInfo.file_patrol_chn; n2++)
                {
                    if(GlobalVar.chart_para.curve_en[n2])
                    {
                        break;
                    }
                }
                if(n2 == DevInfo.file_patrol_chn)
                {
                    break;
                }
                else
                {
                    index_chn = n2;
                }
                ChartCurve[n1] = new chartCurve();
                ChartCurve[n1].Values = new double[10000];
                ChartCurve[n1].SignalPlot = formsPlot1.Plot.AddSignal(ChartCurve[n1].Values, sampe_rate);
                ChartCurve[n1].SignalPlot.Color = GlobalVar.chart_para.curve_color[index_chn];
                ChartCurve[n1].SignalPlot.Smooth = false;
                ChartCurve[n1].SignalPlot.LineStyle = LineStyle.Solid;
                ChartCurve[n1].SignalPlot.MarkerShape = MarkerShape.none;
                ChartCurve[n1].SignalPlot.OffsetX = OffsetX;
                ChartCurve[n1].SignalPlot.MaxRenderIndex = max_index;
                ChartCurve[n1].curve_index = index_chn;
                num++;
            }

            his_chart_para.vaild_cnt = num;
            leg = formsPlot1.Plot.Legend();

            //初始化数据
            int num1 = 0;
            for(n1 = his_chart_para.cache_index_in_dt; n1 < DevInfo.dt_file_all.Rows.Count; n1 += his_chart_para.interaval_mux)
            {
                int num2;
                for(num2 = 0; num2 < his_chart_para.vaild_cnt; num2++)
                {
                    int index2 = ChartCurve[num2].curve_index;
                    ChartCurve[num2].Values[num1] = Convert.ToDouble(DevInfo.dt_file_all.Rows[n1][index2 + 2]);
                }
                num1++;
                if(num1 >= his_chart_para.cache_qty)
                    break;
            }

            formsPlot1.Plot.SetAxisLimitsX(x_min, x_max);
            if(!DevInfo.file_universal_flag)
                formsPlot1.Plot.SetAxisLimitsY(y_min, y_max);
            else
            {
                universal_pos_handler();
            }
            formsPlot1.Refresh(false, false);
        }

        /// <summary>
        /// Handles the custom messages: file-open builds the history view, name and enable changes
        /// refresh the list (enable also rebuilds the curves), start-of-recording switches to live
        /// mode, record updates append rows, and the picture and colour messages save or restyle
        /// the plot. Every message is still passed on to base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if(m.Msg == message.MEM_OPEN_FILE_FIN)
            {
                listview_init();
                // Chart_Open_Init reads row 0 and the last row of the table, so it needs a loaded
                // table with at least one row.
                Chart_Open_Init();
                // Pause and resume are disabled while a file is shown.
                his_chart_para.status = true;
                rt_curve_para.status = false;

                实时暂停ToolStripMenuItem.Enabled = false;

            }
            else if(m.Msg == message.MEM_CHAR_UPDATE_NAME)
            {
                listview_init();
            }
            else if(m.Msg == message.MEM_CHAR_UPDATE_EN)
            {
                listview_init();
                //需要对曲线进行优化
                if(his_chart_para.status)
                    his_chart_en_reload();
                else if(rt_curve_para.status)
                    rt_chart_en_reload();
            }
            else if(m.Msg == message.MEM_START_REC_CMD)
            {
                listview_init();
                his_chart_para.status = false;
                rt_patorl_curve_init();
                rt_curve_para.status = true;
                实时暂停ToolStripMenuItem.Enabled = true;
                实时暂停ToolStripMenuItem.Text = "实时暂停";

                // Clears any scroll-back pause so the next update is drawn.
                rt_curve_para.lock_interval = 0;
            }
            else if(m.Msg == message.MEM_REC_UPDATE_CMD)
            {
                // Skips drawing while a scroll-back pause counts down in timer1_Tick; rows that
                // arrive meanwhile are picked up by the next update, which starts reading after
                // the end of the cache.
                if(rt_curve_para.lock_interval == 0)
                    rt_patorl_curve_data_update();
            }
            else if(m.Msg == message.MES_SAVE_PICTURE)
            {
                // Saves to 1.png in the process's current directory.
                formsPlot1.Plot.SaveFig("1.png");
            }
            else if(m.Msg == message.MES_PLOT_COLOR)
            {
                // Same index mapping as in Wid_Chart_Load.
                formsPlot1.Plot.Style(figureBackground: GlobalVar.chart_para.plot_color[0], dataBackground: GlobalVar.chart_para.plot_color[1]);
                formsPlot1.Plot.XAxis.MajorGrid(color: GlobalVar.chart_para.plot_color[2]);
                formsPlot1.Plot.YAxis.MajorGrid(color: GlobalVar.chart_para.plot_color[3]);
                formsPlot1.Plot.XAxis.Color(GlobalVar.chart_para.plot_color[4]);
                formsPlot1.Plot.YAxis.Color(GlobalVar.chart_para.plot_color[5]);
                formsPlot1.Refresh(false, false);
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Span statistics are computed once on release rather than on every drag step.
        /// </summary>
        private void formsPlot1_MouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
            if(isSpanDrag)
            {
                span_label_display();
                isSpanDrag = false;
            }
        }

        /// <summary>
        /// Starts live mode from the rows already in the table: derives the sample interval and
        /// mark width, rebuilds one signal per enabled channel, copies at most the last 7200 rows,
        /// and sets the view at the start or on the latest ten marks. The step stays 1 in live
        /// mode.
        /// </summary>
        private void rt_patorl_curve_init()
        {
            rt_curve_para.status = true;
            rt_curve_para.cache_qty = 0;
            rt_curve_para.cache_index_in_dt = 0;
            rt_curve_para.interaval_mux = 1;
            rt_curve_para.vaild_cnt = 0;
            // Collection interval codes 0 to 4 map to 0.1, 0.5, 1, 2 and 5 s; any other code is
            // taken as 1 s.
            if(Data_Acquisition.collect_interval == 0)
                rt_curve_para.sample_interval = 0.1;
            else if(Data_Acquisition.collect_interval == 1)
                rt_curve_para.sample_interval = 0.5;
            else if(Data_Acquisition.collect_interval == 2)
                rt_curve_para.sample_interval = 1.0;
            else if(Data_Acquisition.collect_interval == 3)
                rt_curve_para.sample_interval = 2.0;
            else if(Data_Acquisition.collect_interval == 4)
                rt_curve_para.sample_interval = 5.0;
            else
                rt_curve_para.sample_interval = 1.0;

            // For sub-second intervals a mark spans grid_seconds (at least 5) worth of samples;
            // from 1 s up a mark is 20 samples. Example: 0.1 s with 5 s gives 50 samples and 5 s
            // per mark; 2 s gives 20 samples and 40 s per mark.
            if(rt_curve_para.grid_seconds < 5)
                rt_curve_para.grid_seconds = 5;
            if(rt_curve_para.sample_interval < 1.0)
            {
                rt_curve_para.mark_dot_cnt = System.Convert.ToInt32(rt_curve_para.grid_seconds / rt_curve_para.sample_interval);
            }
            else
            {
                rt_curve_para.mark_dot_cnt = 20;
            }

            rt_curve_para.mark_interval = System.Convert.ToInt32(rt_curve_para.mark_dot_cnt * rt_curve_para.interaval_mux * rt_curve_para.sample_interval);

            // Every slot is first marked hidden; the loop below marks only the rebuilt ones
            // visible.
            for(int i = 0; i < max_curve_cnt; i++)
                ChartCurve[i].curve_visiable = false;

            formsPlot1.Plot.Clear();
            universal_pre_handler();

            // Samples per day, as in Chart_Open_Init. Example: 0.5 s gives 172800.
            double sampe_rate = 8.64E+11 / TimeSpan.FromSeconds(rt_curve_para.sample_interval).Ticks;       //时间戳要备份最初值，不能经常变化。

            DateTime start_tm;
            // Column 1 holds the row time here; an empty table starts at the current time, and a
            // table of 7200 rows or more starts at the first of its last 7200 rows.
            if(DevInfo.dt_file_all.Rows.Count == 0)
                start_tm = DateTime.Now;
            else if(DevInfo.dt_file_all.Rows.Count < 7200)
                start_tm = Convert.ToDateTime(DevInfo.dt_file_all.Rows[0][1]);
            else
                start_tm = Convert.ToDateTime(DevInfo.dt_file_all.Rows[DevInfo.dt_file_all.Rows.Count - 7200][1]);

            int num_chn = DevInfo.file_patrol_chn;
            if(num_chn > max_curve_cnt)
                num_chn = max_curve_cnt;
            //初始化通道曲线
            int index_chn = -1; //每次下一个，加待对比数据库的index没有下一个需要退出
            int n1, n2;
            int num = 0;
            for(n1 = 0; n1 < num_chn; n1++)
            {
                for(n2 = index_chn + 1; n2 < DevInfo.file_patrol_chn; n2++)
                {
                    if(GlobalVar.chart_para.curve_en[n2])
                    {
                        break;
                    }
                }
                if(n2 == DevInfo.file_patrol_chn)
                {
                    break;
                }
                else
                {
                    index_chn = n2;
                }
                ChartCurve[n1].Values = new double[10000];
                ChartCurve[n1].SignalPlot = formsPlot1.Plot.AddSignal(ChartCurve[n1].Values, sampe_rate);
                ChartCurve[n1].SignalPlot.Color = GlobalVar.chart_para.curve_color[index_chn];
                ChartCurve[n1].SignalPlot.Smooth = false;
                ChartCurve[n1].SignalPlot.LineStyle = LineStyle.Solid;
                ChartCurve[n1].SignalPlot.MarkerShape = MarkerShape.none;
                ChartCurve[n1].SignalPlot.OffsetX = start_tm.ToOADate();
                ChartCurve[n1].SignalPlot.MinRenderIndex = 0;
                // Drawn length until the next rt_patorl_curve_data_update sets it from cache_qty.
                ChartCurve[n1].SignalPlot.MaxRenderIndex = 100;
                ChartCurve[n1].curve_index = index_chn;
                ChartCurve[n1].curve_visiable = true;
                num++;
            }
            rt_curve_para.vaild_cnt = num;

            // Fewer than 7200 rows: copy them all from slot 0; otherwise copy the last 7200 and
            // record where they start.
            if(DevInfo.dt_file_all.Rows.Count < 7200)
            {
                for(n1 = 0; n1 < DevInfo.dt_file_all.Rows.Count; n1++)
                {
                    for(n2 = 0; n2 < num; n2++)
                    {
                        index_chn = ChartCurve[n2].curve_index;
                        ChartCurve[n2].Values[n1] = Convert.ToDouble(DevInfo.dt_file_all.Rows[n1][index_chn + 2]);
                    }
                }
                rt_curve_para.cache_qty = DevInfo.dt_file_all.Rows.Count;
            }
            else
            {
                int index_start = DevInfo.dt_file_all.Rows.Count - 7200;
                for(n1 = index_start; n1 < DevInfo.dt_file_all.Rows.Count; n1++)
                {
                    for(n2 = 0; n2 < num; n2++)
                    {
                        index_chn = ChartCurve[n2].curve_index;
                        ChartCurve[n2].Values[n1 - index_start] = Convert.ToDouble(DevInfo.dt_file_all.Rows[n1][index_chn + 2]);
                    }
                }
                start_tm = Convert.ToDateTime(DevInfo.dt_file_all.Rows[index_start][1]);
                rt_curve_para.cache_index_in_dt = index_start;
                rt_curve_para.cache_qty = 7200;
            }

            // Y from -20 to 30 by default; universal_pos_handler below replaces it in per-curve
            // mode.
            formsPlot1.Plot.SetAxisLimits(xMin: null, xMax: null, yMin: -20, yMax: 30);

            CharCurve_Label.charCurve_Label_setup(start_tm, rt_curve_para.mark_interval, 1100);

            formsPlot1.Plot.XAxis.ManualTickPositions(CharCurve_Label.pose, CharCurve_Label.label);
            formsPlot1.Plot.SetAxisLimits(xMin: start_tm.ToOADate(), xMax: start_tm.AddSeconds(rt_curve_para.mark_interval * 10).ToOADate());


            rt_curve_para.start = start_tm;
            // Under 150 cached points the view shows ten marks from the start; otherwise it shows
            // the ten marks ending at the last row's time.
            if(rt_curve_para.cache_qty < 150)
                rt_curve_para.end = start_tm.AddSeconds(rt_curve_para.mark_interval * 10);
            else
            {
                DateTime end_end = Convert.ToDateTime(DevInfo.dt_file_all.Rows[DevInfo.dt_file_all.Rows.Count - 1][1]);
                rt_curve_para.end = end_end;
                formsPlot1.Plot.SetAxisLimits(xMin: end_end.AddSeconds(-rt_curve_para.mark_interval * 10).ToOADate(), xMax: end_end.ToOADate());
            }
            Crosshair = formsPlot1.Plot.AddCrosshair(0, 0);

            universal_pos_handler();
            formsPlot1.Refresh(false, false);
        }

        /// <summary>
        /// Appends rows added to the table since the last call and moves the live view to the
        /// newest ten marks; it does nothing outside live mode. New rows start at cache_index_in_dt
        /// + cache_qty. If the cache would pass 9000 points it is refilled from the last 7200 rows,
        /// so the 10000-slot buffers never overflow; otherwise the rows are appended and, from 7200
        /// points on, only the newest 7200 are drawn.
        /// </summary>
        private void rt_patorl_curve_data_update()
        {
            if(!rt_curve_para.status)
                return;

            int start_cell_in_db = (rt_curve_para.cache_index_in_dt + rt_curve_para.cache_qty) * rt_curve_para.interaval_mux;
            if(start_cell_in_db < DevInfo.dt_file_all.Rows.Count)
            {
                int thiscnt = (DevInfo.dt_file_all.Rows.Count - start_cell_in_db) / rt_curve_para.interaval_mux;
                // Refill: the cache restarts at row Count - 7200, its start time is read from that
                // row, and its end is taken as 7200 intervals later.
                if(rt_curve_para.cache_qty + thiscnt > 9000)
                {
                    //这种条件下，取尾部7200点来画图
                    thiscnt = (DevInfo.dt_file_all.Rows.Count) / rt_curve_para.interaval_mux;
                    int start_cell = (thiscnt - 7200) * rt_curve_para.interaval_mux;
                    rt_curve_para.cache_qty = 0;
                    for(int index_dt = start_cell; index_dt < DevInfo.dt_file_all.Rows.Count; index_dt += rt_curve_para.interaval_mux)
                    {
                        int chn_num;
                        for(int n1 = 0; n1 < rt_curve_para.vaild_cnt; n1++)
                        {
                            chn_num = ChartCurve[n1].curve_index;
                            ChartCurve[n1].Values[rt_curve_para.cache_qty] = Convert.ToDouble(DevInfo.dt_file_all.Rows[index_dt][chn_num + 2]);
                        }
                        rt_curve_para.cache_qty++;
                    }
                    rt_curve_para.cache_index_in_dt = start_cell;
                    rt_curve_para.start = Convert.ToDateTime(DevInfo.dt_file_all.Rows[start_cell]["SampleTime"]);
                    rt_curve_para.end = rt_curve_para.start.AddSeconds(7200 * rt_curve_para.sample_interval * rt_curve_para.interaval_mux);

                    for(int n1 = 0; n1 < rt_curve_para.vaild_cnt; n1++)
                    {
                        ChartCurve[n1].SignalPlot.MinRenderIndex = 0;
                        ChartCurve[n1].SignalPlot.MaxRenderIndex = 7199;
                        ChartCurve[n1].SignalPlot.OffsetX = rt_curve_para.start.ToOADate();
                    }
                    CharCurve_Label.charCurve_Label_setup(rt_curve_para.start, rt_curve_para.mark_interval, 1100);
                    formsPlot1.Plot.XAxis.ManualTickPositions(CharCurve_Label.pose, CharCurve_Label.label);
                    formsPlot1.Plot.SetAxisLimitsX(rt_curve_para.end.AddSeconds(-rt_curve_para.mark_interval * 10).ToOADate(), rt_curve_para.end.ToOADate());

                    hScrollBar1.Maximum = 7199;
                    // When this changes the value, hScrollBar1_ValueChanged runs (scoll_lock is
                    // not set here) and places the view from start plus Value intervals; since
                    // Value equals Maximum no scroll-back pause starts.
                    hScrollBar1.Value = 7199;
                }
                else//只读加点
                {
                    // Append: one slot per new row.
                    for(int index_dt = start_cell_in_db; index_dt < DevInfo.dt_file_all.Rows.Count; index_dt += rt_curve_para.interaval_mux)
                    {
                        int chn_num;

                        for(int n1 = 0; n1 < rt_curve_para.vaild_cnt; n1++)
                        {
                            chn_num = ChartCurve[n1].curve_index;
                            ChartCurve[n1].Values[rt_curve_para.cache_qty] = Convert.ToDouble(DevInfo.dt_file_all.Rows[index_dt][chn_num + 2]);
                        }
                        rt_curve_para.cache_qty++;
                    }
                    // From 7200 points on only the newest 7200 are drawn, and the view ends at
                    // start plus cache_qty intervals.
                    if(rt_curve_para.cache_qty >= 7200)
                    {
                        for(int n1 = 0; n1 < rt_curve_para.vaild_cnt; n1++)
                        {
                            ChartCurve[n1].SignalPlot.MinRenderIndex = rt_curve_para.cache_qty - 7200;
                            ChartCurve[n1].SignalPlot.MaxRenderIndex = rt_curve_para.cache_qty - 1;
                        }

                        hScrollBar1.Maximum = 7199;
                        hScrollBar1.Value = 7199;
                        rt_curve_para.end = rt_curve_para.start.AddSeconds(rt_curve_para.cache_qty * rt_curve_para.sample_interval * rt_curve_para.interaval_mux);
                        formsPlot1.Plot.SetAxisLimitsX(rt_curve_para.end.AddSeconds(-rt_curve_para.mark_interval * 10).ToOADate(), rt_curve_para.end.ToOADate());
                    }
                    else
                    {
                        //这种情况还没有显示10个mark的样子
                        for(int n1 = 0; n1 < rt_curve_para.vaild_cnt; n1++)
                        {
                            ChartCurve[n1].SignalPlot.MinRenderIndex = 0;
                            ChartCurve[n1].SignalPlot.MaxRenderIndex = rt_curve_para.cache_qty - 1;
                        }

                        // Example: 1 s interval, 20 samples per mark, 250 points give a thumb
                        // range of 50 and a view from 50 to 250 s after the start.
                        if(rt_curve_para.cache_qty > rt_curve_para.mark_dot_cnt * 10)
                        {
                            hScrollBar1.Maximum = rt_curve_para.cache_qty - rt_curve_para.mark_dot_cnt * 10;
                            hScrollBar1.Value = rt_curve_para.cache_qty - rt_curve_para.mark_dot_cnt * 10;
                            rt_curve_para.end = rt_curve_para.start.AddSeconds(rt_curve_para.cache_qty * rt_curve_para.sample_interval * rt_curve_para.interaval_mux);
                            formsPlot1.Plot.SetAxisLimitsX(rt_curve_para.end.AddSeconds(-10 * rt_curve_para.mark_interval).ToOADate(), rt_curve_para.end.ToOADate());
                        }
                        else
                        {
                            //初期的情况。
                            hScrollBar1.Maximum = hScrollBar1.Value = 0;
                            formsPlot1.Plot.SetAxisLimitsX(rt_curve_para.start.ToOADate(), rt_curve_para.start.AddSeconds(10 * rt_curve_para.mark_interval).ToOADate());
                        }
                    }
                }
            }
            Fix_Axis_Label();
            formsPlot1.Refresh(false, false);
        }

        /// <summary>
        /// Moves the view when the user scrolls. The thumb counts points from the mode's start at
        /// its step, so the new left edge is start + value * interval * step and the view stays ten
        /// marks wide. In live mode a thumb left of Maximum pauses updates; in history mode the
        /// cache is reloaded if the view has left it. Labels are refreshed and scoll_lock cleared
        /// in every case.
        /// </summary>
        private void hScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            if(!scoll_lock)
            {
                span_init(false);
                DateTime start_new;
                if(rt_curve_para.status)
                {
                    start_new = rt_curve_para.start;
                    start_new = start_new.AddSeconds(hScrollBar1.Value * rt_curve_para.sample_interval * rt_curve_para.interaval_mux);
                    formsPlot1.Plot.SetAxisLimitsX(start_new.ToOADate(), start_new.AddSeconds(10 * rt_curve_para.mark_interval).ToOADate());
                    // 10 ticks of the 500 ms timer1, about 5 s; each further scroll restarts the
                    // count.
                    if(hScrollBar1.Value < hScrollBar1.Maximum)
                        rt_curve_para.lock_interval = 10;
                }
                else if(his_chart_para.status)
                {
                    start_new = his_chart_para.his_start;
                    start_new = start_new.AddSeconds(hScrollBar1.Value * his_chart_para.sample_interval * his_chart_para.interaval_mux);
                    formsPlot1.Plot.SetAxisLimitsX(start_new.ToOADate(), start_new.AddSeconds(10 * his_chart_para.mark_interval).ToOADate());
                    Chart_His_move_reload();
                }
            }
            Fix_Axis_Label();
            formsPlot1.Refresh(false, false);
            scoll_lock = false;
        }

        /// <summary>
        /// With the button up, moves the crosshair to the pointer and writes each curve's value at
        /// that time into its legend label; with the button down in per-curve mode, drags the
        /// selected curves' Y ranges by the vertical distance moved.
        /// </summary>
        private void formsPlot1_MouseMove(object sender, MouseEventArgs e)
        {
            if(isSpanDrag) return;

            Pixel mousePixel = new Pixel(e.X, e.Y);
            (double mouseX, double mouseY) = formsPlot1.GetMouseCoordinates();
            // Only the vertical line is shown, and its X is formatted as a time of day.
            Crosshair.X = formsPlot1.Plot.GetCoordinateX(mousePixel.X);
            Crosshair.Y = mouseY;
            Crosshair.IsVisibleY = false;
            Crosshair.IsDateTimeX = true;
            Crosshair.StringFormatX = "HH:mm:ss";
            int chart_num = 0;

            if(!isMouseDown)
            {
                if(rt_curve_para.status)
                    chart_num = rt_curve_para.vaild_cnt;
                else if(his_chart_para.status)
                {
                    // Shows tenths of a second when the history interval is not a whole number of
                    // seconds.
                    if(his_chart_para.sample_interval != (int)(his_chart_para.sample_interval))
                        Crosshair.StringFormatX = "HH:mm:ss.f";
                    chart_num = his_chart_para.vaild_cnt;
                }

                int index;
                for(index = 0; index < chart_num; index++)
                {
                    if(ChartCurve[index] != null && ChartCurve[index].SignalPlot != null)
                    {
                        // Nearest cached slot to the crosshair time, read straight from the
                        // buffer.
                        int num = ChartCurve[index].SignalPlot.GetPointNearestX(Crosshair.X).index;
                        double val = ChartCurve[index].Values[num];
                        // Values at 90 percent of float.MaxValue or above show as --; in
                        // shared-unit mode values above 3000 show as OL and exactly -300 shows as
                        // --. Other values use the decimal format for the file or, in per-curve
                        // mode, for the channel.
                        if(val >= float.MaxValue * 0.9)
                            ChartCurve[index].SignalPlot.Label = "CH" + (ChartCurve[index].curve_index + 1).ToString() + ": --";
                        else if(val > 3000 && !DevInfo.file_universal_flag)
                            ChartCurve[index].SignalPlot.Label = "CH" + (ChartCurve[index].curve_index + 1).ToString() + ": OL";
                        else if(val == -300 && !DevInfo.file_universal_flag)
                            ChartCurve[index].SignalPlot.Label = "CH" + (ChartCurve[index].curve_index + 1).ToString() + ": --";
                        else
                        {
                            if(!DevInfo.file_universal_flag)
                            {
                                ChartCurve[index].SignalPlot.Label = "CH" + (ChartCurve[index].curve_index + 1).ToString() + ":" + val.ToString(DevInfo.dot_str[DevInfo.file_patorl_Dot]);
                            }
                            else
                            {
                                ChartCurve[index].SignalPlot.Label = "CH" + (ChartCurve[index].curve_index + 1).ToString() + ":" + val.ToString(DevInfo.dot_str[DevInfo.file_universal_dot[ChartCurve[index].curve_index]]);
                            }
                        }
                    }
                }
                formsPlot1.Refresh(false, false);
            }
            if(isMouseDown)
            {
                if(DevInfo.file_universal_flag)
                {
                    // Fraction of the plot height moved since the last event; positive when moving
                    // down.
                    double shift = (double)(e.Y - previousLocation.Y) / formsPlot1.Plot.Height;
                    previousLocation = e.Location;
                    int chn_index;
                    if(listView1.SelectedItems.Count <= 1)
                    {
                        chn_index = listview_get_select();
                        double ChartCurve_max = ChartCurve[chn_index].get_ymax();
                        double ChartCurve_min = ChartCurve[chn_index].get_ymin();
                        if(shift != 0)
                        {
                            // Both bounds rise by that fraction of the range, so the curve moves
                            // down with the pointer. Example: 0..100 on a 500 px plot dragged 50
                            // px down gives 0.1, so 10..110.
                            shift = (ChartCurve_max - ChartCurve_min) * shift;
                            ChartCurve_max += shift;
                            ChartCurve_min += shift;
                            ChartCurve[chn_index].yAsix_set_val(ChartCurve_min, ChartCurve_max);
                            formsPlot1.Plot.YAxis.ManualTickPositions(ChartCurve[chn_index].yPose, ChartCurve[chn_index].yLabel);
                            formsPlot1.Refresh(false, false);
                        }
                    }
                    else
                    {
                        // Each selected curve moves by the same fraction of its own range, the row
                        // index serving as the slot.
                        for(int i = 0; i < listView1.SelectedItems.Count; i++)
                        {
                            chn_index = listView1.SelectedItems[i].Index;
                            double ChartCurve_max = ChartCurve[chn_index].get_ymax();
                            double ChartCurve_min = ChartCurve[chn_index].get_ymin();
                            double chn_shift = (ChartCurve_max - ChartCurve_min) * shift;
                            ChartCurve_max += chn_shift;
                            ChartCurve_min += chn_shift;
                            ChartCurve[chn_index].yAsix_set_val(ChartCurve_min, ChartCurve_max);
                            formsPlot1.Plot.YAxis.ManualTickPositions(ChartCurve[chn_index].yPose, ChartCurve[chn_index].yLabel);
                        }
                        formsPlot1.Refresh(false, false);
                    }
                }
            }

        }

        /// <summary>
        /// The legend is shown only while the pointer is over the plot.
        /// </summary>
        private void formsPlot1_MouseEnter(object sender, EventArgs e)
        {
            Crosshair.IsVisible = true;
            leg.IsVisible = true;
        }

        /// <summary>
        /// Also clears isMouseDown, so re-entering the plot starts in crosshair mode.
        /// </summary>
        private void formsPlot1_MouseLeave(object sender, EventArgs e)
        {
            Crosshair.IsVisible = false;
            leg.IsVisible = false;
            isMouseDown = false;
        }

        /// <summary>
        /// Two-click editor for the X mark width: the first click enables the number box and
        /// relabels the button, the second reads, applies and disables it. History mode clamps to
        /// 15..mark_interval_max and rounds down to a multiple of 15 (example: 100 gives 90). Live
        /// mode with a sub-second interval edits grid_seconds instead and restarts live mode with
        /// it. Otherwise the click does nothing.
        /// </summary>
        private void btn_axis_set_Click(object sender, EventArgs e)
        {
            if(his_chart_para.status)
            {
                if(!numericUpDown_axis_mux.Enabled)
                {
                    btn_axis_set.Text = "确定";
                    numericUpDown_axis_mux.Enabled = true;
                }
                else
                {
                    btn_axis_set.Text = "编辑";
                    numericUpDown_axis_mux.Enabled = false;
                    numericUpDown_axis_mux.Minimum = 15;
                    try
                    {
                        int mark_interval_new = System.Convert.ToInt32(numericUpDown_axis_mux.Value);
                        if(mark_interval_new > his_chart_para.mark_interval_max)
                            mark_interval_new = his_chart_para.mark_interval_max;
                        else if(mark_interval_new <= 15)
                            mark_interval_new = 15;
                        mark_interval_new /= 15;
                        mark_interval_new *= 15;
                        numericUpDown_axis_mux.Value = mark_interval_new;
                        Chart_change_mark(mark_interval_new, 0);
                        formsPlot1.Refresh(false, false);
                    }
                    catch { }
                }
            }
            else if(rt_curve_para.status && rt_curve_para.sample_interval < 1.0)
            {
                if(!numericUpDown_axis_mux.Enabled)
                {
                    btn_axis_set.Text = "确定";
                    numericUpDown_axis_mux.Enabled = true;
                    // Live mode allows 5 s, below the history floor of 15.
                    numericUpDown_axis_mux.Minimum = 5;
                    numericUpDown_axis_mux.Value = rt_curve_para.grid_seconds;
                }
                else
                {
                    btn_axis_set.Text = "编辑";
                    numericUpDown_axis_mux.Enabled = false;
                    try
                    {
                        int val = System.Convert.ToInt32(numericUpDown_axis_mux.Value);
                        if(val <= 1)
                            val = 1;
                        rt_curve_para.grid_seconds = val;
                        // Re-initialising recomputes mark_dot_cnt from grid_seconds; the update
                        // then draws the cached rows at the new width.
                        rt_patorl_curve_init();
                        rt_patorl_curve_data_update();

                    }
                    catch { }
                }

            }
        }

        /// <summary>
        /// Fits Y to the data in view. Shared mode uses ScottPlot's AxisAutoY; per-curve mode takes
        /// the selected curve's data range in the current X span and gives that curve its own range
        /// with half the data height of margin on each side. Example: data 20..30 gives 15..35.
        /// </summary>
        private void 最佳纵坐标ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(!DevInfo.file_universal_flag)
            {
                formsPlot1.Plot.AxisAutoY();
            }
            else
            {
                int chn_index = 0;
                var SelectedItem = listView1.SelectedItems;
                if(SelectedItem != null && SelectedItem.Count > 0)
                    chn_index = SelectedItem[0].Index;
                if(his_chart_para.status)
                {
                    if(chn_index >= his_chart_para.vaild_cnt)
                        chn_index = 0;
                }
                else
                {
                    if(chn_index >= rt_curve_para.vaild_cnt)
                        chn_index = 0;
                }

                (double y1, double y2) = ChartCurve[chn_index].SignalPlot.GetYDataRange(formsPlot1.Plot.GetAxisLimits().XMin, formsPlot1.Plot.GetAxisLimits().XMax);

                // A maximum at 90 percent of float.MaxValue or above is treated as no data, and
                // the range is left unchanged.
                if(y2 >= float.MaxValue * 0.9)
                    return;

                double max_new;
                double min_new;
                // Flat data: zero gives 0..1, otherwise the range runs from half to one and a half
                // times the value, ordered for negatives. Example: -10 gives -15..-5.
                if(y2 <= y1)
                {
                    if(y1 == 0)
                    {
                        min_new = 0;
                        max_new = 1;
                    }
                    else if(y1 > 0)
                    {
                        min_new = y1 / 2;
                        max_new = y1 * 3 / 2;
                    }
                    else
                    {
                        max_new = y1 / 2;
                        min_new = y1 + y1 / 2;
                    }
                }
                else
                {
                    min_new = y1 - (y2 - y1) / 2;
                    max_new = y2 + (y2 - y1) / 2;
                }
                ChartCurve[chn_index].yAsix_set_val(min_new, max_new);
                formsPlot1.Plot.YAxis.ManualTickPositions(ChartCurve[chn_index].yPose, ChartCurve[chn_index].yLabel);
                if(GlobalVar.language)
                    formsPlot1.Plot.YAxis.Label("单位:" + DevInfo.unit_str[DevInfo.file_universal_UINT[ChartCurve[chn_index].curve_index]], GlobalVar.chart_para.curve_color[ChartCurve[chn_index].curve_index]);
                else
                    formsPlot1.Plot.YAxis.Label("Unit:" + DevInfo.unit_str[DevInfo.file_universal_UINT[ChartCurve[chn_index].curve_index]], GlobalVar.chart_para.curve_color[ChartCurve[chn_index].curve_index]);
                formsPlot1.Plot.YAxis.Color(GlobalVar.chart_para.curve_color[ChartCurve[chn_index].curve_index]);

            }
            formsPlot1.Refresh(false, false);

        }

        /// <summary>
        /// Saves the plot as PNG to a path the user picks; a cancelled dialog saves nothing.
        /// </summary>
        private void 保存图片ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "PNG File|*.PNG";
            DialogResult res = dlg.ShowDialog();

            if(res == DialogResult.OK)
            {
                formsPlot1.Plot.SaveFig(dlg.FileName);
            }
        }

        /// <summary>
        /// Opens the channel-enable dialog; on OK the list and the active mode's curves are
        /// rebuilt. The dialog is disposed in both cases.
        /// </summary>
        private void btn_chn_en_Click(object sender, EventArgs e)
        {
            chnEn frm = new chnEn();
            if(frm.ShowDialog() == DialogResult.OK)
            {
                listview_init();
                if(his_chart_para.status)
                {
                    his_chart_en_reload();
                }
                else if(rt_curve_para.status)
                {
                    rt_chart_en_reload();
                }
            }
            frm.Dispose();
        }

        /// <summary>
        /// On OK only the list is refreshed; legend labels are rewritten on the next mouse move.
        /// </summary>
        private void btn_chn_name_Click(object sender, EventArgs e)
        {
            ChnName frm = new ChnName();

            if(frm.ShowDialog() == DialogResult.OK)
            {
                listview_init();
            }
            frm.Dispose();
        }

        /// <summary>
        /// Pause and resume for live mode while collection runs (data_collect_start): pausing
        /// switches to a history view of the table as collected so far, and resuming rebuilds live
        /// mode and draws the newest rows at once.
        /// </summary>
        private void btn_rt_stop_Click(object sender, EventArgs e)
        {
            if(data_collect_start)
            {
                if(rt_curve_para.status)
                {
                    rt_curve_para.status = false;
                    his_chart_para.status = true;
                    Chart_Open_Init();
                    实时暂停ToolStripMenuItem.Text = "实时恢复";
                }
                else if(his_chart_para.status)
                {
                    rt_curve_para.status = true;
                    his_chart_para.status = false;
                    rt_patorl_curve_init();
                    rt_patorl_curve_data_update();
                    实时暂停ToolStripMenuItem.Text = "实时暂停";
                }
            }
        }

        /// <summary>
        /// Hidden test button: shifts the Y limits up by 2 percent of their height. Example: 0..50
        /// becomes 1..51.
        /// </summary>
        private void btn_Test_Click(object sender, EventArgs e)
        {
            double speed = 0.02;
            double ymax = formsPlot1.Plot.GetAxisLimits().YMax;
            double ymin = formsPlot1.Plot.GetAxisLimits().YMin;
            speed = (ymax - ymin) * speed;
            ymax += speed;
            ymin += speed;
            formsPlot1.Plot.SetAxisLimitsY(ymin, ymax);
            formsPlot1.Refresh(false, false);
        }

        /// <summary>
        /// Only flags the drag; statistics wait for MouseUp.
        /// </summary>
        private void vSpan_Dragged(object sender, EventArgs e)
        {
            isSpanDrag = true;
        }
        /// <summary>
        /// Acts only on a single selection, which becomes the curve whose ticks, unit and colour
        /// the Y axis shows; universal_pos_handler also resets every active curve's range.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(listView1.SelectedItems.Count == 1)
            {
                universal_pos_handler();
                formsPlot1.Refresh(false, false);
            }
        }


        /// <summary>
        /// In shared mode the vertical lock is lifted so ScottPlot's own drag can pan Y; the wheel
        /// below the X axis sets it again.
        /// </summary>
        private void formsPlot1_MouseDown(object sender, MouseEventArgs e)
        {
            isMouseDown = true;
            previousLocation = e.Location;
            if(!DevInfo.file_universal_flag && formsPlot1.Configuration.LockVerticalAxis)
            {
                formsPlot1.Configuration.LockVerticalAxis = false;
                formsPlot1.Refresh(false, false);
            }
        }

        /// <summary>
        /// Two-click editor for the Y range. Per-curve mode: the first click fills the boxes with
        /// the selected curve's range in the channel's decimals; the second applies the parsed min
        /// and max to the selected curves, or with All checked to every curve and to
        /// GlobalVar.chart_para.Ymax and Ymin for every channel. Shared mode edits the plot's
        /// limits. A max not above the min, or text that fails to parse, leaves the ranges
        /// unchanged.
        /// </summary>
        private void btn_yasix_update_Click(object sender, EventArgs e)
        {
            if(DevInfo.file_universal_flag)
            {
                if(his_chart_para.status || rt_curve_para.status)
                {
                    int chn_index = listview_get_select();

                    if(!txt_Ymin.Enabled)
                    {
                        btn_yasix_update.Text = "确定";
                        txt_Ymin.Enabled = true;
                        txt_Ymax.Enabled = true;
                        checkBox_All.Enabled = true;
                        checkBox_All.Checked = false;
                        string inputType = DevInfo.dot_str[DevInfo.file_universal_dot[ChartCurve[chn_index].curve_index]];
                        txt_Ymax.Text = ChartCurve[chn_index].get_ymax().ToString(inputType);
                        txt_Ymin.Text = ChartCurve[chn_index].get_ymin().ToString(inputType);
                    }
                    else
                    {
                        btn_yasix_update.Text = "编辑";
                        txt_Ymin.Enabled = false;
                        txt_Ymax.Enabled = false;
                        checkBox_All.Enabled = false;
                        try
                        {
                            double ymax = Convert.ToDouble(txt_Ymax.Text);
                            double ymin = Convert.ToDouble(txt_Ymin.Text);
                            if(ymax > ymin)
                            {
                                if(checkBox_All.Checked)
                                {
                                    int i;
                                    int chn_cnt;
                                    if(his_chart_para.status)
                                        chn_cnt = his_chart_para.vaild_cnt;
                                    else
                                        chn_cnt = rt_curve_para.vaild_cnt;
                                    for(i = 0; i < chn_cnt; i++)
                                    {
                                        ChartCurve[i].yAsix_set_val(ymin, ymax);
                                    }
                                    for(i = 0; i < DevInfo.file_patrol_chn; i++)
                                    {
                                        GlobalVar.chart_para.Ymax[i] = ymax;
                                        GlobalVar.chart_para.Ymin[i] = ymin;
                                    }
                                }
                                else
                                {
                                    if(listView1.SelectedItems.Count <= 1)
                                        ChartCurve[chn_index].yAsix_set_val(ymin, ymax);
                                    else
                                    {
                                        for(int i = 0; i < listView1.SelectedItems.Count; i++)
                                        {
                                            chn_index = listView1.SelectedItems[i].Index;
                                            ChartCurve[chn_index].yAsix_set_val(ymin, ymax);
                                        }
                                    }
                                }
                                // The axis ticks follow chn_index, which after the multi-select
                                // loop is the last selected row.
                                formsPlot1.Plot.YAxis.ManualTickPositions(ChartCurve[chn_index].yPose, ChartCurve[chn_index].yLabel);
                                formsPlot1.Refresh(false, false);
                            }
                        }
                        catch
                        { }
                    }
                }

            }
            else
            {
                if(his_chart_para.status || rt_curve_para.status)
                {
                    // All applies only in per-curve mode.
                    checkBox_All.Visible = false;
                    int chn_index = listview_get_select();

                    if(!txt_Ymin.Enabled)
                    {
                        btn_yasix_update.Text = "确定";
                        txt_Ymin.Enabled = true;
                        txt_Ymax.Enabled = true;
                        string inputType = DevInfo.dot_str[DevInfo.file_patorl_Dot];
                        txt_Ymax.Text = formsPlot1.Plot.GetAxisLimits().YMax.ToString(inputType);
                        txt_Ymin.Text = formsPlot1.Plot.GetAxisLimits().YMin.ToString(inputType);
                    }
                    else
                    {
                        btn_yasix_update.Text = "编辑";
                        txt_Ymin.Enabled = false;
                        txt_Ymax.Enabled = false;
                        checkBox_All.Enabled = false;
                        try
                        {
                            double ymax = Convert.ToDouble(txt_Ymax.Text);
                            double ymin = Convert.ToDouble(txt_Ymin.Text);
                            if(ymax > ymin)
                            {
                                formsPlot1.Plot.SetAxisLimitsY(ymin, ymax);
                                formsPlot1.Refresh(false, false);
                            }
                        }
                        catch
                        { }
                    }
                }

            }

        }

        /// <summary>
        /// Shows or hides the area-analysis span. Showing adds a new annotation at the view's top
        /// left and a new draggable span over the middle fifth of the view (example: view 0..100
        /// gives 40..60); hiding only makes them invisible and unchecks the menu item.
        /// </summary>
        private void span_init(bool status)
        {
            if(status)
            {
                double left = formsPlot1.Plot.GetAxisLimits().XMin;
                double top = formsPlot1.Plot.GetAxisLimits().YMax;
                Ann = formsPlot1.Plot.AddAnnotation("", left, top);


                double right = formsPlot1.Plot.GetAxisLimits().XMax;
                vSpan = formsPlot1.Plot.AddHorizontalSpan(left + (right - left) * 0.4, right - (right - left) * 0.4);
                vSpan.Dragged += vSpan_Dragged;
                vSpan.DragEnabled = true;
                vSpan.IsVisible = true;
                Ann.IsVisible = true;
            }
            else
            {
                if(vSpan != null)
                {
                    vSpan.IsVisible = false;
                }
                if(Ann != null)

                {
                    Ann.IsVisible = false;
                }
                区域分析ToolStripMenuItem.Checked = false;
            }


        }
        /// <summary>
        /// Reports the value at each span edge and the min, max and mean between them for the
        /// selected channel. Each slot index is multiplied by the step and added to the cache start
        /// to get a table row.
        /// </summary>
        private void span_label_display()
        {

            // Slot 0's signal maps both edges to slots, since all curves share its offset and
            // rate. Example: cache start 1200, step 2 and slot 10 give row 1220.
            int chn_index = listview_get_select();
            int x1 = ChartCurve[0].SignalPlot.GetPointNearestX(vSpan.X1).index;
            x1 = his_chart_para.cache_index_in_dt + his_chart_para.interaval_mux * x1;
            String str = "左边界:" + DevInfo.dt_file_all.Rows[x1][2 + ChartCurve[chn_index].curve_index].ToString() + "\n";
            int x2 = ChartCurve[0].SignalPlot.GetPointNearestX(vSpan.X2).index;
            x2 = his_chart_para.cache_index_in_dt + his_chart_para.interaval_mux * x2;

            str += "右边界:" + DevInfo.dt_file_all.Rows[x2][2 + ChartCurve[chn_index].curve_index].ToString() + "\n";

            double val = 0;
            double mean = 0;
            double max = Convert.ToDouble(DevInfo.dt_file_all.Rows[x1][2 + ChartCurve[chn_index].curve_index]);
            double min = max;
            // Statistics run over every table row between the edges, not just the cached points.
            for(int i = x1; i <= x2; i++)
            {
                val = Convert.ToDouble(DevInfo.dt_file_all.Rows[i][2 + ChartCurve[chn_index].curve_index]);
                mean += val;
                if(val > max)
                    max = val;
                else if(val < min)
                    min = val;
            }

            // Divides by the number of rows visited, both edges included.
            mean /= x2 - x1 + 1;

            str += "最大值:" + max.ToString("F2") + "\n";
            str += "最小值:" + min.ToString("F2") + "\n";
            str += "平均值:" + mean.ToString("F2") + "\n";

            Ann.Label = str;


            formsPlot1.Refresh(false, false);
        }
        /// <summary>
        /// The analysis can only be switched on in history mode; in live mode the item is forced
        /// off and the span hidden.
        /// </summary>
        private void 区域分析ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(his_chart_para.status)
            {
                区域分析ToolStripMenuItem.Checked = !区域分析ToolStripMenuItem.Checked;
            }
            else
                区域分析ToolStripMenuItem.Checked = false;

            if(!区域分析ToolStripMenuItem.Checked)
            {
                span_init(false);
            }
            else
            {
                span_init(true);
                span_label_display();
                formsPlot1.Refresh(false, false);
            }
        }

        /// <summary>
        /// Shows or hides the side panel with the axis editors and ticks the menu item to match.
        /// </summary>
        private void 坐标设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            groupBox1.Visible = !groupBox1.Visible;
            坐标设置ToolStripMenuItem.Checked = groupBox1.Visible;
        }

        private void formsPlot1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs every 500 ms and counts down the live scroll-back pause; drawing resumes once it
        /// reaches 0.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if(rt_curve_para.status)
            {
                if(rt_curve_para.lock_interval > 0)
                    rt_curve_para.lock_interval--;
            }
        }
    }
}
