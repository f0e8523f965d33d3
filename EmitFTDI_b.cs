using System;

namespace RalraRio
{
    internal class EmitFTDI_b
    {
        /// <summary>
        /// Index into the device list, kept between calls so successive next-device calls step
        /// through the adapters.
        /// </summary>
        private static int currentFTDIDevice = 0;

        public static string sjekkUSB(Boolean next)
        {
            currentFTDIDevice++;
            return sjekkUSB();
        }

        public static string sjekkUSB()
        {
            uint deviceCount = 0;
            FTD2XX_NET.FTDI device = new FTD2XX_NET.FTDI();

            try
            {
                // Count the connected devices and wrap the selected index around
                if (device.GetNumberOfDevices(ref deviceCount) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;
                // deviceCount is unsigned, so with no devices the subtraction wraps around and
                // skips the reset. The zero check below then returns null.
                if ((deviceCount - 1) < currentFTDIDevice)
                    currentFTDIDevice = 0;
                if (deviceCount == 0)
                    return null;

                FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] deviceList =
                    new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[deviceCount];
                // The list is sized from the count read above. The selected index is always below
                // that count when it is used.
                device.GetDeviceList(deviceList);

                // Open the selected device and configure the serial line
                if (device.OpenBySerialNumber(deviceList[currentFTDIDevice].SerialNumber) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;
                if (device.SetBaudRate(115200) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;
                if (device.SetDataCharacteristics(FTD2XX_NET.FTDI.FT_DATA_BITS.FT_BITS_8, FTD2XX_NET.FTDI.FT_STOP_BITS.FT_STOP_BITS_1, FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_NONE) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;
                if (device.SetFlowControl(FTD2XX_NET.FTDI.FT_FLOW_CONTROL.FT_FLOW_NONE, 0x11, 0x13) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;
                if (device.SetTimeouts(5000, 0) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;

                // The device is closed once the port name is known, leaving the COM port free for
                // the caller to open.
                string comPort = "";
                device.GetCOMPort(out comPort);

                if (device.IsOpen)
                    device.Close();

                return comPort;
            }
            catch (Exception ex)
            {
                // Failures are written to the console and returned as null, the same as no device
                // being found.
                Console.WriteLine(ex.Message);
                return null;
            }
            finally
            {
                // A failed setup step or an exception leaves no device open either.
                if (device.IsOpen)
                    device.Close();
            }
        }
    }
}
