/*
 * Factory contract that names its device kind by code, supplies default settings and builds a
 * processor for a given device id.
 */
using System;
using Brarovo.Front.Api.V6.Data.Device.Settings;

namespace Brarovo.Front.Api.V6
{
	public interface IExternalDeviceProcessorCreator
	{
		string CodeName { get; }


		ExternalDeviceSettings DefaultDeviceSettings { get; }
        
        
        IExternalDeviceProcessor CreateDeviceProcessor(Guid deviceId, ExternalDeviceSettings deviceSettings);
	}
}
