/*
 * Turns an incoming OrderObject into a POS order through the plugin's edit-session API.
 * CreateOrder is the entry point: it opens an edit session, creates the order, sets its origin
 * name and one guest, picks an order type, and adds items with modifiers, payments and a discount.
 * It then submits the session and, when ClosedOrder is true, pays the submitted order. Every
 * helper stages changes on the same session and order stub, so the order reaches SubmitChanges
 * only if all of them succeed. Instance hands out one shared object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.ElbeVio.Properties;

namespace Brarovo.Front.Api.ElbeVio
{
    public class ConvertOrderToiiko
    {

        #region Private

        /// <summary>
        /// Read once, when the shared instance is constructed; CreateOrder sets it as the order's
        /// origin name.
        /// </summary>
        private String TableName = Settings.Default.TableName;

        private static ConvertOrderToiiko instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Lazily creates the shared instance; the lock makes the null check and the assignment one
        /// step, so concurrent first callers still get the same object.
        /// </summary>
        public static ConvertOrderToiiko Instance()
        {
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new ConvertOrderToiiko();
                }

                return instance;
            }
        }

        #endregion
        /// <summary>
        /// Returns Result true with the incoming id on success. Any exception from the steps below
        /// is logged and turned into Result false with Content "failed". Such exceptions include an
        /// unknown product, a transaction id that is not a GUID, or an empty customers list.
        /// </summary>
        public OrderFromAppResult CreateOrder(OrderObject orderObject)
        {
            try
            {
                PluginContext.Log.Info("Starting of creat braratro order");

                // These credentials serve only PayOrder below; SubmitChanges authenticates again
                // on its own.
                ICredentials credentials = OperationServiceExtensions.GetCredentials(PluginContext.Operations);
                PluginContext.Log.Info("get braratro credentials");
                PluginContext.Log.Info("credentials.Id: " + credentials.Id.ToString());
                IEditSession posSession = PluginContext.Operations.CreateEditSession();
                // The returned stub is what every later edit on this session refers to.
                INewOrderStub posOrder = posSession.CreateOrder(null, null);
                PluginContext.Log.Info("create braratro order");
                //add kiosk as table name
                posSession.ChangeOrderOriginName(TableName, posOrder);
                PluginContext.Log.Info("finish add Kiosk as table name");
                // add guest

                INewOrderGuestItemStub posGuest =
                    posSession.AddOrderGuest(orderObject.customers.First().name, posOrder);
                // The guest is named after the first customer only; First throws on an empty list,
                // and every item is added under this one guest.
                PluginContext.Log.Info("finish add customer name: " + orderObject.customers.First().name);
                //set order type
                GetOrderType(orderObject, posSession, posOrder);
                PluginContext.Log.Info("finish add order type to the order");
                //select products and add it to order
                AddItems(orderObject, posSession, posOrder, posGuest);
                PluginContext.Log.Info("finish add items to the order");
                //add payment
                AddPayments(orderObject,  posSession, posOrder);
                PluginContext.Log.Info("finish add payments to the order");
                //add discount
                AddDiscount(orderObject,  posSession, posOrder);
                PluginContext.Log.Info("finish add discounts to the order");

                PluginContext.Log.Info("Send order to POS, evdarex orderId: " + orderObject.id);
                // Submitting comes last, so a failure in any helper above leaves the session
                // unsubmitted and ends in the failed result.
                ISubmittedEntities submittedOrder = SubmitChanges(posSession);

                // The comparison ignores case, so the value True also closes the order. PayOrder
                // takes the submitted form of the order, obtained from submittedOrder through the
                // stub used while editing.
                if (Settings.Default.ClosedOrder.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    PluginContext.Log.Info("Closed the order");
                    PluginContext.Operations.PayOrder(credentials, submittedOrder.Get(posOrder));
                }

                return new OrderFromAppResult()
                {
                    Content = "success",
                    OrderId = orderObject.id,
                    Result = true

                };
            }
            catch (Exception e)
            {
                PluginContext.Log.Error("Faild to add order to the braratro POS!! " + orderObject.id);
                PluginContext.Log.Error("The Error: " + e.Message);
                return new OrderFromAppResult()
                {
                    Content = "failed",
                    OrderId = orderObject.id,
                    Result = false

                };
            }

        }

        #region Set Order Type

        /// <summary>
        /// Sets the type on the order rather than returning it. An orderType of exactly "sitting"
        /// (case-sensitive) selects the first Common type; any other value, including null, selects
        /// the first DeliveryByClient type. First throws when nothing matches, which fails the
        /// whole order.
        /// </summary>
        private void GetOrderType(OrderObject orderObject, IEditSession editSession, INewOrderStub newOrder)
        {
            PluginContext.Log.Info("select order type");
            IOrderType orderType = PluginContext.Operations.GetOrderTypes()
                .First(t => 
                    orderObject.orderType == "sitting" ? 
                    t.OrderServiceType == OrderServiceTypes.Common : 
                    t.OrderServiceType == OrderServiceTypes.DeliveryByClient);
            PluginContext.Log.Info("order type name is: " + orderType.Name);
            PluginContext.Log.Info("order type id : " + orderType.Id);
            editSession.SetOrderType(orderType, newOrder);
        }

        #endregion


        #region Add Discount


        /// <summary>
        /// The value is passed as the amount of a flexible-sum discount: a discount of 5.0 becomes
        /// AddFlexibleSumDiscount(5). Zero or negative values skip the step.
        /// </summary>
        private void AddDiscount(OrderObject orderObject, IEditSession editSession, INewOrderStub newOrder)
        {
            try
            {
                PluginContext.Log.Info("Checking if need to add discount");
                // A NaN or out-of-range double makes this cast throw OverflowException, which is
                // logged and rethrown below.
                var discount = (decimal) orderObject.discount;
                if (discount <= decimal.Zero) return;

                PluginContext.Log.Info("adding the discount, the discount is: " + discount);

                // Last takes the final match in the order GetDiscountTypes returns, and throws if
                // no type is active, not deleted and flexible-sum.
                IDiscountType discountType = PluginContext.Operations.GetDiscountTypes()
                    .Last(x => !x.Deleted && x.IsActive && x.DiscountByFlexibleSum);

                editSession.AddFlexibleSumDiscount(discount, discountType, newOrder);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                PluginContext.Log.Error("Problem with adding discount: " + ex.Message);
                // Rethrown so CreateOrder reports the order as failed instead of submitting it
                // without the discount.
                throw;
            }
        }

        #endregion

        #region AddItem
        /// <summary>
        /// Matches the product by comparing its Number's string form with item.id exactly. A
        /// product with a template becomes a compound item whose primary component is priced from
        /// item.price and whose modifiers come from item.selections. Other products are added as a
        /// plain product item with item.quantity. The compound branch adds the item once and does
        /// not read item.quantity.
        /// </summary>
        private static void AddItem(Item item, IEditSession editSession, INewOrderStub order, INewOrderGuestItemStub guest)
        {
            PluginContext.Operations.GetActiveProducts();
            PluginContext.Log.Info("select the products from the POS");
            PluginContext.Operations.GetHierarchicalMenu();
            PluginContext.Log.Info("select the hierarchical menu from the POS");
            IProduct product = PluginContext.Operations.GetActiveProducts()
                .FirstOrDefault(x => x.Number.ToString() == item.id);
            // An unknown id stops the whole order rather than dropping the item.
            if (product == null)
                throw new InvalidOperationException("No active product with the number " + item.id);
            PluginContext.Log.Info("match the product between the POS to Evdarex");
            PluginContext.Log.Info("The product name: " + product.Name);
            PluginContext.Log.Info("The product SKU: " + product.Number);

            var template = product.Template;
            if (template != null)
            {
                PluginContext.Log.Info("The product template is not null");
                if (template.Scale != null)
                    PluginContext.Operations.GetProductScaleSizes(template.Scale);
                // Takes the first size in the returned list, or no size when the template has no
                // scale.
                var productSize = template.Scale != null
                    ? PluginContext.Operations.GetProductScaleSizes(template.Scale).First()
                    : null;
                PluginContext.Log.Info("Add the product as compoundItem");
                var posCompoundItem = editSession.AddOrderCompoundItem(product, order, guest, productSize,
                    OrderItemCourse.MainCourse);
                PluginContext.Log.Info("Add the product as primaryComponent");
                // The caller's price is put on the primary component; modifiers below attach
                // either to the compound item or to this component.
                var primaryComponent = editSession.AddPrimaryComponent(product, order, posCompoundItem, (decimal ) item.price);
                // Each selection is tried against both the common and the splittable modifiers. A
                // selection matching neither adds nothing and raises no error, and a null
                // selections list throws here.
                foreach (var modifier in item.selections)
                {
                    PluginContext.Log.Info("The product have modifiers");
                    AddDefaultCompoundItemModifiers(modifier, posCompoundItem, template, order,
                        editSession);
                    AddDefaultCompoundItemComponentModifiers(modifier, primaryComponent, template, order,
                        editSession);
                    PluginContext.Log.Info("Done adding modifiers to the products");
                }

                // A fixed extra item priced at zero goes through the same two helpers for every
                // templated product. It is added only when the template offers a modifier with
                // that product number.
                Item friesItem = new Item();
                friesItem.id = "555741284";
                friesItem.price = 0;
                friesItem.name = "fries";
                PluginContext.Log.Info("Add const item (fries): " + friesItem.name);
                PluginContext.Log.Info("Add const item (fries): " + friesItem.id);
                AddDefaultCompoundItemModifiers(friesItem, posCompoundItem, template, order,
                    editSession);
                AddDefaultCompoundItemComponentModifiers(friesItem, primaryComponent, template, order,
                    editSession);

                // When the caller sent no selections, each templated modifier whose product name
                // contains "thanks" (ordinal, case-sensitive) is added at that product's own
                // price. Nothing happens when selections exist or the product has no templated
                // modifier params.
                IReadOnlyList<ITemplatedModifierParams> templatedModifiersParams = PluginContext.Operations.GetTemplatedModifiersParamsByProduct(product);
                
                PluginContext.Log.Info("Check if need to add no thanks product");
                    if (templatedModifiersParams.Count > 0)
                    {
                        if (item.selections.Count == 0)
                        {
                            for (var i = 0; i < templatedModifiersParams.Count; i++)
                            {
                                if (templatedModifiersParams[i].Product != null)
                                {
                                    if (templatedModifiersParams[i].Product.Name != null)
                                    {
                                        if (templatedModifiersParams[i].Product.Name.Contains("thanks"))
                                        {
                                            PluginContext.Log.Info("add no thanks product");
                                            PluginContext.Log.Info("SKU: " + templatedModifiersParams[i].Product.Number);
                                            var modifier = new Item();
                                            modifier.id = templatedModifiersParams[i].Product.Number;
                                            modifier.name = templatedModifiersParams[i].Product.Name;
                                            // Turns the product price into a double through its
                                            // string form, since Item.price is a double.
                                            modifier.price = double.Parse(templatedModifiersParams[i].Product.Price.ToString());
                                            modifier.quantity = 1;
                                            AddDefaultCompoundItemModifiers(modifier, posCompoundItem, template, order,
                                                editSession);
                                            AddDefaultCompoundItemComponentModifiers(modifier, primaryComponent,
                                                template, order,
                                                editSession);
                                        }
                                    }
                                }
                            }

                        }
                    }
            }
            else
            {
                PluginContext.Log.Info("The template of the product is null, adding the product");
                PluginContext.Log.Info("The product name: " + product.Name);
                PluginContext.Log.Info("The product SKU: " + product.Number);
                // This path passes no size and puts the product under the single guest as
                // MainCourse.
                editSession.AddOrderProductItem(item.quantity, product, order, guest, null, OrderItemCourse.MainCourse);
            }
        }

        /// <summary>
        /// Items are added in the order received; the first failing item ends the loop and
        /// propagates to CreateOrder, so nothing is submitted.
        /// </summary>
        private static void AddItems(OrderObject orderObject, IEditSession editSession, INewOrderStub newOrder, INewOrderGuestItemStub guest)
        {
            PluginContext.Log.Info("select items and starting add items");
            foreach (var item in orderObject.items)
            {
                AddItem(item, editSession, newOrder, guest);
            }
        }



        #endregion

        #region AddPayments

        /// <summary>
        /// Each transaction becomes one external payment item, keyed by its id parsed as a GUID and
        /// carrying its amount. Its payment type is the one whose Name equals the PaymentTypeId
        /// setting. The total is only logged: transactions of 30.5 and 12 log 42.5.
        /// </summary>
        private static void AddPayments(OrderObject orderObject, IEditSession editSession, INewOrderStub newOrder)
        {
            try
            {
                decimal totalPaymentSum = default(decimal);
                PluginContext.Log.Info("Start adding payments");
                foreach (Transaction transaction in orderObject.transactions)
                {
                    IPaymentType posPaymentType = PluginContext.Operations.GetPaymentTypes().FirstOrDefault(paymentType =>
                        paymentType.Name == Settings.Default.PaymentTypeId);

                    IPaymentItemAdditionalData cardPaymentItemAdditionalData = new CardPaymentItemAdditionalData()
                    {
                        CardNumber = "123456"
                    };
                    // Guid.Parse throws FormatException for a non-GUID id; it is not caught here
                    // but fails the order in CreateOrder.
                    editSession.AddExternalPaymentItem(Guid.Parse(transaction.id), (decimal) transaction.amount, true,
                        cardPaymentItemAdditionalData, posPaymentType, newOrder);
                    PluginContext.Log.Info("Add payment type: " + posPaymentType.Name);
                    PluginContext.Log.Info("The payment id: " + posPaymentType.Id);
                    PluginContext.Log.Info("The payment sum: " + transaction.amount);
                    totalPaymentSum += (decimal) transaction.amount;
                }

                PluginContext.Log.Info("The payment sum total: " + totalPaymentSum.ToString());
            }
            catch (ConstraintViolationException ex)
            {
                // Only constraint violations are logged here before rethrowing; other exceptions
                // pass straight to CreateOrder.
                PluginContext.Log.Error("Problem with adding payment: " + ex.Message);
                System.Console.WriteLine(ex.Message);
                throw;
            }
        }

        #endregion

        #region POSstatus

        private static void GetPOSStatus()
        {
            CashRegisterStatus posStatus = new CashRegisterStatus();
        }

        #endregion

        #region Other

        /// <summary>
        /// Authenticates with the configured PIN on every submit and returns the entities
        /// CreateOrder uses to find the saved order.
        /// </summary>
        private static ISubmittedEntities SubmitChanges(IEditSession editSession)
        {
            return PluginContext.Operations.SubmitChanges(OperationServiceExtensions.GetCredentials(PluginContext.Operations), editSession);
        }

        #endregion
        #region CompoundItemDefaultModifiers

        /// <summary>
        /// Attaches modifiers to the primary component from the template's splittable group and
        /// simple modifiers. A match compares product number strings with item.id, and each match
        /// adds amount 1 at item.price. A product listed in two groups is therefore added twice.
        /// </summary>
        private static void AddDefaultCompoundItemComponentModifiers(Item item, IOrderCompoundItemComponentStub component, ICompoundItemTemplate template, IOrderStub order, IEditSession editSession)
        {
            //to avoid force parameters of the product use this methods
            var availableGroupModifiers = template.GetSplittableGroupModifiers(PluginContext.Operations);
            foreach (var modifierGroup in availableGroupModifiers)
            {
                foreach (var modifier in modifierGroup.Items)
                {
                    if (modifier.Product.Number.ToString() == item.id)
                    {
                        PluginContext.Log.Info("Add the modifier name: " + item.name);
                        PluginContext.Log.Info("Add the modifier SKU: " + item.id);
                        editSession.AddOrderModifierItem(1, modifier.Product, modifierGroup.ProductGroup, order,
                            component, (decimal) item.price);
                    }
                }
            }

            var availableSimpleModifiers = template.GetSplittableSimpleModifiers(PluginContext.Operations);
            foreach (var modifier in availableSimpleModifiers)
            {
                if (modifier.Product.Number.ToString() == item.id)
                {
                    // Simple modifiers have no group, so null takes the place of ProductGroup.
                    editSession.AddOrderModifierItem(1, modifier.Product, null, order, component, (decimal) item.price);
                }
            }
        }

        /// <summary>
        /// Counterpart of the component version, using the template's common modifiers and
        /// attaching them to the compound item itself.
        /// </summary>
        private static void AddDefaultCompoundItemModifiers(Item item, IOrderCompoundItemStub compoundItem, ICompoundItemTemplate template, IOrderStub order, IEditSession editSession)
        {
            //to avoid force parameters of the product use this methods
            var availableGroupModifiers = template.GetCommonGroupModifiers(PluginContext.Operations);
            foreach (var modifierGroup in availableGroupModifiers)
            {
                foreach (var modifier in modifierGroup.Items)
                {
                    if (modifier.Product.Number.ToString() == item.id)
                    {
                        PluginContext.Log.Info("Add the modifier name: " + item.name);
                        PluginContext.Log.Info("Add the modifier SKU: " + item.id);
                        editSession.AddOrderModifierItem(1, modifier.Product, modifierGroup.ProductGroup, order,
                            compoundItem, (decimal) item.price);
                    }
                }
            }

            var availableSimpleModifiers = template.GetCommonSimpleModifiers(PluginContext.Operations);
            foreach (var modifier in availableSimpleModifiers)
            {
                if (modifier.Product.Number.ToString() == item.id)
                {
                    editSession.AddOrderModifierItem(1, modifier.Product, null, order, compoundItem, (decimal) item.price);
                }
            }
        }
        //to avoid force parameters of the product use this methods
        private static int GetDefaultModifierAmount(IReadOnlyList<ITemplatedModifierParams> modifierParams, IProductGroup modifierGroup,
            IProduct modifier, int generalDefaultAmount)
        {
            // Returns the DefaultAmount set for this exact group and product pair, or
            // generalDefaultAmount when none matches. SingleOrDefault throws if more than one
            // entry matches.
            var defaultModifierParams =
                modifierParams.SingleOrDefault(
                    x => Equals(x.ProductGroup, modifierGroup) && Equals(x.Product, modifier));
            return defaultModifierParams?.DefaultAmount ?? generalDefaultAmount;
        }

        #endregion
    }
}
