/*
 * A named text setting with a default value, a maximum length and an optional list of allowed
 * values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class ExternalDeviceStringSetting : ExternalDeviceSetting
	{
		private string defaultValue;
		/// <summary>
		/// Starts at 0; the class stores the limit without checking DefaultValue against it.
		/// </summary>
		private int maxLength;
		/// <summary>
		/// Null until a caller assigns it, since neither constructor creates it.
		/// </summary>
		private List<string> allowedValues;


        public string DefaultValue
        {
            get => this.defaultValue;
            set => this.defaultValue = value;
        }


        public int MaxLength
        {
            get => this.maxLength;
            set => this.maxLength = value;
        }


        public List<string> AllowedValues
        {
            get => this.allowedValues;
            set => this.allowedValues = value;
        }
        


        public ExternalDeviceStringSetting() : base() {}

        
        /// <summary>
        /// Passes name and label to the base only; the other three fields keep their defaults.
        /// </summary>
        public ExternalDeviceStringSetting(string name, string label) : base(name, label) {}
	}
}
