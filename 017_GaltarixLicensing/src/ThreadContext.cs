/*
 * Keeps one repository per thread; GetContext returns it, or a new repository built from the name
 * that is not stored.
 */
using System;

namespace Galtarix.Licensing
{
	internal class ThreadContext
	{
		[ThreadStatic]
		private static LicenseUsageRepository context;

		internal static LicenseUsageRepository GetContext(string name)
		{
			return context ?? new LicenseUsageRepository(name);
		}

		internal static void SetContext(LicenseUsageRepository value)
		{
			context = value;
		}
	}
}
