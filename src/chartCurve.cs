/*
 * One plotted channel: its values, its ScottPlot signal and the Y mapping that places each curve
 * on a shared 0..1 axis while tick labels show real values.
 */
namespace TempPatrol
{
    //一条曲线：数据缓存、绘图对象，通用模式下各自的纵坐标范围
    class chartCurve
    {
        public double[] Values;
        public ScottPlot.Plottable.SignalPlot SignalPlot;
        public int curve_index = 0;
        public bool curve_visiable = false;
        public double[] yPose = new double[11];
        public string[] yLabel = new string[11];
        double ymin = 0, ymax = 1;

        public double get_ymin() { return ymin; }
        public double get_ymax() { return ymax; }
        //曲线映射到0..1的坐标轴上，刻度标签显示实际值
        public void yAsix_set_val(double min, double max)
        {
            ymin = min;
            ymax = max;
            // min maps to 0 and max to 1, so with 20..40 a value of 30 plots at 0.5 and tick 5 is
            // labelled 30 in the channel's decimal format; max must differ from min.
            SignalPlot.ScaleY = 1 / (max - min);
            SignalPlot.OffsetY = -min / (max - min);
            string fmt = DevInfo.dot_str[DevInfo.file_universal_dot[curve_index]];
            for (int i = 0; i <= 10; i++)
            {
                yPose[i] = i / 10.0;
                yLabel[i] = (min + (max - min) * i / 10).ToString(fmt);
            }
        }
        public void yAsix_init_val()
        {
            yAsix_set_val(GlobalVar.chart_para.Ymin[curve_index], GlobalVar.chart_para.Ymax[curve_index]);
        }
    }
}
