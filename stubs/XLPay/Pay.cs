// Stand-in for the XLPay plugin (Alipay/WeChat Pay): no payment app is present, so each request
// answers the code's callback unpaid (Error) in a later frame, unless a test set NextResult.
using System.Collections.Generic;
using UnityEngine;

namespace XLPay
{
    public static class Pay
    {
        public enum PayResult { Success, Error, Cancel, Dealing }
        public delegate void PayCallback(PayResult result, int errorCode);

        /// <summary>Order texts the code asked to pay, oldest first.</summary>
        public static readonly List<string> Orders = new List<string>();
        /// <summary>A test's own answer for the next request only (e.g. Success); null answers Error.</summary>
        public static PayResult? NextResult;

        public static void aliPay(string appId, string orderInfo, PayCallback callback) { Answer(orderInfo, callback); }
        public static void wxPay(string appId, string orderInfo, PayCallback callback) { Answer(orderInfo, callback); }

        static void Answer(string orderInfo, PayCallback callback)
        {
            Orders.Add(orderInfo);
            PayResult result = NextResult ?? PayResult.Error;
            NextResult = null;
            EngineLoop.NextFrame(() => { if (callback != null) callback(result, result == PayResult.Success ? 0 : -1); });
        }
    }
}
