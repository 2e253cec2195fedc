// Stand-in host: loads the plugin in the plugin's application domain, fills PluginContext, plays the
// scenario's steps, disposes the plugin, and keeps a transcript of what it printed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Cheques;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Screens;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.UI;
using Newtonsoft.Json.Linq;

namespace FrontHost
{
    /// <summary>
    /// Plays one scenario against one plugin inside the plugin's application domain and returns the
    /// lines it printed. Run builds proxies over the host objects and hands them to PluginContext
    /// before the plugin's constructor runs. It then loads the settings and creates the one
    /// exported IFrontPlugin type of the assembly; a constructor that throws ends the run with no
    /// step played. Steps run one after another until the plugin's shutdown callback sets
    /// shutdownReason, checked before each step, and then the plugin is disposed. Notifications
    /// reach the plugin on event-loop threads, so Print appends to the shared transcript under a
    /// lock.
    /// </summary>
    public class Runner : MarshalByRefObject
    {
        private readonly StringBuilder transcript = new StringBuilder();
        private bool echo;
        private Integration integration;
        private IReceiptPrinter printer;
        private volatile string shutdownReason;

        public string Run(string pluginPath, string scenarioJson, HostOptions options, bool echoToConsole)
        {
            echo = echoToConsole;
            var scenario = Scenario.Parse(scenarioJson);
            var operations = new Operations(scenario, options, Print);
            operations.Self = StandIn.For<IOperationService>(operations);
            operations.ViewManager = StandIn.For<IViewManager>(new ViewManager(scenario.Answers, Print));
            var notifications = new Notifications();
            integration = new Integration(Print);
            printer = StandIn.For<IReceiptPrinter>(new ReceiptPrinter(Print));
            PluginContext.Initialize(operations.Self, notifications, StandIn.For<IIntegrationService>(integration), new Log(Print), reason =>
                {
                    shutdownReason = reason ?? "";
                    Print("[host] plugin asked to shut down: " + reason);
                });

            var assembly = Assembly.LoadFrom(pluginPath);
            LoadSettings(assembly, pluginPath + ".config", scenario);
            var type = assembly.GetExportedTypes().Single(t => typeof(IFrontPlugin).IsAssignableFrom(t));
            Print("[host] starting " + type.FullName);
            IFrontPlugin plugin;
            try
            {
                plugin = (IFrontPlugin)Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e)
            {
                Print("[host] plugin failed to start: " + e.InnerException);
                return transcript.ToString();
            }
            foreach (var step in scenario.Steps.TakeWhile(s => shutdownReason == null))
            {
                Play(step, scenario, operations, notifications);
            }
            plugin.Dispose();
            Print("[host] plugin disposed");
            return transcript.ToString();
        }

