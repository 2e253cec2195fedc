/*
 * Declares staged order edits for one session. Most calls take an IOrderStub, which both existing
 * IOrder and new INewOrderStub values satisfy. Several calls return stubs that later calls take:
 * CreateOrder's order, AddOrderGuest's guest for item calls, AddOrderCompoundItem's stub for
 * AddPrimaryComponent, and any item stub as the parent in AddOrderModifierItem.
 */
using System;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Editors
{
    /// <summary>
    /// Сессия редактирования: изменения применяются в SubmitChanges.
    /// </summary>
    public interface IEditSession
    {
        /// <summary>
        /// number is nullable, so a caller may leave it unset; originName can later be changed by
        /// ChangeOrderOriginName.
        /// </summary>
        INewOrderStub CreateOrder(int? number, string originName);
        void ChangeOrderOriginName(string originName, IOrderStub order);
        INewOrderGuestItemStub AddOrderGuest(string name, IOrderStub order);
        void SetOrderType(IOrderType orderType, IOrderStub order);
        IOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, INewOrderGuestItemStub guest, IProductSize productSize, OrderItemCourse course);
        IOrderCompoundItemStub AddOrderCompoundItem(IProduct product, IOrderStub order, INewOrderGuestItemStub guest, IProductSize productSize, OrderItemCourse course);
        IOrderCompoundItemComponentStub AddPrimaryComponent(IProduct product, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal price);
        void AddOrderModifierItem(decimal amount, IProduct product, IProductGroup productGroup, IOrderStub order, IOrderItemStub parent, decimal price);
        void AddExternalPaymentItem(Guid paymentId, decimal sum, bool isProcessed, IPaymentItemAdditionalData additionalData, IPaymentType paymentType, IOrderStub order);
        void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrderStub order);
        void AddDiscount(IDiscountType discountType, IOrderStub order);
        void ChangePaymentItemSum(decimal sum, decimal minSum, decimal maxSum, IPaymentItem paymentItem, IOrderStub order);
        void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order);
        void AddOrderExternalData(string key, string value, bool isPublic, IOrderStub order);
        /// <summary>
        /// Takes an IDeliveryOrder rather than a stub; it still reaches IOrderStub through IOrder.
        /// </summary>
        void ChangeDeliveryConfirmTime(DateTime confirmTime, IDeliveryOrder delivery);
    }
}
