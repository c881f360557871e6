/*
 * Dialog that chooses which curves are shown: on load it adds one checkbox per channel of the open
 * record, ticked from GlobalVar.chart_para.curve_en, and only OK copies the ticks back, so Cancel
 * leaves the settings unchanged.
 */
using System;
using System.Windows.Forms;

namespace TempPatrol
{
    //通道使能设置
    public partial class chnEn : Form
    {
        CheckBox[] chk_list;
        public chnEn()
        {
            InitializeComponent();
        }
        private void chnEn_Load(object sender, EventArgs e)
        {
            if (!GlobalVar.language)
            {
                Text = "Channel Enable";
                btn_cancel.Text = "Cancel";
            }
            // Sized from the open record's channel count, not the device's.
            chk_list = new CheckBox[DevInfo.file_patrol_chn];
            for (int i = 0; i < chk_list.Length; i++)
            {
                chk_list[i] = new CheckBox();
                chk_list[i].Text = "CH" + (i + 1).ToString("00");
                chk_list[i].Width = 80;
                chk_list[i].Checked = GlobalVar.chart_para.curve_en[i];
                flowLayoutPanel1.Controls.Add(chk_list[i]);
            }
        }
        private void btn_ok_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chk_list.Length; i++)
                GlobalVar.chart_para.curve_en[i] = chk_list[i].Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
