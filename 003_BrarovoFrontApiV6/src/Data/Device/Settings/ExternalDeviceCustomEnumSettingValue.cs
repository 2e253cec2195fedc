/*
 * One selectable value of a custom enum setting: a name, a label and an IsDefault flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class ExternalDeviceCustomEnumSettingValue
	{
		private string name;
		private string label;
		/// <summary>
		/// Defaults to false, and the two-argument constructor leaves it unset, so a value becomes
		/// default only through the property setter.
		/// </summary>
		private bool isDefault;



		public string Name
		{
			get => this.name;
			set => this.name = value;
		}


		public string Label
		{
			get => this.label;
			set => this.label = value;
		}


		public bool IsDefault
		{
			get => this.isDefault;
			set => this.isDefault = value;
		}
		
		
		/// <summary>
		/// Leaves name and label null and IsDefault false.
		/// </summary>
		public ExternalDeviceCustomEnumSettingValue() {}
		
		
		public ExternalDeviceCustomEnumSettingValue(string name, string label)
		{
			this.name = name;
			this.label = label;
		}
	}
}
