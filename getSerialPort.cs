using System;
using System.Management;
using System.Management.Automation;
using System.Windows.Forms;


namespace RalraRio
{
	class getSerialPort
	{
      

		[STAThread]
		public static void Main()
		{
                     // This resolves to RalraRio.ManagementObjectSearcher, since types in the
                     // enclosing namespace take precedence over imports.
                     try {new ManagementObjectSearcher();
			   }
			
			catch (ManagementException ME) {}
			
			EmitVersion.checkversion();
			IxteLix form = new IxteLix();
			form.Text = EmitVersion.EmitHeader(Emit_FTDI.sjekkUSB());
			form.SendData(form.Text);
			Application.Run(form);
					
		}
   
}		
}
