using System.Linq;
using System.Net.NetworkInformation;

namespace Galtarix.SAL.Common
{
    /// <summary>
    /// Identifies this machine.
    /// </summary>
    internal static class MachineId
    {
        /// <summary>
        /// The hardware address of the first network interface that has one, as hex digits; empty
        /// when there is none.
        /// </summary>
        public static string MacAddress
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(i => i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(i => i.GetPhysicalAddress().ToString())
                    .FirstOrDefault(i => !string.IsNullOrEmpty(i) && i.Trim('0').Length > 0) ?? string.Empty;
            }
        }
    }
}
