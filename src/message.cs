namespace TempPatrol
{
    //窗口消息
    class message
    {
        const int WM_USER = 0x0400;
        public const int MEM_OPEN_FILE_FIN = WM_USER + 1;
        public const int MEM_CHAR_UPDATE_NAME = WM_USER + 2;
        public const int MEM_CHAR_UPDATE_EN = WM_USER + 3;
        public const int MEM_START_REC_CMD = WM_USER + 4;
        public const int MEM_REC_UPDATE_CMD = WM_USER + 5;
        public const int MES_SAVE_PICTURE = WM_USER + 6;
        public const int MES_PLOT_COLOR = WM_USER + 7;
        public const int MES_STOP_REC_CMD = WM_USER + 8;
    }
}
