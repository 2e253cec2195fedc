/*
 * A named, labelled setting carrying a list of selectable values and an IsList flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class ExternalDeviceCustomEnumSetting : ExternalDeviceSetting
	{
		private bool isList;
		/// <summary>
		/// Null until assigned, since neither constructor creates the list; nothing here checks how
		/// many values are marked IsDefault.
		/// </summary>
		private List<ExternalDeviceCustomEnumSettingValue> values;


		public bool IsList
		{
			get => this.isList;
			set => this.isList = value;
		}


		public List<ExternalDeviceCustomEnumSettingValue> Values
		{
			get => this.values;
			set => this.values = value;
		}
        
        

		public ExternalDeviceCustomEnumSetting() : base() {}

        
        /// <summary>
        /// Sets only name and label through the base; IsList stays false and Values stays null.
        /// </summary>
        public ExternalDeviceCustomEnumSetting(string name, string label) : base(name, label) {}
	}
}
