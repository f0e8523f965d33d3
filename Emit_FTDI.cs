using System;
using System.Windows.Forms;

namespace RalraRio
{
    public class Emit_FTDI : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox textBox1;

        public Emit_FTDI()
        {
            InitializeComponent();
        }
        private void Emit_FTDI_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Index into the device list. It persists between calls so the next-device overload can
        /// cycle through adapters.
        /// </summary>
        private static int currentFTDIDevice = 0;

        /// <summary>
        /// Advances to the following adapter before looking it up. Past the last adapter, the
        /// lookup wraps back to index 0.
        /// </summary>
        public static string sjekkUSB(Boolean next)
        {
            currentFTDIDevice++;
            return(sjekkUSB());

        }

        public static string sjekkUSB()
        {
            uint ftdiDeviceCount = 0;
            FTD2XX_NET.FTDI myFtdiDevice = new FTD2XX_NET.FTDI();

            try
            {
                // Check whether any FTDI devices are connected
                if (myFtdiDevice.GetNumberOfDevices(ref ftdiDeviceCount) == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                       // With 2 devices, an index of 2 is reset to 0. ftdiDeviceCount is unsigned,
                       // so with 0 devices the subtraction wraps to 4294967295 and no reset
                       // happens. The zero check below handles that case.
                       if ((ftdiDeviceCount - 1) < currentFTDIDevice)
                           currentFTDIDevice = 0;
                }
                else return null;
                if (ftdiDeviceCount == 0)
                    return null;
                                
                // Setup the device information list
                FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList =
                    new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];
                // Populate our device list

                myFtdiDevice.GetDeviceList(ftdiDeviceList);
                
                // Open the device by the serial number
                if (myFtdiDevice.OpenBySerialNumber(ftdiDeviceList[currentFTDIDevice].SerialNumber) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
               
                    return null;
                }
                // The port is opened and set to 115200 baud, 8 data bits, 1 stop bit, no parity
                // and no flow control. If any of these steps fails, the method returns null.
                if (myFtdiDevice.SetBaudRate(115200) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;

                if (myFtdiDevice.SetDataCharacteristics(FTD2XX_NET.FTDI.FT_DATA_BITS.FT_BITS_8, FTD2XX_NET.FTDI.FT_STOP_BITS.FT_STOP_BITS_1, FTD2XX_NET.FTDI.FT_PARITY.FT_PARITY_NONE) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;

                // Set up device flow control
                if (myFtdiDevice.SetFlowControl(FTD2XX_NET.FTDI.FT_FLOW_CONTROL.FT_FLOW_NONE, 0x11, 0x13) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;

                // Set the read timeout to 5 seconds, the write timeout to infinite
                if (myFtdiDevice.SetTimeouts(5000, 0) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    return null;
                string comPort = "";
                // The COM port name is read while the device is open. The device is then closed so
                // the port can be opened under that name.
                myFtdiDevice.GetCOMPort(out comPort);

                    // Close the device

                if (myFtdiDevice.IsOpen)
                          myFtdiDevice.Close();


                return comPort;
            }
            catch (Exception ex)
            {

                // Any exception is written to the console and reported as null, the same result as
                // no device being found.
                Console.WriteLine(ex.Message);
                return null;
            }
            finally
            {
                // A failed setup step or an exception leaves no device open either.
                if (myFtdiDevice.IsOpen)
                    myFtdiDevice.Close();
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(63, 86);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 20);
            this.textBox1.TabIndex = 0;
            // 
            // Emit_FTDI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "Emit_FTDI";
            this.Text = "Emit_FTDI";
            this.Load += new System.EventHandler(this.Emit_FTDI_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
