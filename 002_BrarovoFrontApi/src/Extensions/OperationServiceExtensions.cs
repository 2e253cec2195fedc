/*
 * Turns single edits into one-call operations on IOperationService. Each extension passes a lambda
 * to Submit, which opens an edit session, applies that one edit and submits it with the given
 * credentials. An IOrder can be handed to the session because IOrder derives from IOrderStub.
 */
using System;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api.Extensions
{
    /// <summary>
    /// Правки заказа, выполняемые одной сессией редактирования.
    /// </summary>
    public static class OperationServiceExtensions
    {
        /// <summary>
        /// Each call opens its own session, so two of these calls produce two separate submits.
        /// </summary>
        public static void SetOrderType(this IOperationService operations, IOrderType orderType, IOrder order, ICredentials credentials)
            => Submit(operations, credentials, s => s.SetOrderType(orderType, order));

        public static void AddOrderExternalData(this IOperationService operations, string key, string value, bool isPublic, IOrder order, ICredentials credentials)
            => Submit(operations, credentials, s => s.AddOrderExternalData(key, value, isPublic, order));

        public static void ChangePaymentItemSum(this IOperationService operations, decimal sum, decimal minSum, decimal maxSum, IPaymentItem paymentItem, IOrder order, ICredentials credentials)
            => Submit(operations, credentials, s => s.ChangePaymentItemSum(sum, minSum, maxSum, paymentItem, order));

        public static void AddDiscount(this IOperationService operations, IDiscountType discountType, IOrder order, ICredentials credentials)
            => Submit(operations, credentials, s => s.AddDiscount(discountType, order));

        public static void DeletePaymentItem(this IOperationService operations, IPaymentItem paymentItem, IOrder order, ICredentials credentials)
            => Submit(operations, credentials, s => s.DeletePaymentItem(paymentItem, order));

        /// <summary>
        /// Runs in a fixed order: create the session, apply the edit, then call SubmitChanges with
        /// that same session. If the edit throws, this method submits nothing.
        /// </summary>
        private static void Submit(IOperationService operations, ICredentials credentials, Action<IEditSession> edit)
        {
            var session = operations.CreateEditSession();
            edit(session);
            operations.SubmitChanges(credentials, session);
        }
    }
}
