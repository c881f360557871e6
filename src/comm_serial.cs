/*
 * Reads a device's alarm enable flags and limits over Modbus into GlobalVar.alarm_para, and
 * returns true only after a complete read.
 */
using System;

namespace TempPatrol
{
    class comm_serial
    {
        //读取通用设备的报警设置：0x0200起每通道5个输入寄存器，使能、上限(高字,低字)、下限(高字,低字)
        public static bool serial_api_read_alarm(Modbus.Device.ModbusSerialMaster master)
        {
            bool test = false;
            try
            {
                int chn = DevInfo.dev_patrol_chn;
                ushort[] tbuffer = master.ReadInputRegisters(1, 0x0200, (ushort)(chn * 5));
                // A short reply changes nothing, and an exception also returns false; with 8
                // channels, for example, 40 registers are expected, and channel 2 uses registers
                // 0x020A to 0x020E.
                if (tbuffer != null && tbuffer.Length == chn * 5)
                {
                    for (int i = 0; i < chn; i++)
                    {
                        GlobalVar.alarm_para.enable[i] = tbuffer[i * 5] != 0;
                        GlobalVar.alarm_para.upper[i] = serial_api.TwoUInt16ToFloat(tbuffer[i * 5 + 1], tbuffer[i * 5 + 2]);
                        GlobalVar.alarm_para.lower[i] = serial_api.TwoUInt16ToFloat(tbuffer[i * 5 + 3], tbuffer[i * 5 + 4]);
                    }
                    test = true;
                }
            }
            catch
            {
            }
            return test;
        }
    }
}
