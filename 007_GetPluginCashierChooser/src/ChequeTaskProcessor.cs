/*
 * Supplies the cashier name for each printed cheque. Before a cheque goes to the register,
 * BeforeDoCheckAction swaps the current user's name for the cashier they chose in
 * CashierSelectionHandler, if any. All other register hooks, for sessions, pay-ins, pay-outs and X
 * and Z reports, have empty bodies and change nothing.
 */
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.UI;

namespace Get.Plugin.CashierChooser
{
    internal class ChequeTaskProcessor : IChequeTaskProcessor
    {
        public bool IsPrimary => false;

        public void AfterDoCheckAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device, IViewManager viewManager)
        {

        }

        public void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {

        }

        public void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {

        }

        public void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {

        }

        public void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {

        }

        public void AfterZReport(ICashRegisterInfo device, PostResult result, IUser authUser, IViewManager viewManager)
        {

        }

        public BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager)
        {
            // Example: if user A chose cashier B earlier this session, the map holds A → B and the
            // cheque is printed with B; with no entry it keeps A.
            var currentUser = PluginContext.Operations.GetCurrentUser().Name;

            if (CashierSelectionHandler.SelectedCashiersByUser.ContainsKey(currentUser))
            {
                currentUser = CashierSelectionHandler.SelectedCashiersByUser[currentUser];
            }

            // Only CashierName is set; the other members of the result keep their defaults.
            return new BeforeDoCheckActionResult
            {
                CashierName = currentUser
            };
        }

        public void BeforeOpenSession(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {

        }

        public void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager)
        {

        }

        /// <summary>
        /// sumToPayOut is passed by ref but left untouched, so the pay-out amount stays as
        /// requested.
        /// </summary>
        public void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, IViewManager viewManager)
        {

        }

        public void BeforeXReport(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {

        }

        public void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser authUser, IViewManager viewManager)
        {

        }
    }
}
