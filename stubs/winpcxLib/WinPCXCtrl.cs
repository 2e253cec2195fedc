// Stand-in for the COM client winpcxLib of the loyalty-points server, which is not available here and
// which Mono could not create (it has no COM class registry). The client's types that 004 calls; the
// server's part is the in-process Ledger.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace winpcxLib
{
    [ComImport, Guid("1DAE2161-9E2E-4C2E-AA58-E66A552DE8F5"), CoClass(typeof(WinPCXCtrlClass))]
    public interface WinPCXCtrl
    {
        string ConnectionString { get; set; }
        int ConnectTimeout { get; set; }
        int SendRecvTimeout { get; set; }
        int BackgndFlushPeriod { get; set; }
        string Terminal { get; set; }
        string Location { get; set; }
        string PartnerID { get; set; }
        string CertSubjectName { get; set; }
        int Init();
        int EnableBkgndFlush(int enable);
        string GetErrorMessage(int status);
        AuthRequest CreateAuthRequest();
        AuthResponse CreateAuthResponse();
        TokenResponse CreateTokenResponse();
        InfoRequest CreateInfoRequest();
        Extension CreateExtension();
        winpcxChequeItem CreateChequeItem();
        winpcxPaymentItem CreatePaymentItem();
        winpcxRefundRequest CreateRefundRequest();
        winpcxRefundResponse CreateRefundResponse();
        int GetAuthToken(AuthRequest request, TokenResponse response);
        int GetInfo_V1(InfoRequest request, AuthResponse response);
        int AuthPoints_V1(AuthRequest request, AuthResponse response, int flags);
        int Refund_V1(winpcxRefundRequest request, winpcxRefundResponse response, int flags);
    }

    public interface IWinPCXCtrl
    {
        void Finalize();
    }

    public class WinPCXCtrlClass : WinPCXCtrl, IWinPCXCtrl
    {
        private bool initialized;

        public string ConnectionString { get; set; }
        public int ConnectTimeout { get; set; }
        public int SendRecvTimeout { get; set; }
        public int BackgndFlushPeriod { get; set; }
        public string Terminal { get; set; }
        public string Location { get; set; }
        public string PartnerID { get; set; }
        public string CertSubjectName { get; set; }

        /// <summary>Needs the server's address and the terminal's identity.</summary>
        public int Init()
        {
            initialized = !string.IsNullOrEmpty(ConnectionString) && !string.IsNullOrEmpty(Terminal)
                && !string.IsNullOrEmpty(Location) && !string.IsNullOrEmpty(PartnerID);
            return initialized ? Ledger.Ok : Ledger.NotInitialized;
        }

        public int EnableBkgndFlush(int enable) => Ledger.Ok;

        public string GetErrorMessage(int status) => Ledger.ErrorMessage(status);

        public AuthRequest CreateAuthRequest() => new AuthRequest();
        public AuthResponse CreateAuthResponse() => new AuthResponse();
        public TokenResponse CreateTokenResponse() => new TokenResponse();
        public InfoRequest CreateInfoRequest() => new InfoRequest();
        public Extension CreateExtension() => new Extension();
        public winpcxChequeItem CreateChequeItem() => new winpcxChequeItem();
        public winpcxPaymentItem CreatePaymentItem() => new winpcxPaymentItem();
        public winpcxRefundRequest CreateRefundRequest() => new winpcxRefundRequest();
        public winpcxRefundResponse CreateRefundResponse() => new winpcxRefundResponse();

        public int GetAuthToken(AuthRequest request, TokenResponse response) =>
            initialized ? Ledger.IssueToken(request, response) : Ledger.NotInitialized;

        public int GetInfo_V1(InfoRequest request, AuthResponse response) =>
            initialized ? Ledger.Balance(request, response) : Ledger.NotInitialized;

        public int AuthPoints_V1(AuthRequest request, AuthResponse response, int flags) =>
            initialized ? Ledger.Authorize(request, response) : Ledger.NotInitialized;

        public int Refund_V1(winpcxRefundRequest request, winpcxRefundResponse response, int flags) =>
            initialized ? Ledger.Refund(request, response) : Ledger.NotInitialized;

        void IWinPCXCtrl.Finalize()
        {
            initialized = false;
        }
    }

    public class Extension : IExtension
    {
        private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

        public string Type { get; set; }
        public int Critical { get; set; }

        public int AddParam(string name, string value)
        {
            parameters.Add(new KeyValuePair<string, string>(name, value));
            return 0;
        }

        public string GetParamName(int index) => parameters[index].Key;
        public string GetParamValue(int index) => parameters[index].Value;
        public int GetParamCount() => parameters.Count;
    }

    /// <summary>A list of request items.</summary>
    public class ItemList<T> : List<T>
    {
        public void AddItem(T item) => Add(item);
    }

    public class Authentication
    {
        public string PurchaseId { get; set; }
        public string Token { get; set; }
    }

    public class AuthRequest
    {
        public string ClientID { get; set; }
        public int ClientIDType { get; set; }
        /// <summary>In minor units.</summary>
        public string Amount { get; set; }
        public string Currency { get; set; }
        public Authentication Authentication { get; } = new Authentication();
        public ItemList<IExtension> Extensions { get; } = new ItemList<IExtension>();
        public ItemList<winpcxPaymentItem> Payment { get; } = new ItemList<winpcxPaymentItem>();
        public ItemList<winpcxChequeItem> Cheque { get; } = new ItemList<winpcxChequeItem>();
    }

    public class InfoRequest
    {
        public string ClientID { get; set; }
        public int ClientIDType { get; set; }
        public ItemList<IExtension> Extensions { get; } = new ItemList<IExtension>();
        public ItemList<winpcxChequeItem> Cheque { get; } = new ItemList<winpcxChequeItem>();
    }

    public class winpcxRefundRequest
    {
        public string OrigID { get; set; }
        public string OrigLocation { get; set; }
        public string OrigPartnerID { get; set; }
        public string OrigTerminal { get; set; }
        public string ClientID { get; set; }
        public int ClientIDType { get; set; }
        public string Amount { get; set; }
        public string Currency { get; set; }
        public ItemList<IExtension> Extensions { get; } = new ItemList<IExtension>();
        public ItemList<winpcxPaymentItem> Payment { get; } = new ItemList<winpcxPaymentItem>();
        public ItemList<winpcxChequeItem> Cheque { get; } = new ItemList<winpcxChequeItem>();
    }

    public class winpcxPaymentItem
    {
        /// <summary>P: points spent, C: cash, I: card, N: paid with points.</summary>
        public string PayMeans { get; set; }
        /// <summary>In minor units.</summary>
        public string Amount { get; set; }
    }

    public class winpcxChequeItem
    {
        public string Product { get; set; }
        public float Quantity { get; set; }
        /// <summary>In minor units, as a number or as text.</summary>
        public object Amount { get; set; }
    }

    public class Transaction
    {
        public string ID { get; set; }
        public DateTime DateTime { get; set; }
    }

    public class CardInfoItem
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Relation { get; set; }
        public string Value { get; set; }
    }

    public class AuthResponse
    {
        internal readonly List<CardInfoItem> CardInfo = new List<CardInfoItem>();

        public string ChequeMessage { get; set; }
        /// <summary>In hundredths of a point.</summary>
        public string MaxChequePoints { get; set; }
        /// <summary>In hundredths of a point.</summary>
        public string MinChequePoints { get; set; }
        public Transaction Transaction { get; } = new Transaction();
        public int GetCardInfoItemCount() => CardInfo.Count;
        public object GetCardInfoItemAt(int index) => CardInfo[index];
    }

    public class TokenResponse
    {
        public string ValidThrough { get; set; }
    }

    public class winpcxRefundResponse
    {
        public string ChequeMessage { get; set; }
        public Transaction Transaction { get; } = new Transaction();
        public Extension Extensions { get; } = new Extension();
    }
}
