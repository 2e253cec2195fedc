// Stand-in host: the scenario file, what the host keeps in memory and the steps it plays (README).
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FrontHost
{
    public class Scenario
    {
        /// <summary>Values that replace those of the plugin's .dll.config.</summary>
        public Dictionary<string, JToken> Settings { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        /// <summary>Name of the user working at the terminal.</summary>
        public string CurrentUser { get; set; }
        public List<OrderType> OrderTypes { get; set; } = new List<OrderType>();
        public List<PaymentType> PaymentTypes { get; set; } = new List<PaymentType>();
        public List<DiscountType> DiscountTypes { get; set; } = new List<DiscountType>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<Order> Orders { get; set; } = new List<Order>();
        public List<Client> Clients { get; set; } = new List<Client>();
        public List<KitchenOrder> KitchenOrders { get; set; } = new List<KitchenOrder>();
        public Restaurant Restaurant { get; set; } = new Restaurant();
        public TerminalsGroup TerminalsGroup { get; set; } = new TerminalsGroup();
        public List<Step> Steps { get; set; } = new List<Step>();
        /// <summary>What the user answers in the dialogs, in the order they open.</summary>
        public Queue<JToken> Answers { get; set; } = new Queue<JToken>();

        public static Scenario Parse(string json)
        {
            var scenario = JsonConvert.DeserializeObject<Scenario>(json);
            foreach (var order in scenario.Orders)
            {
                order.Link(scenario);
            }
            foreach (var modifier in scenario.Products.Where(p => p.Template != null).SelectMany(p => p.Template.Modifiers))
            {
                modifier.Product = scenario.ProductByNumber(modifier.Number);
            }
            return scenario;
        }

        public Product ProductByNumber(string number) => Products.Single(p => p.Number == number);
    }

    /// <summary>
    /// One step of the scenario: "do" names it, the other fields are its arguments.
    /// </summary>
    public class Step
    {
        public string Do { get; set; }
        /// <summary>orderChanged, deliveryChanged, kitchenOrderChanged: Created, Updated or Removed.</summary>
        public EntityEventType Event { get; set; }
        /// <summary>The entity the step is about.</summary>
        public Guid Id { get; set; }
        /// <summary>wait: milliseconds.</summary>
        public int Ms { get; set; }
        /// <summary>screenChanged: OrderEdit, or any other screen.</summary>
        public string Screen { get; set; }
        /// <summary>userChanged: the user now at the terminal; button: the button's caption.</summary>
        public string Name { get; set; }
        /// <summary>addPayment: the payment type's id and the sum.</summary>
        public Guid Type { get; set; }
        public decimal Sum { get; set; }
    }
}
