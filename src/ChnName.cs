/*
 * Dialog that edits the per-channel curve names: on load it builds one label and text box per
 * channel of the open record, filled from GlobalVar.chart_para.curve_str, and OK writes the edited
 * texts back while Cancel writes nothing.
 */
using System;
using System.Windows.Forms;

namespace TempPatrol
{
    //通道自定义名称
    public partial class ChnName : Form
    {
        TextBox[] txt_list;
        public ChnName()
        {
            InitializeComponent();
        }
        private void ChnName_Load(object sender, EventArgs e)
        {
            if (!GlobalVar.language)
            {
                Text = "Channel Names";
                btn_cancel.Text = "Cancel";
            }
            txt_list = new TextBox[DevInfo.file_patrol_chn];
            for (int i = 0; i < txt_list.Length; i++)
            {
                Label lbl = new Label();
                lbl.Text = "CH" + (i + 1).ToString("00");
                lbl.Width = 40;
                txt_list[i] = new TextBox();
                txt_list[i].Width = 120;
                txt_list[i].Text = GlobalVar.chart_para.curve_str[i];
                flowLayoutPanel1.Controls.Add(lbl);
                flowLayoutPanel1.Controls.Add(txt_list[i]);
                // Breaking the flow after each text box keeps every label and box pair on its own
                // row.
                flowLayoutPanel1.SetFlowBreak(txt_list[i], true);
            }
        }
        private void btn_ok_Click(object sender, EventArgs e)
        {
            // Commas become spaces because DevInfo.file_open splits every line on ',' and names
            // are stored in a comma-separated row, so "A,B" is saved as "A B".
            for (int i = 0; i < txt_list.Length; i++)
                GlobalVar.chart_para.curve_str[i] = txt_list[i].Text.Replace(",", " ");
            DialogResult = DialogResult.OK;
        }
    }
}
