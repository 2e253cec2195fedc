/*
 * Kinds of numeric setting; Integer has value 0 and so is the default.
 */
using System;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	public enum ExternalDeviceNumberSettingKind
	{
		Integer,
		Amount,
		Money
	}
}
