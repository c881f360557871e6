namespace TempPatrol.winform
{
    partial class FromDev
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.btn_record_clear = new System.Windows.Forms.Button();
            this.btn_select = new System.Windows.Forms.Button();
            this.btn_info_read = new System.Windows.Forms.Button();
            this.btn_list_read = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(4, 31);
            this.listView1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(684, 462);
            this.listView1.TabIndex = 14;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "序号";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "文件时间";
            this.columnHeader2.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "传感器类型";
            this.columnHeader3.Width = 80;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "单位";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "通道数";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "采集间隔";
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "文件大小";
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "下载进度";
            // 
            // btn_record_clear
            // 
            this.btn_record_clear.Location = new System.Drawing.Point(720, 287);
            this.btn_record_clear.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btn_record_clear.Name = "btn_record_clear";
            this.btn_record_clear.Size = new System.Drawing.Size(148, 27);
            this.btn_record_clear.TabIndex = 16;
            this.btn_record_clear.Text = "格式化设备";
            this.btn_record_clear.UseVisualStyleBackColor = true;
            this.btn_record_clear.Click += new System.EventHandler(this.btn_record_clear_Click);
            // 
            // btn_select
            // 
            this.btn_select.Location = new System.Drawing.Point(718, 223);
            this.btn_select.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btn_select.Name = "btn_select";
            this.btn_select.Size = new System.Drawing.Size(148, 27);
            this.btn_select.TabIndex = 17;
            this.btn_select.Text = "全选";
            this.btn_select.UseVisualStyleBackColor = true;
            this.btn_select.Click += new System.EventHandler(this.btn_select_Click);
            // 
            // btn_info_read
            // 
            this.btn_info_read.Location = new System.Drawing.Point(718, 169);
            this.btn_info_read.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btn_info_read.Name = "btn_info_read";
            this.btn_info_read.Size = new System.Drawing.Size(148, 27);
            this.btn_info_read.TabIndex = 18;
            this.btn_info_read.Text = "读取文件内容";
            this.btn_info_read.UseVisualStyleBackColor = true;
            this.btn_info_read.Click += new System.EventHandler(this.btn_info_read_Click);
            // 
            // btn_list_read
            // 
            this.btn_list_read.Location = new System.Drawing.Point(718, 119);
            this.btn_list_read.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btn_list_read.Name = "btn_list_read";
            this.btn_list_read.Size = new System.Drawing.Size(150, 27);
            this.btn_list_read.TabIndex = 15;
            this.btn_list_read.Text = "读取文件列表";
            this.btn_list_read.UseVisualStyleBackColor = true;
            this.btn_list_read.Click += new System.EventHandler(this.btn_list_read_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(211, 197);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(305, 27);
            this.progressBar1.TabIndex = 19;
            this.progressBar1.Visible = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 250;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FromDev
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(883, 500);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btn_record_clear);
            this.Controls.Add(this.btn_select);
            this.Controls.Add(this.btn_info_read);
            this.Controls.Add(this.btn_list_read);
            this.Controls.Add(this.listView1);
            this.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FromDev";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FromDev";
            this.Load += new System.EventHandler(this.FromDev_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.Button btn_record_clear;
        private System.Windows.Forms.Button btn_select;
        private System.Windows.Forms.Button btn_info_read;
        private System.Windows.Forms.Button btn_list_read;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Timer timer1;
    }
}
