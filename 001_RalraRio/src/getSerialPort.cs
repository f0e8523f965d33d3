using System.Management;
using System.Management.Automation;


namespace RalraRio
{
	class getSerialPort
	{
      

		public static void Main()
		{
                     // This resolves to RalraRio.ManagementObjectSearcher, since types in the
                     // enclosing namespace take precedence over imports.
                     try {new ManagementObjectSearcher();
			   }
			
			catch (ManagementException ME) {}
			
					
		}
   
}		
}
