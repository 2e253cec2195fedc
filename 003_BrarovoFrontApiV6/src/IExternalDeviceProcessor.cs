/*
 * Base contract for every device processor: id, name, type and agent info, plus Start, Stop, Setup
 * with new settings and RemoveDevice.
 */
using System;
using Brarovo.Front.Api.V6.Data.Device;
using Brarovo.Front.Api.V6.Data.Device.Results;
using Brarovo.Front.Api.V6.Data.Device.Settings;

namespace Brarovo.Front.Api.V6
{
	public interface IExternalDeviceProcessor
	{
		Guid DeviceId { get; }
		
		
		string DeviceName { get; }
		
		
		DeviceType DeviceType { get; }
		
		
		AgentDeviceInfo GetAgentDeviceInfo();
		
		
		void Start();
		
		
		void Stop();
		
		void Setup(ExternalDeviceSettings settings);
		
		
		void RemoveDevice();

	}
}
