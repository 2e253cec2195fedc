/*
 * Root settings object for an external device: a code, an optional device id and a list of
 * individual settings, built on DeviceSettings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Entities contains many references.")]
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	[XmlRoot]
	public class ExternalDeviceSettings : DeviceSettings
	{
		private string code;
		private Guid? deviceId;
		
		[XmlElement]
		private List<ExternalDeviceSetting> settings;

		public string Code
		{
			get => this.code;
			set => this.code = value;
		}
		
		
		public Guid? DeviceId
		{
			get => this.deviceId;
			set => this.deviceId = value;
		}


		/// <summary>
		/// Items are instances of ExternalDeviceSetting subclasses; the XmlInclude list on that
		/// base is what lets XmlSerializer handle them here.
		/// </summary>
		public List<ExternalDeviceSetting> Settings
		{
			get => this.settings;
			set => this.settings = value;
		}
	}
}
