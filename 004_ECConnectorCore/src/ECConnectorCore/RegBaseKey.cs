/*
 * Holds a single registry key name as a settable string property.
 */
using DmsNetCommon;
using Microsoft.Win32;

namespace ECConnectorCore
{
	public class RegBaseKey
	{
		public string Key { get; set; }

		public RegBaseKey()
		{

		}
	}
}
