/*
 * Declares an empty class whose only constructor does no work.
 */
using System.Management;


namespace RalraRio
{
   class ManagementObjectSearcher
      {
      
      
      public ManagementObjectSearcher()
    {
    }

		

	}
}