        /// <summary>
        /// Gives the plugin's settings classes the values of its .dll.config, then the scenario's. The real
        /// host runs the plugin with that configuration file; Mono's settings provider reads only the
        /// entry program's, so the stand-in sets the values itself.
        /// </summary>
        private static void LoadSettings(Assembly assembly, string configPath, Scenario scenario)
        {
            var config = XDocument.Load(configPath);
            foreach (var type in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ApplicationSettingsBase))))
            {
                var settings = (ApplicationSettingsBase)type.GetProperty("Default").GetValue(null);
                var values = config.Descendants(type.FullName).Elements("setting")
                    .ToDictionary(e => (string)e.Attribute("name"), e => e.Element("value").Nodes().Single());
                foreach (var setting in scenario.Settings ?? new Dictionary<string, JToken>())
                {
                    values[setting.Key] = setting.Value is JArray array
                        ? (XNode)new XElement("ArrayOfString", array.Select(v => new XElement("string", (string)v)))
                        : setting.Value.Type == JTokenType.Null ? null : new XText((string)setting.Value);
                }
                foreach (var value in values.Where(v => settings.Properties[v.Key] != null))
                {
                    var propertyType = settings.Properties[value.Key].PropertyType;
                    settings[value.Key] = value.Value == null ? null : value.Value is XElement xml
                        ? new XmlSerializer(propertyType).Deserialize(xml.CreateReader())
                        : TypeDescriptor.GetConverter(propertyType).ConvertFromInvariantString(((XText)value.Value).Value);
                }
            }
        }

        private void Play(Step step, Scenario scenario, Operations operations, Notifications notifications)
        {
            switch (step.Do)
            {
                case "wait":
                    Thread.Sleep(step.Ms);
                    break;
                case "orderChanged":
                case "deliveryChanged":
                    var order = scenario.Orders.Single(o => o.Id == step.Id);
                    Print($"[host] {(step.Do == "orderChanged" ? "order" : "delivery")} #{order.Number} {step.Event}");
                    if (step.Do == "orderChanged")
                    {
                        notifications.OrderChangedSubject.OnNext(new EntityChangedEventArgs<IOrder>(order, step.Event));
                    }
                    else
                    {
                        notifications.DeliveryOrderChangedSubject.OnNext(new EntityChangedEventArgs<IDeliveryOrder>(order, step.Event));
                    }
                    break;
                case "kitchenOrderChanged":
                    var kitchenOrder = scenario.KitchenOrders.Single(k => k.Id == step.Id);
                    Print($"[host] kitchen order #{kitchenOrder.Number} {step.Event}");
                    notifications.KitchenOrderChangedSubject.OnNext(new EntityChangedEventArgs<IKitchenOrder>(kitchenOrder, step.Event));
                    break;
                case "cashCheque":
                    Print($"[host] cash cheque of order #{scenario.Orders.Single(o => o.Id == step.Id).Number} printed");
                    foreach (var handler in notifications.CashChequePrinting.ToList())
                    {
                        Print("[host] printed after the cheque: " + handler(step.Id)?.AfterCheque);
                    }
                    break;
                case "button":
                    Print($"[host] button '{step.Name}' pressed");
                    integration.Buttons[step.Name](operations.ViewManager, printer);
                    break;
                case "deleteOrder":
                    var deleted = scenario.Orders.Single(o => o.Id == step.Id);
                    deleted.Status = OrderStatus.Deleted;
                    Print($"[host] order #{deleted.Number} deleted");
                    notifications.OrderChangedSubject.OnNext(new EntityChangedEventArgs<IOrder>(deleted, EntityEventType.Updated));
                    break;
                case "addPayment":
                case "pay":
                case "returnPayment":
                case "emergencyCancelPayment":
                    try
                    {
                        Payment(step, scenario.Orders.Single(o => o.Id == step.Id), scenario, operations);
                    }
                    catch (Exception e)
                    {
                        Print("[host] payment failed: " + e.Message);
                    }
                    break;
                case "screenChanged":
                    Screen screen = step.Screen == "OrderEdit" ? new OrderEditScreen() : new Screen();
                    operations.CurrentOrder = step.Screen == "OrderEdit" ? scenario.Orders.Single(o => o.Id == step.Id) : null;
                    Print($"[host] screen {step.Screen}");
                    notifications.ScreenChangedSubject.OnNext(screen);
                    break;
                case "userChanged":
                    scenario.CurrentUser = step.Name;
                    Print($"[host] user {step.Name} at the terminal");
                    break;
                case "cafeSessionClosing":
                    Print("[host] cafe session closing");
                    notifications.CafeSessionClosingSubject.OnNext(new CafeSession());
                    break;
                case "chequeTask":
                    var user = operations.CurrentUser;
                    var task = new ChequeTask(Guid.NewGuid(), user.Name, user.Id, null);
                    var cashier = operations.ChequeTaskProcessors
                        .Select(p => p.BeforeDoCheckAction(task, null, new CashRegisterChequeExtensions(), operations.ViewManager)?.CashierName)
                        .LastOrDefault(name => name != null) ?? user.Name;
                    Print($"[host] cheque printed, cashier: {cashier}");
                    break;
                default:
                    throw new NotSupportedException("Unknown scenario step " + step.Do);
            }
        }

        /// <summary>
        /// Runs a payment step through the payment system of the payment type: adding a payment (its
        /// data is collected first), paying the order's payments, or returning them.
        /// </summary>
        private void Payment(Step step, Order order, Scenario scenario, Operations operations)
        {
            var user = operations.CurrentUser;
            if (step.Do == "addPayment")
            {
                var type = scenario.PaymentTypes.Single(t => t.Id == step.Type);
                var system = operations.PaymentSystems.Single(p => p.PaymentSystemKey == type.PaymentSystem);
                var data = new PaymentDataContext(Print);
                var context = StandIn.For<IPaymentDataContext>(data);
                Print($"[host] order #{order.Number}: adding payment '{type.Name}' {step.Sum}");
                system.CollectData(order.Id, type.Id, user, printer, operations.ViewManager, context);
                var item = new PaymentItem { Type = type, Sum = step.Sum, IsProcessedExternally = true, Context = data };
                order.Payments.Add(item);
                system.OnPaymentAdded(order, item, user, operations.Self, printer, operations.ViewManager, context);
                return;
            }
            foreach (var item in order.Payments.OfType<PaymentItem>().Where(p => p.Context != null).ToList())
            {
                var system = operations.PaymentSystems.Single(p => p.PaymentSystemKey == ((PaymentType)item.Type).PaymentSystem);
                var context = StandIn.For<IPaymentDataContext>(item.Context);
                Print($"[host] order #{order.Number}: {step.Do} '{item.Type.Name}' {item.Sum}");
                if (step.Do == "pay")
                {
                    system.Pay(item.Sum, order, item.Type.Id, item.TransactionId, null, user, operations.Self, printer, operations.ViewManager, context);
                }
                else if (step.Do == "returnPayment")
                {
                    system.ReturnPayment(item.Sum, order.Id, item.Type.Id, item.TransactionId, null, user, printer, operations.ViewManager, context);
                }
                else
                {
                    system.EmergencyCancelPayment(item.Sum, order.Id, item.Type.Id, item.TransactionId, null, user, printer, operations.ViewManager, context);
                }
            }
        }

        private void Print(string line)
        {
            lock (transcript)
            {
                transcript.AppendLine(line);
                if (echo)
                {
                    Console.WriteLine(line);
                }
            }
        }

        private class Integration
        {
            private readonly Action<string> print;
            private readonly string dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FrontHost-" + Guid.NewGuid().ToString("N"));

            public Integration(Action<string> print)
            {
                this.print = print;
            }

            public Dictionary<string, Action<IViewManager, IReceiptPrinter>> Buttons { get; } = new Dictionary<string, Action<IViewManager, IReceiptPrinter>>();

            public IDisposable AddButton(string caption, Action<IViewManager, IReceiptPrinter> callback)
            {
                Buttons.Add(caption, callback);
                print($"[host] button '{caption}' added");
                return Disposable.Create(() => Buttons.Remove(caption));
            }

            /// <summary>A new folder for each run.</summary>
            public string GetDataStorageDirectoryPath() => System.IO.Directory.CreateDirectory(dataFolder).FullName;
        }

        private class ReceiptPrinter
        {
            private readonly Action<string> print;

            public ReceiptPrinter(Action<string> print)
            {
                this.print = print;
            }

            public void Print(ReceiptSlip slip) => print("[host] slip printed: " + slip.Doc);
        }

        private class Log : ILog
        {
            private readonly Action<string> print;

            public Log(Action<string> print)
            {
                this.print = print;
            }

            public void Info(string message) => print("[log] INFO " + message);
            public void InfoFormat(string format, params object[] args) => Info(string.Format(format, args));
            public void Warn(string message) => print("[log] WARN " + message);
            public void WarnFormat(string format, params object[] args) => Warn(string.Format(format, args));
            public void Error(string message) => print("[log] ERROR " + message);
            public void Error(string message, Exception exception) => Error(message + " " + exception);
            public void ErrorFormat(string format, params object[] args) => Error(string.Format(format, args));
        }

        /// <summary>
        /// Each subscription is called on a thread of its own, so a plugin that waits in one handler
        /// still gets the other notifications.
        /// </summary>
        private class Notifications : INotificationService
        {
            public readonly Subject<EntityChangedEventArgs<IOrder>> OrderChangedSubject = new Subject<EntityChangedEventArgs<IOrder>>();

            public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => OrderChangedSubject.ObserveOn(new EventLoopScheduler());
            public readonly Subject<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChangedSubject = new Subject<EntityChangedEventArgs<IDeliveryOrder>>();

            public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged => DeliveryOrderChangedSubject.ObserveOn(new EventLoopScheduler());
            public readonly Subject<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChangedSubject = new Subject<EntityChangedEventArgs<IKitchenOrder>>();
            public readonly List<Func<Guid, CashCheque>> CashChequePrinting = new List<Func<Guid, CashCheque>>();

            public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged => KitchenOrderChangedSubject.ObserveOn(new EventLoopScheduler());
            public readonly Subject<IScreen> ScreenChangedSubject = new Subject<IScreen>();
            public readonly Subject<ICafeSession> CafeSessionClosingSubject = new Subject<ICafeSession>();

            public IObservable<IScreen> ScreenChanged => ScreenChangedSubject.ObserveOn(new EventLoopScheduler());
            public IObservable<ICafeSession> CafeSessionClosing => CafeSessionClosingSubject.ObserveOn(new EventLoopScheduler());
            public IDisposable SubscribeOnCashChequePrinting(Func<Guid, CashCheque> handler)
            {
                CashChequePrinting.Add(handler);
                return Disposable.Create(() => CashChequePrinting.Remove(handler));
            }
        }
    }
}
