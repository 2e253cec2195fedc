/*
 * A named numeric setting with optional bounds, an optional default and a kind choosing integer,
 * amount or money.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class ExternalDeviceNumberSetting : ExternalDeviceSetting
	{
		/// <summary>
		/// Each of the three may be null; values are stored unchecked, so a min of 10 with a max of
		/// 5, or a default of 20 with bounds 0 and 10, is kept as given.
		/// </summary>
		private decimal? minValue;
		private decimal? maxValue;
		private decimal? defaultValue;
		private ExternalDeviceNumberSettingKind settingKind;



		public decimal? MinValue
		{
			get => this.minValue;
			set => this.minValue = value;
		}


		public decimal? MaxValue
		{
			get => this.maxValue;
			set => this.maxValue = value;
		}


		public decimal? DefaultValue
		{
			get => this.defaultValue;
			set => this.defaultValue = value;
		}


		public ExternalDeviceNumberSettingKind SettingKind
		{
			get => this.settingKind;
			set => this.settingKind = value;
		}
		
		

		/// <summary>
		/// SettingKind falls back to Integer, the enum's zero value, when built this way.
		/// </summary>
		public ExternalDeviceNumberSetting() : base() {}
		
		
		/// <summary>
		/// The base receives name and label first, then the four numeric fields are copied in.
		/// </summary>
		public ExternalDeviceNumberSetting(decimal? minValue, decimal? maxValue, decimal? defaultValue, ExternalDeviceNumberSettingKind settingKind, string name, string label) : base(name, label)
		{
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.defaultValue = defaultValue;
			this.settingKind = settingKind;
		}
	}
}
