namespace TempPatrol
{
    partial class Wid_Chart
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel2 = new System.Windows.Forms.Panel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox_All = new System.Windows.Forms.CheckBox();
            this.txt_Ymax = new System.Windows.Forms.TextBox();
            this.txt_Ymin = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btn_Test = new System.Windows.Forms.Button();
            this.numericUpDown_axis_mux = new System.Windows.Forms.NumericUpDown();
            this.btn_yasix_update = new System.Windows.Forms.Button();
            this.btn_axis_set = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.formsPlot1 = new ScottPlot.FormsPlot();
            this.contextMenuStrip_Chart = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.坐标设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.通道使能ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.自定义名称ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.实时暂停ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.区域分析ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.保存图片ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.最佳纵坐标ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_axis_mux)).BeginInit();
            this.panel3.SuspendLayout();
            this.contextMenuStrip_Chart.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.listView1);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(150, 844);
            this.panel2.TabIndex = 1;
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 283);
            this.listView1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(150, 561);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Color";
            this.columnHeader1.Width = 30;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 200;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.checkBox_All);
            this.groupBox1.Controls.Add(this.txt_Ymax);
            this.groupBox1.Controls.Add(this.txt_Ymin);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.btn_Test);
            this.groupBox1.Controls.Add(this.numericUpDown_axis_mux);
            this.groupBox1.Controls.Add(this.btn_yasix_update);
            this.groupBox1.Controls.Add(this.btn_axis_set);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Font = new System.Drawing.Font("宋体", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox1.Size = new System.Drawing.Size(150, 283);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "坐标简易设置";
            this.groupBox1.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(78, 214);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 15);
            this.label3.TabIndex = 1;
            this.label3.Text = "label3";
            this.label3.Visible = false;
            // 
            // checkBox_All
            // 
            this.checkBox_All.AutoSize = true;
            this.checkBox_All.Location = new System.Drawing.Point(22, 211);
            this.checkBox_All.Name = "checkBox_All";
            this.checkBox_All.Size = new System.Drawing.Size(50, 19);
            this.checkBox_All.TabIndex = 7;
            this.checkBox_All.Text = "All";
            this.checkBox_All.UseVisualStyleBackColor = true;
            // 
            // txt_Ymax
            // 
            this.txt_Ymax.Location = new System.Drawing.Point(77, 176);
            this.txt_Ymax.Name = "txt_Ymax";
            this.txt_Ymax.Size = new System.Drawing.Size(55, 24);
            this.txt_Ymax.TabIndex = 6;
            // 
            // txt_Ymin
            // 
            this.txt_Ymin.Location = new System.Drawing.Point(16, 176);
            this.txt_Ymin.Name = "txt_Ymin";
            this.txt_Ymin.Size = new System.Drawing.Size(55, 24);
            this.txt_Ymin.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 145);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 15);
            this.label4.TabIndex = 5;
            this.label4.Text = "纵坐标设置";
            // 
            // btn_Test
            // 
            this.btn_Test.Location = new System.Drawing.Point(112, 22);
            this.btn_Test.Margin = new System.Windows.Forms.Padding(2);
            this.btn_Test.Name = "btn_Test";
            this.btn_Test.Size = new System.Drawing.Size(26, 25);
            this.btn_Test.TabIndex = 4;
            this.btn_Test.Text = "T";
            this.btn_Test.UseVisualStyleBackColor = true;
            this.btn_Test.Visible = false;
            this.btn_Test.Click += new System.EventHandler(this.btn_Test_Click);
            // 
            // numericUpDown_axis_mux
            // 
            this.numericUpDown_axis_mux.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDown_axis_mux.Location = new System.Drawing.Point(22, 59);
            this.numericUpDown_axis_mux.Margin = new System.Windows.Forms.Padding(2);
            this.numericUpDown_axis_mux.Minimum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDown_axis_mux.Name = "numericUpDown_axis_mux";
            this.numericUpDown_axis_mux.Size = new System.Drawing.Size(88, 24);
            this.numericUpDown_axis_mux.TabIndex = 3;
            this.numericUpDown_axis_mux.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_axis_mux.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // btn_yasix_update
            // 
            this.btn_yasix_update.Location = new System.Drawing.Point(16, 240);
            this.btn_yasix_update.Margin = new System.Windows.Forms.Padding(2);
            this.btn_yasix_update.Name = "btn_yasix_update";
            this.btn_yasix_update.Size = new System.Drawing.Size(116, 26);
            this.btn_yasix_update.TabIndex = 2;
            this.btn_yasix_update.Text = "编辑";
            this.btn_yasix_update.UseVisualStyleBackColor = true;
            this.btn_yasix_update.Click += new System.EventHandler(this.btn_yasix_update_Click);
            // 
            // btn_axis_set
            // 
            this.btn_axis_set.Location = new System.Drawing.Point(16, 102);
            this.btn_axis_set.Margin = new System.Windows.Forms.Padding(2);
            this.btn_axis_set.Name = "btn_axis_set";
            this.btn_axis_set.Size = new System.Drawing.Size(116, 26);
            this.btn_axis_set.TabIndex = 2;
            this.btn_axis_set.Text = "编辑";
            this.btn_axis_set.UseVisualStyleBackColor = true;
            this.btn_axis_set.Click += new System.EventHandler(this.btn_axis_set_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(119, 64);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(22, 15);
            this.label2.TabIndex = 0;
            this.label2.Text = "秒";
            this.label2.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 32);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(97, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "横坐标（格）";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.formsPlot1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(150, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1044, 844);
            this.panel3.TabIndex = 2;
            // 
            // formsPlot1
            // 
            this.formsPlot1.ContextMenuStrip = this.contextMenuStrip_Chart;
            this.formsPlot1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formsPlot1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.formsPlot1.Location = new System.Drawing.Point(0, 0);
            this.formsPlot1.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.formsPlot1.Name = "formsPlot1";
            this.formsPlot1.Size = new System.Drawing.Size(1044, 844);
            this.formsPlot1.TabIndex = 0;
            this.formsPlot1.Load += new System.EventHandler(this.formsPlot1_Load);
            this.formsPlot1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.formsPlot1_MouseDown);
            this.formsPlot1.MouseEnter += new System.EventHandler(this.formsPlot1_MouseEnter);
            this.formsPlot1.MouseLeave += new System.EventHandler(this.formsPlot1_MouseLeave);
            this.formsPlot1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.formsPlot1_MouseMove);
            this.formsPlot1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.formsPlot1_MouseUp);
            // 
            // contextMenuStrip_Chart
            // 
            this.contextMenuStrip_Chart.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip_Chart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.坐标设置ToolStripMenuItem,
            this.通道使能ToolStripMenuItem,
            this.自定义名称ToolStripMenuItem,
            this.实时暂停ToolStripMenuItem,
            this.区域分析ToolStripMenuItem,
            this.保存图片ToolStripMenuItem,
            this.最佳纵坐标ToolStripMenuItem});
            this.contextMenuStrip_Chart.Name = "contextMenuStrip_Chart";
            this.contextMenuStrip_Chart.Size = new System.Drawing.Size(137, 158);
            // 
            // 坐标设置ToolStripMenuItem
            // 
            this.坐标设置ToolStripMenuItem.Name = "坐标设置ToolStripMenuItem";
            this.坐标设置ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.坐标设置ToolStripMenuItem.Text = "坐标设置";
            this.坐标设置ToolStripMenuItem.Click += new System.EventHandler(this.坐标设置ToolStripMenuItem_Click);
            // 
            // 通道使能ToolStripMenuItem
            // 
            this.通道使能ToolStripMenuItem.Name = "通道使能ToolStripMenuItem";
            this.通道使能ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.通道使能ToolStripMenuItem.Text = "通道使能";
            this.通道使能ToolStripMenuItem.Click += new System.EventHandler(this.btn_chn_en_Click);
            // 
            // 自定义名称ToolStripMenuItem
            // 
            this.自定义名称ToolStripMenuItem.Name = "自定义名称ToolStripMenuItem";
            this.自定义名称ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.自定义名称ToolStripMenuItem.Text = "自定义名称";
            this.自定义名称ToolStripMenuItem.Click += new System.EventHandler(this.btn_chn_name_Click);
            // 
            // 实时暂停ToolStripMenuItem
            // 
            this.实时暂停ToolStripMenuItem.Name = "实时暂停ToolStripMenuItem";
            this.实时暂停ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.实时暂停ToolStripMenuItem.Text = "实时暂停";
            this.实时暂停ToolStripMenuItem.Click += new System.EventHandler(this.btn_rt_stop_Click);
            // 
            // 区域分析ToolStripMenuItem
            // 
            this.区域分析ToolStripMenuItem.Name = "区域分析ToolStripMenuItem";
            this.区域分析ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.区域分析ToolStripMenuItem.Text = "区域分析";
            this.区域分析ToolStripMenuItem.Click += new System.EventHandler(this.区域分析ToolStripMenuItem_Click);
            // 
            // 保存图片ToolStripMenuItem
            // 
            this.保存图片ToolStripMenuItem.Name = "保存图片ToolStripMenuItem";
            this.保存图片ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.保存图片ToolStripMenuItem.Text = "保存图片";
            this.保存图片ToolStripMenuItem.Click += new System.EventHandler(this.保存图片ToolStripMenuItem_Click);
            // 
            // 最佳纵坐标ToolStripMenuItem
            // 
            this.最佳纵坐标ToolStripMenuItem.Name = "最佳纵坐标ToolStripMenuItem";
            this.最佳纵坐标ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.最佳纵坐标ToolStripMenuItem.Text = "最佳纵坐标";
            this.最佳纵坐标ToolStripMenuItem.Click += new System.EventHandler(this.最佳纵坐标ToolStripMenuItem_Click);
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar1.LargeChange = 1;
            this.hScrollBar1.Location = new System.Drawing.Point(150, 823);
            this.hScrollBar1.Maximum = 0;
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(1044, 21);
            this.hScrollBar1.TabIndex = 1;
            this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Wid_Chart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1194, 844);
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.Controls.Add(this.hScrollBar1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "Wid_Chart";
            this.Text = "实时曲线";
            this.Load += new System.EventHandler(this.Wid_Chart_Load);
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_axis_mux)).EndInit();
            this.panel3.ResumeLayout(false);
            this.contextMenuStrip_Chart.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private ScottPlot.FormsPlot formsPlot1;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_axis_set;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Chart;
        private System.Windows.Forms.ToolStripMenuItem 最佳纵坐标ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 保存图片ToolStripMenuItem;
        private System.Windows.Forms.NumericUpDown numericUpDown_axis_mux;
        private System.Windows.Forms.Button btn_Test;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txt_Ymax;
        private System.Windows.Forms.TextBox txt_Ymin;
        private System.Windows.Forms.Button btn_yasix_update;
        private System.Windows.Forms.CheckBox checkBox_All;
        private System.Windows.Forms.ToolStripMenuItem 区域分析ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 通道使能ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 自定义名称ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 实时暂停ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 坐标设置ToolStripMenuItem;
        private System.Windows.Forms.Timer timer1;
    }
}
