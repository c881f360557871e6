/*
 * Gives access to the TempPatrol.Properties.Resources resource set in this assembly; the
 * ResourceManager is created on first access and reused after that.
 */
namespace TempPatrol.Properties
{
    //强类型资源类：英文界面文字
    internal class Resources
    {
        static System.Resources.ResourceManager resourceMan;
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("TempPatrol.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
