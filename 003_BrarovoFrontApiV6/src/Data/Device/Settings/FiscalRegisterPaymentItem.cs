/*
 * Pairs a payment id with a payment name, both strings; cash register settings hold a list of
 * these.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Front.Api.V6.Data.Device.Settings
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "The namespace groups entities in the context.")]
	public class FiscalRegisterPaymentItem
	{
		/// <summary>
		/// Kept as a string, not a Guid, so any text form of identifier is accepted.
		/// </summary>
		private string paymentId;
		private string paymentName;



		public string PaymentId
		{
			get => this.paymentId;
			set => this.paymentId = value;
		}


		public string PaymentName
		{
			get => this.paymentName;
			set => this.paymentName = value;
		}
	}
}
