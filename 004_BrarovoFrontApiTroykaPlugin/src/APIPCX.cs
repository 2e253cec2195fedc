/*
 * Wraps one shared winpcxLib control, configured from application settings, and exposes static
 * calls that request an auth token, query balance and cheque limits, authorize points and refund
 * them. Each public method gets the control through the PCX property, builds a request with the
 * control's factory methods, and attaches two critical extensions carrying the receipt and cheque
 * number. It converts decimal amounts to whole hundredths, calls the library, and turns the
 * integer status into a PCXResult, where zero means success. Any exception becomes a result with
 * ErrorCode -1 instead of propagating. Finalise shuts the control down and clears it, so the next
 * call builds a new one.
 */
using System;
using System.Collections.Generic;


using Newtonsoft.Json;

namespace Brarovo.Front.Api.TroykaPlugin
{
    public static class APIPCX
    {

        /// <summary>
        /// The one control shared by every call; it is null only after Finalise until the next
        /// access through PCX.
        /// </summary>
        private static winpcxLib.WinPCXCtrl _pcx;
        /// <summary>
        /// Every operation goes through this getter, so a call made after Finalise re-runs InitPCX
        /// and gets a freshly initialized control.
        /// </summary>
        private static winpcxLib.WinPCXCtrl PCX
        {
            get
            {
                if(_pcx == null)
                {
                    _pcx = InitPCX();
                }
                return _pcx;
            }
        }

        /// <summary>
        /// Runs the first time the class is used, so the control exists before Start or any
        /// request; if InitPCX throws here, the runtime reports a TypeInitializationException and
        /// the class stays unusable for the process.
        /// </summary>
        static APIPCX()
        {
            _pcx = InitPCX();
            PluginContext.Log.Info("PCX initiated");
        }



        /// <summary>
        /// Copies all connection, timeout, terminal, location, partner and certificate settings
        /// onto a new control before calling Init. A nonzero Init status becomes an exception
        /// carrying the library's own message, and background flushing is switched on only after
        /// Init succeeds.
        /// </summary>
        private static winpcxLib.WinPCXCtrl InitPCX()
        {
            // The client is created through its coclass, as the interop assembly declares it.
            var res = new winpcxLib.WinPCXCtrl();
            if(res == null)
            {
                throw new ArgumentNullException("PCX не проинициализирована");
            }

            res.ConnectionString = Properties.Settings.Default.ConnectionString;
            res.ConnectTimeout = Properties.Settings.Default.ConnectTimeout;
            res.SendRecvTimeout = Properties.Settings.Default.SendRecvTimeout;
            res.BackgndFlushPeriod = Properties.Settings.Default.BackgndFlushPeriod;
            res.Terminal = Properties.Settings.Default.Terminal;
            res.Location = Properties.Settings.Default.Location;
            res.PartnerID = Properties.Settings.Default.PartnerID;
            res.CertSubjectName = Properties.Settings.Default.CertSubjectName;
            int ret = res.Init();
            if (ret != 0)
            {
                throw new Exception(res.GetErrorMessage(ret));
            }

            res.EnableBkgndFlush(1);

            return res;
        }



