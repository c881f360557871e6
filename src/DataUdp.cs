/*
 * Holds the last five readings for each of 256 channels.
 */
namespace TempPatrol
{
    //最近5次(100ms)的读数，第0列最新
    class DataUdp
    {
        public static float[,] upd_data = new float[256, 5];
        public static void upd_data_push()
        {
            for (int i = 0; i < 256; i++)
            {
                // Shifting from the oldest column down drops column 4 and frees column 0, so a
                // reading pushed now sits in column 2 after two more pushes.
                for (int j = 4; j > 0; j--) upd_data[i, j] = upd_data[i, j - 1];
                upd_data[i, 0] = DevInfo.dev_data[i];
            }
        }
    }
}
