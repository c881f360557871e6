/*
 * Ties the serial link, the recording and the chart together. The chart form is hosted as a
 * borderless child filling panel_chart. User actions such as opening a file, channel enable or
 * names, colours and saving a picture reach the chart as window messages sent to
 * GlobalVar.Chart_handler. The status strip is redrawn after every button and on each timer tick
 * from the static state in DataComm, DevInfo, Data_Acquisition and GlobalVar. A stop that the
 * acquisition side makes by itself arrives as MES_STOP_REC_CMD and is explained in the record
 * label.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace TempPatrol.winform
{
    //主窗口：串口连接、记录控制、曲线窗口
    public partial class FormMain : Form
    {
        /// <summary>
        /// The hosted chart form; it is created in FormMain_Load and is null before that.
        /// </summary>
        Wid_Chart chart;
        /// <summary>
        /// Text shown in the record label after a recording stopped without a user request. It is
        /// set only in WndProc and cleared only when a new recording starts, so an empty value
        /// means the plain not-recording text is shown.
        /// </summary>
        string stop_reason = "";

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // Shares this window's handle through GlobalVar so that code outside the form can
            // address it.
            GlobalVar.main_ptr = (int)Handle;
            // When GlobalVar.language is true the designer's captions stay as they are; otherwise
            // each caption is rewritten here in English.
            if (!GlobalVar.language)
            {
                Text = "Temperature Patrol";
                lbl_port.Text = "Port";
                btn_connect.Text = "Connect";
                lbl_interval.Text = "Interval";
                btn_record.Text = "Start Recording";
                btn_from_dev.Text = "Read Device Data";
                btn_open_file.Text = "Open File";
                btn_chn_en.Text = "Channel Enable";
                btn_chn_name.Text = "Channel Names";
                btn_save_picture.Text = "Save Picture";
                btn_plot_color.Text = "Plot Colors";
                // These names go to the first six drop-down items by position, and
                // plot_color_item_Click uses that same position as the plot_color index, so the
                // two orders must match.
                string[] color_names = { "Figure Background", "Data Background", "X Grid", "Y Grid", "X Axis", "Y Axis" };
                for (int i = 0; i < color_names.Length; i++) btn_plot_color.DropDownItems[i].Text = color_names[i];
            }
            // The port list is filled only here, so a port that appears after the window loads is
            // not offered.
            cmb_port.Items.AddRange(SerialPort.GetPortNames());
            if (cmb_port.Items.Count > 0) cmb_port.SelectedIndex = 0;
            // collect_interval is an index into the cmb_interval items. Setting SelectedIndex here
            // fires cmb_interval_SelectedIndexChanged, which writes the same value back.
            cmb_interval.SelectedIndex = Data_Acquisition.collect_interval;
            //曲线窗口作为子窗口铺满客户区
            chart = new Wid_Chart();
            // A Form must stop being top-level before it can be added to another control's
            // Controls collection; WinForms throws otherwise.
            chart.TopLevel = false;
            chart.FormBorderStyle = FormBorderStyle.None;
            chart.Dock = DockStyle.Fill;
            panel_chart.Controls.Add(chart);
            chart.Show();
            status_update();
        }

        string lang(string zh, string en) { return GlobalVar.language ? zh : en; }

        private void btn_connect_Click(object sender, EventArgs e)
        {
            // The button toggles the link. On disconnect, any running recording is stopped before
            // the port is closed.
            if (DataComm.serialPort_dev.IsOpen)
            {
                Data_Acquisition.data_acquistion_stop();
                DataComm.serial_close();
                btn_connect.Text = lang("连接", "Connect");
            }
            else if (DataComm.serial_open(cmb_port.Text))
                btn_connect.Text = lang("断开", "Disconnect");
            else
                MessageBox.Show(lang("串口打开失败！", "Cannot open the port!"));
            status_update();
        }

        private void cmb_interval_SelectedIndexChanged(object sender, EventArgs e)
        {
            Data_Acquisition.collect_interval = cmb_interval.SelectedIndex;
        }

        private void btn_record_Click(object sender, EventArgs e)
        {
            // The button toggles recording. data_acquistion_start returns false when no device is
            // connected. A successful start clears any earlier stop reason, so an old message does
            // not show once this recording ends.
            if (Data_Acquisition.data_collect_start)
                Data_Acquisition.data_acquistion_stop();
            else if (Data_Acquisition.data_acquistion_start())
                stop_reason = "";
            else
                MessageBox.Show(lang("设备未连接！", "No device connected!"));
            status_update();
        }

        private void btn_from_dev_Click(object sender, EventArgs e)
        {
            using (FromDev frm = new FromDev()) frm.ShowDialog(this);
        }

        private void btn_open_file_Click(object sender, EventArgs e)
        {
            // Opening a file is refused while recording, because both file_open and a running
            // recording work on DevInfo.dt_file_all.
            if (Data_Acquisition.data_collect_start)
            {
                MessageBox.Show(lang("请先停止记录！", "Stop the recording first!"));
                return;
            }
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = GlobalVar.WorkDirectory;
            dlg.Filter = "CSV File|*.csv";
            if (dlg.ShowDialog() != DialogResult.OK) return;
            // The chart is told to redraw only after a successful load. A file that file_open
            // rejects leaves the loaded table unchanged.
            if (DevInfo.file_open(dlg.FileName))
                GlobalVar.g_sendMessage(GlobalVar.Chart_handler, message.MEM_OPEN_FILE_FIN, dlg.FileName);
            else
                MessageBox.Show(lang("无法读取该文件！", "Cannot read this file!"));
        }

        private void btn_chn_en_Click(object sender, EventArgs e)
        {
            using (chnEn frm = new chnEn())
                if (frm.ShowDialog(this) == DialogResult.OK)
                    GlobalVar.g_sendMessage(GlobalVar.Chart_handler, message.MEM_CHAR_UPDATE_EN, "en");
        }

        private void btn_chn_name_Click(object sender, EventArgs e)
        {
            using (ChnName frm = new ChnName())
                if (frm.ShowDialog(this) == DialogResult.OK)
                    GlobalVar.g_sendMessage(GlobalVar.Chart_handler, message.MEM_CHAR_UPDATE_NAME, "name");
        }

        private void btn_save_picture_Click(object sender, EventArgs e)
        {
            GlobalVar.g_sendMessage(GlobalVar.Chart_handler, message.MES_SAVE_PICTURE, "save");
        }

        private void plot_color_item_Click(object sender, EventArgs e)
        {
            // The clicked item's position selects the colour slot. For example, the fourth item
            // ("Y Grid") gives i = 3 and edits plot_color[3].
            int i = btn_plot_color.DropDownItems.IndexOf((ToolStripItem)sender);
            ColorDialog dlg = new ColorDialog();
            dlg.Color = GlobalVar.chart_para.plot_color[i];
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            GlobalVar.chart_para.plot_color[i] = dlg.Color;
            GlobalVar.g_sendMessage(GlobalVar.Chart_handler, message.MES_PLOT_COLOR, "color");
        }

        /// <summary>
        /// The timer keeps the status strip current while the device is being searched for and
        /// while alarm states change, since nothing else refreshes it then.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            status_update();
        }

        //状态栏：连接、记录、报警通道
        void status_update()
        {
            // There are three link states: an identified device, an open port with no device
            // identified yet, and a closed port.
            if (DataComm.dev_conn_status)
                lbl_conn.Text = lang("已连接: ", "Connected: ") + DevInfo.dev_mode_serial + " " + DevInfo.dev_patrol_chn + lang("通道", " channels");
            else
                lbl_conn.Text = DataComm.serialPort_dev.IsOpen ? lang("查找设备...", "Searching device...") : lang("未连接", "Not connected");
            if (Data_Acquisition.data_collect_start)
                lbl_record.Text = lang("记录中: ", "Recording: ") + Path.GetFileName(Data_Acquisition.FileRecordName);
            else
                lbl_record.Text = stop_reason != "" ? stop_reason : lang("未记录", "Not recording");
            btn_record.Text = Data_Acquisition.data_collect_start ? lang("停止记录", "Stop Recording") : lang("开始记录", "Start Recording");
            string alarm = "";
            // Only the device's first dev_patrol_chn channels are scanned, and only the statuses
            // "L" and "H" are listed. For example, status "H" at index 2 adds " CH03(H)".
            for (int i = 0; i < DevInfo.dev_patrol_chn; i++)
            {
                if (GlobalVar.alarm_para.status[i] == "L" || GlobalVar.alarm_para.status[i] == "H")
                    alarm += " CH" + (i + 1).ToString("00") + "(" + GlobalVar.alarm_para.status[i] + ")";
            }
            lbl_alarm.Text = alarm == "" ? "" : lang("报警:", "Alarm:") + alarm;
        }

        protected override void WndProc(ref Message m)
        {
            //通讯中断或写文件失败，采集线程已停止记录
            if (m.Msg == message.MES_STOP_REC_CMD)
            {
                // The cause is inferred from the link flag. If the device still counts as
                // connected, the stop came from a failed file write; otherwise the link was lost.
                stop_reason = DataComm.dev_conn_status ? lang("记录已停止: 写文件失败", "Recording stopped: file write failed") : lang("记录已停止: 通讯中断", "Recording stopped: link lost");
                status_update();
            }
            // Every message, MES_STOP_REC_CMD included, still goes on to the default handling.
            base.WndProc(ref m);
        }
    }
}