        /// <summary>
        /// Builds an auth request for the client and amount, tagged with the purchase ID, and asks
        /// the library for a token. On success the token's ValidThrough value is returned in Extra.
        /// </summary>
        public static PCXResult GetAuthToken(string ClientID, string receipt, string chequeNUM, string purchaseID, decimal amount)
        {
            try
            {
                winpcxLib.AuthRequest authReq = PCX.CreateAuthRequest();
                authReq.ClientID = ClientID;
                // The ID type comes from the ID length alone: an 11-character or longer ID gets
                // type 4, and a 10-character or shorter one gets type 5.
                authReq.ClientIDType = ClientID.Length > 10 ? 4 : 5;
                // The amount is sent as whole hundredths in a string, and the cast truncates:
                // 150.75 becomes "15075", and 10.999 becomes "1099".
                authReq.Amount = ((int)(amount * 100)).ToString();
                authReq.Currency = "643";
                authReq.Authentication.PurchaseId = purchaseID;

                winpcxLib.Extension ext = PCX.CreateExtension();
                ext.Type = "CHEQUE_MSG_REQ";
                ext.Critical = 1;
                ext.AddParam("MSG_REQ", "Y");
                authReq.Extensions.AddItem(ext);

                ext = PCX.CreateExtension();
                ext.Type = "PURCHASE_EXT_PARAMS";
                ext.Critical = 1;
                ext.AddParam("RECEIPT", receipt);
                ext.AddParam("CHEQUE_NUM", chequeNUM);
                authReq.Extensions.AddItem(ext);

                winpcxLib.TokenResponse authResp = PCX.CreateTokenResponse();


                var status = PCX.GetAuthToken(authReq, authResp);

                if (status == 0)
                {
                    return new PCXResult() { Success = true, Extra = authResp.ValidThrough };
                }
                else
                {

                    return new PCXResult() { Success = false, ErrorCode = status, ErrorMessage = PCX.GetErrorMessage(status) };
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as a missing ClientID reaching .Length, is returned as
                // ErrorCode -1 with the message and the full exception text in Extra.
                return new PCXResult() { Success = false, ErrorCode = -1, ErrorMessage = ex.Message, Extra = ex.ToString() };
            }

        }

        /// <summary>
        /// Only logs; the control has already been built by the static constructor when this first
        /// touches the class.
        /// </summary>
        internal static void Start()
        {
            PluginContext.Log.Info("API PCX started");
        }



        /// <summary>
        /// Sends an info request with the client, the two extensions and the optional cheque lines.
        /// It reports the cheque message, the allowed minimum and maximum points, and whether the
        /// card permits spending.
        /// </summary>
        public static PCXResult GetBalance(string chequeNUM, string receipt, string ClientID, List<ChequeItem> items)
        {
            try
            {
                winpcxLib.InfoRequest balReq = PCX.CreateInfoRequest();
                balReq.ClientID = ClientID;
                balReq.ClientIDType = ClientID.Length > 10 ? 4 : 5;
                winpcxLib.AuthResponse balResp = PCX.CreateAuthResponse();


                winpcxLib.Extension ext = PCX.CreateExtension();
                ext.Type = "CHEQUE_MSG_REQ";
                ext.Critical = 1;
                ext.AddParam("MSG_REQ", "Y");
                balReq.Extensions.AddItem(ext);



                ext = PCX.CreateExtension();
                ext.Type = "PURCHASE_EXT_PARAMS";
                ext.Critical = 1;
                ext.AddParam("RECEIPT", receipt);
                ext.AddParam("CHEQUE_NUM", chequeNUM);
                balReq.Extensions.AddItem(ext);

                // A null item list sends the request with no cheque lines.
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        var citem = PCX.CreateChequeItem();
                        citem.Product = item.product;
                        citem.Quantity = item.quantity;
                        citem.Amount = (int)(item.amount * 100);
                        balReq.Cheque.AddItem(citem);
                    }
                }


                // Stays true unless some card info item is named "CS" with a value other than "A";
                // one such item is enough to set it false.
                bool active = true;

                var status = PCX.GetInfo_V1(balReq, balResp);

                // Every card info item is logged, whatever the status, before any outcome is
                // chosen.
                for (int i = 0; i < balResp.GetCardInfoItemCount(); i++)
                {
                    var cardInfoItem = balResp.GetCardInfoItemAt(i) as winpcxLib.CardInfoItem;
                    PluginContext.Log.InfoFormat("Name:{0}. Type:{1}. Relation:{2}. Value:{3}", cardInfoItem.Name, cardInfoItem.Type, cardInfoItem.Relation, cardInfoItem.Value);
                    if (cardInfoItem.Name == "CS" && cardInfoItem.Value != "A")
                    {
                        active = false;
                    }

                }



                // Three outcomes: status 0 with an active card, status 0 with an inactive card, or
                // a library error.
                if (status == 0 && active)
                {
                    // The point limits arrive as strings in hundredths: "2500" gives 25.
                    // decimal.Parse uses the current culture, and a parse failure falls into the
                    // catch below.
                    return new PCXResult() { Success = true, Cheque = balResp.ChequeMessage, MaxPoints = decimal.Parse(balResp.MaxChequePoints) / 100, MinPoints = decimal.Parse(balResp.MinChequePoints) / 100, Active = active };
                }
                else if (status == 0 && !active)
                {

                    // Success stays true here while ErrorCode is -1 and the message is set, so
                    // callers must check Active or ErrorCode, not only Success.
                    return new PCXResult() { Success = true, ErrorCode = -1, Cheque = balResp.ChequeMessage, ErrorMessage = "Списание запрещено", MaxPoints = decimal.Parse(balResp.MaxChequePoints) / 100, MinPoints = decimal.Parse(balResp.MinChequePoints) / 100, Active = active };

                }
                else
                {

                    return new PCXResult() { Success = false, ErrorCode = status, ErrorMessage = PCX.GetErrorMessage(status), Active = active };
                }

            }
            catch (Exception ex)
            {
                return new PCXResult() { Success = false, ErrorCode = -1, ErrorMessage = ex.Message, Extra = ex.ToString() };
            }



        }

