// Stand-in host: the members of IOperationService that the plugins call, over the scenario's data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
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

        public IReadOnlyList<IOrder> GetOrders() => scenario.Orders.Where(o => o.Status != OrderStatus.Deleted).ToList();

        public IRestaurant GetHostRestaurant() => scenario.Restaurant;

        public ITerminalsGroup GetHostTerminalsGroup() => scenario.TerminalsGroup;

        public IClient GetClientById(Guid id) => scenario.Clients.Single(c => c.Id == id);

        public IReadOnlyList<IKitchenOrder> GetKitchenOrders() => scenario.KitchenOrders;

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

        public IEditSession CreateEditSession() => StandIn.For<IEditSession>(new EditSession(print));

        public ISubmittedEntities SubmitChanges(ICredentials credentials, IEditSession editSession)
        {
            if (options.BusySubmits > 0)
            {
                options.BusySubmits--;
                print("[host] submit refused: the order is in use");
                throw new EntityAlreadyInUseException("The order is in use on another terminal.");
            }
            StandIn.TargetOf<EditSession>(editSession).Apply(((Credentials)credentials).User);
            return null;
        }
    }

    /// <summary>
    /// Keeps the changes of an edit session and applies them on SubmitChanges.
    /// </summary>
    public class EditSession
    {
        private readonly List<Action> changes = new List<Action>();
        private readonly Action<string> print;

        public EditSession(Action<string> print)
        {
            this.print = print;
        }

        public void SetOrderType(IOrderType orderType, IOrderStub order) => changes.Add(() =>
        {
            var o = (Order)order;
            o.OrderType = orderType;
            print($"[host] order #{o.Number}: order type set to '{orderType.Name}'");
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
