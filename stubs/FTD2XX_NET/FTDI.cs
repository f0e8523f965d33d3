// Stand-in for FTDI's managed driver FTD2XX_NET (a device driver that can't be had here).
// It holds only what RalraRio calls. The attached adapters are read from the environment
// variable FTDI_DEVICES, a list of SERIAL=PORT pairs separated by ';'
// (for example FT1A2B3C=COM3;FT4D5E6F=COM4); unset or empty means none is attached.
using System;
using System.Collections.Generic;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS { FT_OK, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED }
        public enum FT_DATA_BITS : byte { FT_BITS_8 = 8 }
        public enum FT_STOP_BITS : byte { FT_STOP_BITS_1 = 0 }
        public enum FT_PARITY : byte { FT_PARITY_NONE = 0 }
        public enum FT_FLOW_CONTROL : ushort { FT_FLOW_NONE = 0 }

        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
        }

        private string comPort;

        private static List<KeyValuePair<string, string>> attached()
        {
            List<KeyValuePair<string, string>> devices = new List<KeyValuePair<string, string>>();
            foreach (string pair in (Environment.GetEnvironmentVariable("FTDI_DEVICES") ?? "").Split(';'))
            {
                string[] parts = pair.Split('=');
                if (parts.Length == 2 && parts[0].Trim().Length > 0)
                    devices.Add(new KeyValuePair<string, string>(parts[0].Trim(), parts[1].Trim()));
            }
            return devices;
        }

        public bool IsOpen
        {
            get { return comPort != null; }
        }

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = (uint)attached().Count;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            List<KeyValuePair<string, string>> devices = attached();
            for (int i = 0; i < devicelist.Length && i < devices.Count; i++)
                devicelist[i] = new FT_DEVICE_INFO_NODE { SerialNumber = devices[i].Key };
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            foreach (KeyValuePair<string, string> device in attached())
                if (device.Key == serialnumber)
                {
                    comPort = device.Value;
                    return FT_STATUS.FT_OK;
                }
            return FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        private FT_STATUS openStatus()
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        /// <summary>
        /// Like the other setters in this stub, this only reports whether an adapter is open and
        /// configures nothing. The real driver applies the setting to the device.
        /// </summary>
        public FT_STATUS SetBaudRate(uint baudrate)
        {
            return openStatus();
        }

        public FT_STATUS SetDataCharacteristics(FT_DATA_BITS databits, FT_STOP_BITS stopbits, FT_PARITY parity)
        {
            return openStatus();
        }

        public FT_STATUS SetFlowControl(FT_FLOW_CONTROL flowcontrol, byte xon, byte xoff)
        {
            return openStatus();
        }

        public FT_STATUS SetTimeouts(uint readtimeout, uint writetimeout)
        {
            return openStatus();
        }

        public FT_STATUS GetCOMPort(out string comportname)
        {
            comportname = comPort ?? "";
            return openStatus();
        }

        public FT_STATUS Close()
        {
            FT_STATUS status = openStatus();
            comPort = null;
            return status;
        }
    }
}