        /// <summary>
        /// Authorizes a purchase paid by several means, optionally confirmed with a purchase ID and
        /// token. The total amount is the sum of all four amounts.
        /// </summary>
        public static PCXResult AuthPoints(decimal amountNal, decimal amountCard, decimal amountBonus, decimal withdrawbonus, string receipt, string chequeNUM, string clientID, List<ChequeItem> items, string purchaseID = null, string token = null)
        {

            // A short token is left-padded with zeros to four characters, so "7" becomes "0007"; a
            // longer token is left unchanged.
            if (token != null)
            {
                token = token.PadLeft(4, '0');
            }

            try
            {
                int status;

                winpcxLib.AuthRequest authReq = PCX.CreateAuthRequest();
                winpcxLib.AuthResponse authResp = PCX.CreateAuthResponse();

                winpcxLib.IExtension ext = PCX.CreateExtension();
                ext.Type = "CHEQUE_MSG_REQ";
                ext.Critical = 1;
                ext.AddParam("MSG_REQ", "Y");
                authReq.Extensions.AddItem(ext);

                ext = PCX.CreateExtension();
                ext.Type = "PURCHASE_EXT_PARAMS";
                ext.Critical = 1;
                ext.AddParam("RECEIPT", receipt);
                ext.AddParam("CHEQUE_NUM", chequeNUM);
                authReq.Extensions.AddItem(ext);

                authReq.ClientID = clientID;
                authReq.ClientIDType = clientID.Length > 10 ? 4 : 5;
                authReq.Currency = "643";
                // The sum is taken before the conversion, so truncation happens once: 100 + 50 + 0
                // + 20.5 gives "17050".
                authReq.Amount = ((int)((amountNal + amountCard + amountBonus + withdrawbonus) * 100)).ToString();


                // The authentication block is filled only when both the purchase ID and the token
                // are given; if either is missing, neither is sent.
                if (purchaseID != null && token != null)
                {
                    authReq.Authentication.PurchaseId = purchaseID;
                    authReq.Authentication.Token = token;
                }

                // Each nonzero amount adds one payment line in the order P, C, I, N; zero amounts
                // add none.
                if (withdrawbonus != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "P";
                    payItem.Amount = ((int)(withdrawbonus * 100)).ToString();
                    authReq.Payment.AddItem(payItem);
                }

                if (amountNal != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "C";
                    payItem.Amount = ((int)(amountNal * 100)).ToString();
                    authReq.Payment.AddItem(payItem);
                }

                if (amountCard != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "I";
                    payItem.Amount = ((int)(amountCard * 100)).ToString();
                    authReq.Payment.AddItem(payItem);
                }

                if (amountBonus != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "N";
                    payItem.Amount = ((int)(amountBonus * 100)).ToString();
                    authReq.Payment.AddItem(payItem);
                }

                // Each cheque line carries its amount as whole hundredths in a string, truncated
                // like the totals.
                foreach (var item in items)
                {
                    winpcxLib.winpcxChequeItem citem = PCX.CreateChequeItem();
                    citem.Product = item.product;
                    citem.Quantity = item.quantity;
                    citem.Amount = ((int)(item.amount * 100)).ToString();
                    authReq.Cheque.AddItem(citem);
                }

                status = PCX.AuthPoints_V1(authReq, authResp, 0);

                // The transaction ID is read whatever the status, so both the success and the
                // failure result carry it.
                var transactionId = authResp.Transaction.ID;



                if (status == 0)
                {
                    return new PCXResult() { Success = true, Cheque = authResp.ChequeMessage, TransactionID = transactionId };
                }
                else
                {

                    return new PCXResult() { Success = false, ErrorCode = status, ErrorMessage = PCX.GetErrorMessage(status), Cheque = authResp?.ChequeMessage, TransactionID = transactionId };
                }




            }
            catch (Exception ex)
            {
               
                return new PCXResult() { Success = false, ErrorCode = -1, ErrorMessage = ex.Message, Extra = ex.ToString() };
            }


        }

