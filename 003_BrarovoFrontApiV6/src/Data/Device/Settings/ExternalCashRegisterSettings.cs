/*
 * Extends the generic device settings with two lists for cash registers, tax items and payment
 * items, both plain settable properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class ExternalCashRegisterSettings : ExternalDeviceSettings
	{
		/// <summary>
		/// Both lists start null and no constructor fills them, so callers must assign them before
		/// enumerating.
		/// </summary>
		private List<FiscalRegisterTaxItem> fiscalRegisterTaxItems;
		private List<FiscalRegisterPaymentItem> fiscalRegisterPaymentItems;



		public List<FiscalRegisterTaxItem> FiscalRegisterTaxItems
		{
			get => this.fiscalRegisterTaxItems;
			set => this.fiscalRegisterTaxItems = value;
		}


		public List<FiscalRegisterPaymentItem> FiscalRegisterPaymentItems
		{
			get => this.fiscalRegisterPaymentItems;
			set => this.fiscalRegisterPaymentItems = value;
		}
	}
}
