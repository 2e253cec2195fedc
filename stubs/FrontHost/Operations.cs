// Stand-in host: the members of IOperationService that the plugins call, over the scenario's data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.UI;

namespace FrontHost
{
    public class Operations
    {
        private readonly Scenario scenario;
        private readonly HostOptions options;
        private readonly Action<string> print;

        public Operations(Scenario scenario, HostOptions options, Action<string> print)
        {
            this.scenario = scenario;
            this.options = options;
            this.print = print;
        }

        public User CurrentUser => scenario.Users.Single(u => u.Name == scenario.CurrentUser);

        /// <summary>The order open on the order edit screen.</summary>
        public Order CurrentOrder { get; set; }

        /// <summary>This object as the plugins see it.</summary>
        public IOperationService Self { get; set; }

        public IViewManager ViewManager { get; set; }

        public List<IChequeTaskProcessor> ChequeTaskProcessors { get; } = new List<IChequeTaskProcessor>();

        public IUser GetCurrentUser() => CurrentUser;

        public IReadOnlyList<IUser> GetUsers() => scenario.Users;

        public bool TryEditCurrentOrder(Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> edit)
        {
            if (CurrentOrder == null)
            {
                return false;
            }
            edit((CurrentOrder, Self, ViewManager));
            return true;
        }

        public IOrder GetOrderById(Guid id) => scenario.Orders.Single(o => o.Id == id);

        public IOrder TryGetOrderById(Guid id) => scenario.Orders.SingleOrDefault(o => o.Id == id);

        public IReadOnlyList<IOrder> GetOrders() => scenario.Orders.Where(o => o.Status != OrderStatus.Deleted).ToList();

        public IRestaurant GetHostRestaurant() => scenario.Restaurant;

        public ITerminalsGroup GetHostTerminalsGroup() => scenario.TerminalsGroup;

        public IClient GetClientById(Guid id) => scenario.Clients.Single(c => c.Id == id);

        public IReadOnlyList<IKitchenOrder> GetKitchenOrders() => scenario.KitchenOrders;

        public IReadOnlyList<IProduct> GetActiveProducts() => scenario.Products;

        public HierarchicalMenu GetHierarchicalMenu() => new HierarchicalMenu();

        public IReadOnlyList<IPaymentType> GetPaymentTypes() => scenario.PaymentTypes;

        public IReadOnlyList<IDiscountType> GetDiscountTypes() => scenario.DiscountTypes;

        public IReadOnlyList<ITemplatedModifierParams> GetTemplatedModifiersParamsByProduct(IProduct product) =>
            ((Product)product).Template?.Modifiers ?? new List<TemplateModifier>();

        public IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate template) =>
            ((Template)template).SimpleModifiers(true);

