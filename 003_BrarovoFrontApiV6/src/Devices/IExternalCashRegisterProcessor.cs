/*
 * Contract for a cash register driver, adding to the base processor fiscal cheques, X and Z
 * reports, session and drawer control, cash in and out, raw commands and customer display output.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.V6.Data.Device;
using Brarovo.Front.Api.V6.Data.Device.Results;
using Brarovo.Front.Api.V6.Data.Device.Settings;
using Brarovo.Front.Api.V6.Data.Device.Tasks;

namespace Brarovo.Front.Api.V6.Devices
{
	public interface IExternalCashRegisterProcessor : IExternalDeviceProcessor
	{
		CashRegisterResult DoCheque(ChequeTask chequeTask);


		CashRegisterResult GetCashRegisterData();


		CashRegisterResult DoZReport(bool printEklzReport);


		/// <summary>
		/// The caller names in the collection which status fields it wants filled.
		/// </summary>
		CashRegisterStatus GetCashRegisterStatus(ICollection<CashRegisterStatusField> statusFields);


		CashRegisterResult DoXReport();


		/// <summary>
		/// Returns nothing, unlike the cheque, report and cash calls that yield a
		/// CashRegisterResult.
		/// </summary>
		void PrintText(string text, Guid cashierId, string cashierName);


		void DoOpenSession();


		CashRegisterResult DoPayIn(decimal sum, Guid cashierId);


		CashRegisterResult DoPayOut(decimal sum, Guid cashierId);


		void OpenDrawer();


		bool IsDrawerOpened();


		QueryInfoResult GetQueryInfo();


		/// <summary>
		/// The reply to a raw command comes back as an AgentDocument, a list of text lines.
		/// </summary>
		AgentDocument DirectIo(CommandExecute execute);


		CashRegisterResult DoBillCheque(BillTask billTask);


		void DoCorrection(CorrectionTask task);


		void CustomerDisplayIdle(TimeSpan timeToIdle);


		void CustomerDisplayText(CustomerDisplayTextTask task);


		CashRegisterDriverParameters GetCashRegisterDriverParameters();
	}
}
