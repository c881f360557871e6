/*
 * Builds the time axis ticks of a chart: count positions as OLE Automation dates, spaced the given
 * seconds apart from start, each labelled with its time of day.
 */
using System;

namespace TempPatrol
{
    //X轴时间刻度：位置(OADate)和标签
    class charCurve_Label
    {
        public double[] pose = new double[0];
        public string[] label = new string[0];
        public void charCurve_Label_setup(DateTime start, int seconds, int count)
        {
            pose = new double[count];
            label = new string[count];
            for (int i = 0; i < count; i++)
            {
                DateTime t = start.AddSeconds(i * seconds);
                pose[i] = t.ToOADate();
                label[i] = t.ToString("HH:mm:ss");
            }
        }
    }
}