        public IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate template) =>
            ((Template)template).SimpleModifiers(false);

        public IReadOnlyList<IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate template) =>
            ((Template)template).GroupModifiers(true);

        public IReadOnlyList<IGroupModifier> GetSplittableGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate template) =>
            ((Template)template).GroupModifiers(false);

        public void PayOrder(ICredentials credentials, IOrder order)
        {
            var o = (Order)order;
            o.Status = OrderStatus.Closed;
            print($"[host] order #{o.Number} paid: {o.ResultSum} by {string.Join(", ", o.Payments.Select(p => p.Type.Name + " " + p.Sum))}");
        }

        public List<IExternalPaymentProcessor> PaymentSystems { get; } = new List<IExternalPaymentProcessor>();

        public IDisposable RegisterPaymentSystem(IExternalPaymentProcessor processor, bool canProcessPaymentReturnWithoutOrder)
        {
            if (options.RefuseRegistration == "LicenseRestriction")
            {
                throw new LicenseRestrictionException("The licence does not allow this payment system.");
            }
            if (options.RefuseRegistration == "PaymentSystemRegistration")
            {
                throw new PaymentSystemRegistrationException("A payment system with this key is registered already.");
            }
            PaymentSystems.Add(processor);
            print($"[host] payment system '{processor.PaymentSystemKey}' registered");
            return Disposable.Create(() => PaymentSystems.Remove(processor));
        }

        public IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor processor)
        {
            ChequeTaskProcessors.Add(processor);
            print("[host] cheque task processor registered");
            return Disposable.Create(() => ChequeTaskProcessors.Remove(processor));
        }

        public ICredentials GetDefaultCredentials() => new Credentials(CurrentUser);

        public ICredentials AuthenticateByPin(string pin) =>
            new Credentials(scenario.Users.SingleOrDefault(u => u.Pin == pin) ?? throw new AuthenticationException("No user has this PIN."));

        public IReadOnlyList<IOrderType> GetOrderTypes() => scenario.OrderTypes;

        public IOrderType TryGetOrderTypeById(Guid id) => scenario.OrderTypes.SingleOrDefault(t => t.Id == id);

        public IDeliveryOrder TryGetDeliveryOrderById(Guid id) => scenario.Orders.SingleOrDefault(o => o.Id == id && o.IsDelivery);

        public IDeliveryOrder GetDeliveryOrderById(Guid id) => TryGetDeliveryOrderById(id) ?? throw new ArgumentException("No delivery " + id);

        public void AddErrorMessage(string message, string sender) => print($"[message] error from {sender}: {message}");
        public void AddErrorMessage(string message, string sender, TimeSpan? timeout) => AddErrorMessage(message, sender);
        public void AddWarningMessage(string message, string sender) => print($"[message] warning from {sender}: {message}");
        public void AddNotificationMessage(string message, string sender) => print($"[message] notice from {sender}: {message}");
        public void AddNotificationMessage(string message, string sender, TimeSpan? timeout) => AddNotificationMessage(message, sender);

        public IEditSession CreateEditSession() => StandIn.For<IEditSession>(new EditSession(scenario, print));

        public ISubmittedEntities SubmitChanges(ICredentials credentials, IEditSession editSession)
        {
            if (options.BusySubmits > 0)
            {
                options.BusySubmits--;
                print("[host] submit refused: the order is in use");
                throw new EntityAlreadyInUseException("The order is in use on another terminal.");
            }
            var session = StandIn.TargetOf<EditSession>(editSession);
            session.Apply(((Credentials)credentials).User);
            return StandIn.For<ISubmittedEntities>(session);
        }
    }

    /// <summary>
    /// Keeps the changes of an edit session and applies them on SubmitChanges.
    /// </summary>
    public class EditSession
    {
        private readonly List<Action> changes = new List<Action>();
        private readonly Scenario scenario;
        private readonly Action<string> print;

        public EditSession(Scenario scenario, Action<string> print)
        {
            this.scenario = scenario;
            this.print = print;
        }

        public INewOrderStub CreateOrder(int? number, string originName)
        {
            var order = new Order { Id = Guid.NewGuid(), OriginName = originName };
            changes.Add(() =>
            {
                order.Number = number ?? scenario.Orders.Select(o => o.Number).DefaultIfEmpty().Max() + 1;
                scenario.Orders.Add(order);
                print($"[host] order #{order.Number} created");
            });
            return order;
        }

        public void ChangeOrderOriginName(string originName, IOrderStub order) => Change(order, o =>
        {
            o.OriginName = originName;
            return $"origin name '{originName}'";
        });

        public INewOrderGuestItemStub AddOrderGuest(string name, IOrderStub order)
        {
            var guest = new Guest { Name = name };
            Change(order, o =>
            {
                o.Guests.Add(guest);
                return $"guest '{name}'";
            });
            return guest;
        }

        public IOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, INewOrderGuestItemStub guest,
            IProductSize productSize, OrderItemCourse course)
        {
            var item = new ProductItem { Id = Guid.NewGuid(), Product = product, Amount = amount, Price = product.Price };
            Change(order, o =>
            {
                o.Items.Add(item);
                return $"item '{product.Name}' x{amount} at {product.Price}";
            });
            return item;
        }

        public IOrderCompoundItemStub AddOrderCompoundItem(IProduct product, IOrderStub order, INewOrderGuestItemStub guest,
            IProductSize productSize, OrderItemCourse course)
        {
            var item = new CompoundItem();
            Change(order, o =>
            {
                o.Items.Add(item);
                return $"compound item '{product.Name}'";
            });
            return item;
        }

        public IOrderCompoundItemComponentStub AddPrimaryComponent(IProduct product, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal price)
        {
            var component = new Component(product, price);
            Change(order, o =>
            {
                ((CompoundItem)compoundItem).PrimaryComponent = component;
                return $"primary component '{product.Name}' at {price}";
            });
            return component;
        }

        public void AddOrderModifierItem(decimal amount, IProduct product, IProductGroup productGroup, IOrderStub order, IOrderItemStub parent, decimal price) =>
            Change(order, o =>
            {
                ((IModifiable)parent).Modifiers.Add(new Modifier { Product = product, Amount = amount, Price = price });
                return $"modifier '{product.Name}' x{amount} at {price} on the {(parent is Component ? "component" : "compound item")}";
            });

        public void AddExternalPaymentItem(Guid paymentId, decimal sum, bool isProcessed, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IOrderStub order) => Change(order, o =>
            {
                o.Payments.Add(new PaymentItem { Type = paymentType, Sum = sum, IsProcessedExternally = isProcessed });
                return $"external payment '{paymentType.Name}' {sum}{(isProcessed ? ", processed" : "")}";
            });

        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrderStub order) => Change(order, o =>
        {
            o.Discounts.Add(new DiscountItem { DiscountType = discountType, Sum = sum });
            return $"discount '{discountType.Name}' {sum}";
        });

        public void ChangePaymentItemSum(decimal sum, decimal minSum, decimal maxSum, IPaymentItem paymentItem, IOrderStub order) =>
            Change(order, o =>
            {
                ((PaymentItem)paymentItem).Sum = sum;
                return $"payment '{paymentItem.Type.Name}' sum set to {sum} (from {minSum} to {maxSum})";
            });

        public void AddDiscount(IDiscountType discountType, IOrderStub order) => Change(order, o =>
        {
            o.Discounts.Add(new DiscountItem { DiscountType = discountType });
            return $"discount '{discountType.Name}'";
        });

        public void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order) => Change(order, o =>
        {
            o.Payments.Remove(paymentItem);
            return $"payment '{paymentItem.Type.Name}' deleted";
        });

        public IOrder Get(INewOrderStub order) => (Order)order;

        private void Change(IOrderStub order, Func<Order, string> change) => changes.Add(() =>
        {
            var o = (Order)order;
            print($"[host] order #{o.Number}: {change(o)}");
        });

        public void SetOrderType(IOrderType orderType, IOrderStub order) => Change(order, o =>
        {
            o.OrderType = orderType;
            return $"order type set to '{orderType.Name}'";
        });

        public void ChangeDeliveryConfirmTime(DateTime confirmTime, IDeliveryOrder delivery) => changes.Add(() =>
        {
            var o = (Order)delivery;
            o.ConfirmTime = confirmTime;
            print($"[host] delivery #{o.Number}: confirmed at {confirmTime:HH:mm:ss}");
        });

        public void Apply(User user)
        {
            print($"[host] edit session submitted by {user.Name}");
            changes.ForEach(c => c.Invoke());
        }
    }
}
