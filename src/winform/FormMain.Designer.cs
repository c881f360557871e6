namespace TempPatrol.winform
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.lbl_port = new System.Windows.Forms.ToolStripLabel();
            this.cmb_port = new System.Windows.Forms.ToolStripComboBox();
            this.btn_connect = new System.Windows.Forms.ToolStripButton();
            this.lbl_interval = new System.Windows.Forms.ToolStripLabel();
            this.cmb_interval = new System.Windows.Forms.ToolStripComboBox();
            this.btn_record = new System.Windows.Forms.ToolStripButton();
            this.btn_from_dev = new System.Windows.Forms.ToolStripButton();
            this.btn_open_file = new System.Windows.Forms.ToolStripButton();
            this.btn_chn_en = new System.Windows.Forms.ToolStripButton();
            this.btn_chn_name = new System.Windows.Forms.ToolStripButton();
            this.btn_save_picture = new System.Windows.Forms.ToolStripButton();
            this.btn_plot_color = new System.Windows.Forms.ToolStripDropDownButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lbl_conn = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbl_record = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbl_alarm = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel_chart = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbl_port,
            this.cmb_port,
            this.btn_connect,
            this.lbl_interval,
            this.cmb_interval,
            this.btn_record,
            this.btn_from_dev,
            this.btn_open_file,
            this.btn_chn_en,
            this.btn_chn_name,
            this.btn_save_picture,
            this.btn_plot_color});
            this.toolStrip1.Name = "toolStrip1";
            this.lbl_port.Text = "串口";
            this.cmb_port.Name = "cmb_port";
            this.cmb_port.Size = new System.Drawing.Size(140, 25);
            this.btn_connect.Name = "btn_connect";
            this.btn_connect.Text = "连接";
            this.btn_connect.Click += new System.EventHandler(this.btn_connect_Click);
            this.lbl_interval.Text = "采集间隔";
            this.cmb_interval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_interval.Items.AddRange(new object[] { "500ms (5x100ms)", "500ms", "1s", "2s", "5s" });
            this.cmb_interval.Name = "cmb_interval";
            this.cmb_interval.SelectedIndexChanged += new System.EventHandler(this.cmb_interval_SelectedIndexChanged);
            this.btn_record.Name = "btn_record";
            this.btn_record.Text = "开始记录";
            this.btn_record.Click += new System.EventHandler(this.btn_record_Click);
            this.btn_from_dev.Name = "btn_from_dev";
            this.btn_from_dev.Text = "从设备读数据";
            this.btn_from_dev.Click += new System.EventHandler(this.btn_from_dev_Click);
            this.btn_open_file.Name = "btn_open_file";
            this.btn_open_file.Text = "打开文件";
            this.btn_open_file.Click += new System.EventHandler(this.btn_open_file_Click);
            this.btn_chn_en.Name = "btn_chn_en";
            this.btn_chn_en.Text = "通道使能";
            this.btn_chn_en.Click += new System.EventHandler(this.btn_chn_en_Click);
            this.btn_chn_name.Name = "btn_chn_name";
            this.btn_chn_name.Text = "自定义名称";
            this.btn_chn_name.Click += new System.EventHandler(this.btn_chn_name_Click);
            this.btn_save_picture.Name = "btn_save_picture";
            this.btn_save_picture.Text = "保存图片";
            this.btn_save_picture.Click += new System.EventHandler(this.btn_save_picture_Click);
            this.btn_plot_color.Name = "btn_plot_color";
            this.btn_plot_color.Text = "曲线颜色";
            foreach (string name in new string[] { "图背景", "数据背景", "X网格", "Y网格", "X轴", "Y轴" })
                this.btn_plot_color.DropDownItems.Add(name, null, new System.EventHandler(this.plot_color_item_Click));
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbl_conn,
            this.lbl_record,
            this.lbl_alarm});
            this.statusStrip1.Name = "statusStrip1";
            this.lbl_conn.Name = "lbl_conn";
            this.lbl_record.Name = "lbl_record";
            this.lbl_alarm.ForeColor = System.Drawing.Color.Red;
            this.lbl_alarm.Name = "lbl_alarm";
            // 
            // panel_chart
            // 
            this.panel_chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_chart.Name = "panel_chart";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(1200, 800);
            this.Controls.Add(this.panel_chart);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FormMain";
            this.Text = "温度巡检仪";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel lbl_port;
        private System.Windows.Forms.ToolStripComboBox cmb_port;
        private System.Windows.Forms.ToolStripButton btn_connect;
        private System.Windows.Forms.ToolStripLabel lbl_interval;
        private System.Windows.Forms.ToolStripComboBox cmb_interval;
        private System.Windows.Forms.ToolStripButton btn_record;
        private System.Windows.Forms.ToolStripButton btn_from_dev;
        private System.Windows.Forms.ToolStripButton btn_open_file;
        private System.Windows.Forms.ToolStripButton btn_chn_en;
        private System.Windows.Forms.ToolStripButton btn_chn_name;
        private System.Windows.Forms.ToolStripButton btn_save_picture;
        private System.Windows.Forms.ToolStripDropDownButton btn_plot_color;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lbl_conn;
        private System.Windows.Forms.ToolStripStatusLabel lbl_record;
        private System.Windows.Forms.ToolStripStatusLabel lbl_alarm;
        private System.Windows.Forms.Panel panel_chart;
        private System.Windows.Forms.Timer timer1;
    }
}
