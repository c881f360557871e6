/*
 * Window message numbers for the application's own notifications, placed above WM_USER.
 */
namespace TempPatrol
{
    //窗口消息
    class message
    {
        const int WM_USER = 0x0400;
        /// <summary>
        /// MEM_BASE is 0x1400, so the codes run from 0x1401 to 0x1408.
        /// </summary>
        const int MEM_BASE = WM_USER + 0x1000;     //Mono内部使用WM_USER附近的消息号
        public const int MEM_OPEN_FILE_FIN = MEM_BASE + 1;
        public const int MEM_CHAR_UPDATE_NAME = MEM_BASE + 2;
        public const int MEM_CHAR_UPDATE_EN = MEM_BASE + 3;
        public const int MEM_START_REC_CMD = MEM_BASE + 4;
        public const int MEM_REC_UPDATE_CMD = MEM_BASE + 5;
        public const int MES_SAVE_PICTURE = MEM_BASE + 6;
        public const int MES_PLOT_COLOR = MEM_BASE + 7;
        public const int MES_STOP_REC_CMD = MEM_BASE + 8;
    }
}
