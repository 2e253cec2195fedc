/*
 * Hands out Msr device objects for POS for .NET magnetic stripe readers, caching one per service
 * object name so that repeated lookups and GetMSRList share the same object.
 */
using System.Collections.Generic;
using Microsoft.PointOfService;

namespace Brarovo.Framework.POS
{
	public static class POSWraper
	{
		private static readonly Dictionary<string, Msr> createdMsrs = new Dictionary<string, Msr>();
		private static PosExplorer explorer;

		private static PosExplorer Explorer
		{
			get
			{
				// The PosExplorer is created on first use and reused for all later enumeration and
				// creation.
				return explorer ?? (explorer = new PosExplorer());
			}
		}

		public static List<Msr> GetMSRList()
		{
			var result = new List<Msr>();
			foreach (DeviceInfo info in MsrDevices())
			{
				result.Add(CreateInstance(info));
			}
			return result;
		}

		public static DeviceCollection MsrDevices()
		{
			return Explorer.GetDevices("Msr");
		}

		public static Msr CreateInstance(DeviceInfo info)
		{
			// A cached name returns the existing Msr; otherwise the new one is stored before it is
			// returned, so later calls get the same object.
			if (createdMsrs.ContainsKey(info.ServiceObjectName))
			{
				return createdMsrs[info.ServiceObjectName];
			}

			//Обходим неявный каст встроенного класа MSR (Msr)Explorer.CreateInstance(info)
			var msrInstance = (Msr)Explorer.CreateInstance(info);
			createdMsrs[info.ServiceObjectName] = msrInstance;
			return msrInstance;
		}
	}
}