        /// <summary>
        /// Refunds against the original transaction origID, using the same extensions, payment
        /// lines and cheque lines as AuthPoints. The original location, partner and terminal are
        /// taken from this terminal's own settings, not from the caller.
        /// </summary>
        public static PCXResult RefundPoints(decimal amountNal, decimal amountCard, decimal amountBonus, decimal withdrawbonus, string receipt, string cheque, string clientID, string origID, List<ChequeItem> items)
        {
            try
            {
                int status;

                winpcxLib.winpcxRefundRequest refReq = PCX.CreateRefundRequest();
                winpcxLib.winpcxRefundResponse refResp = PCX.CreateRefundResponse();

                refReq.OrigID = origID;
                refReq.OrigLocation = Properties.Settings.Default.Location;
                refReq.OrigPartnerID = Properties.Settings.Default.PartnerID;
                refReq.OrigTerminal = Properties.Settings.Default.Terminal;

                winpcxLib.IExtension ext = PCX.CreateExtension();
                ext.Type = "CHEQUE_MSG_REQ";
                ext.Critical = 1;
                ext.AddParam("MSG_REQ", "Y");
                refReq.Extensions.AddItem(ext);

                ext = PCX.CreateExtension();
                ext.Type = "PURCHASE_EXT_PARAMS";
                ext.Critical = 1;
                ext.AddParam("RECEIPT", receipt);
                ext.AddParam("CHEQUE_NUM", cheque);
                refReq.Extensions.AddItem(ext);

                refReq.ClientID = clientID;
                refReq.ClientIDType = clientID.Length > 10 ? 4 : 5;
                refReq.Currency = "643";
                // The refund total is built the same way as in AuthPoints: the four amounts are
                // summed, then truncated to hundredths.
                refReq.Amount = ((int)((amountNal + amountCard + amountBonus + withdrawbonus) * 100)).ToString();


                if (withdrawbonus != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "P";
                    payItem.Amount =((int)(withdrawbonus * 100)).ToString();
                    refReq.Payment.AddItem(payItem);
                }

                if (amountNal != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "C";
                    payItem.Amount = ((int)(amountNal * 100)).ToString();
                    refReq.Payment.AddItem(payItem);
                }

                if (amountCard != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "I";
                    payItem.Amount = ((int)(amountCard * 100)).ToString();
                    refReq.Payment.AddItem(payItem);
                }

                if (amountBonus != 0)
                {
                    winpcxLib.winpcxPaymentItem payItem = PCX.CreatePaymentItem();
                    payItem.PayMeans = "N";
                    payItem.Amount = ((int)(amountBonus * 100)).ToString();
                    refReq.Payment.AddItem(payItem);
                }

                // Unlike AuthPoints, a null item list is allowed here and adds no cheque lines.
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        winpcxLib.winpcxChequeItem citem = PCX.CreateChequeItem();
                        citem.Product = item.product;
                        citem.Quantity = item.quantity;
                        citem.Amount = ((int)(item.amount * 100)).ToString();
                        refReq.Cheque.AddItem(citem);
                    }
                }

                

                status = PCX.Refund_V1(refReq, refResp, 0);



                var transactionId = refResp.Transaction.ID;

                // Collects the response extensions as name=value lines; they are returned in Extra
                // only on failure.
                string str = "";
                // A failure while reading the extensions is appended to the text instead of
                // thrown, so the refund status and transaction ID still reach the caller.
                try
                {
                  
                    winpcxLib.Extension ext1 = refResp.Extensions;
                    for (int i = 0; i < ext1.GetParamCount(); i++)
                    {
                        str += ext1.GetParamName(i) + "=" + ext1.GetParamValue(i) + "\r\n";
                    }

                }
                catch (Exception ex)
                {
                    str += ex.ToString();
                }



                if (status == 0)
                {
                    return new PCXResult() { Success = true, Cheque = refResp.ChequeMessage, TransactionID = transactionId };
                }
                else
                {

                    return new PCXResult() { Success = false, ErrorCode = status, ErrorMessage = PCX.GetErrorMessage(status), Extra=str, Cheque= refResp?.ChequeMessage, TransactionID = transactionId };
                }



            }
            catch (Exception ex)
            {
                return new PCXResult() { Success = false, ErrorCode = -1, ErrorMessage = ex.Message, Extra = ex.ToString() };
            }
        }

        /// <summary>
        /// Calls Finalize through the IWinPCXCtrl interface, then clears the field so the next
        /// access runs InitPCX again. Because the call goes through PCX, calling this when the
        /// field is already null first creates a control and then finalizes it.
        /// </summary>
        internal static void Finalise()
        {
            ((winpcxLib.IWinPCXCtrl)PCX).Finalize();
            _pcx = null;
        }
    }
}
