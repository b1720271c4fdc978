/*
 * A plain holder for a single settable Key string, with no behaviour.
 */
using System.Windows.Forms;
using DMSConnector;
using Microsoft.Win32;

namespace NDEConnectorCore
{
    public class RegBaseKey
    {
        public string Key { get; set; }
    }
}
