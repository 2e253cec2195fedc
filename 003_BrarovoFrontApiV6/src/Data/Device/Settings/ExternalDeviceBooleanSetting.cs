/*
 * A named, labelled setting that holds a boolean default value.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class ExternalDeviceBooleanSetting : ExternalDeviceSetting
	{
		private bool defaultValue;


        public bool DefaultValue
        {
            get => this.defaultValue;
            set => this.defaultValue = value;
        }


        /// <summary>
        /// DefaultValue starts false in both constructors; the two-argument form only passes name
        /// and label to the base.
        /// </summary>
        public ExternalDeviceBooleanSetting() : base() {}

        public ExternalDeviceBooleanSetting(String name, String label) : base(name, label) {}
	}
}
