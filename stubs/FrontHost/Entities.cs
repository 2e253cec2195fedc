// Stand-in host: the host's entities, read from the scenario file.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Screens;
using Brarovo.Front.Api.Data.Security;
using Newtonsoft.Json;

namespace FrontHost
{
    public class User : IUser
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Pin { get; set; }
        public string InsuranceNumber { get; set; }
    }

    public class Screen : IScreen
    {
        public override string ToString() => "screen";
    }

    public class OrderEditScreen : Screen, IOrderEditScreen
    {
    }

    public class CafeSession : ICafeSession
    {
    }

    public class Credentials : ICredentials
    {
        public Credentials(User user)
        {
            User = user;
        }

        public User User { get; }
        public Guid Id => User.Id;
    }

    public class OrderType : IOrderType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; } = true;
        public OrderServiceTypes OrderServiceType { get; set; }
    }

    public class PaymentType : IPaymentType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public PaymentTypeKind Kind { get; set; }
    }

    public class Product : IProduct, IOuterEconomicActivityNomenclatureCode
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Number { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        /// <summary>Marked for mandatory labelling.</summary>
        public bool Marked { get; set; }
        public CookingPlaceType CookingPlaceType { get; set; }
        public ICompoundItemTemplate Template => null;
        ICookingPlaceType IProduct.CookingPlaceType => CookingPlaceType;
        public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode => this;
        bool IOuterEconomicActivityNomenclatureCode.IsMarked => Marked;
    }

    public class CookingPlaceType : ICookingPlaceType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class Client : IClient
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string CardNumber { get; set; }
    }

    public class Restaurant : IRestaurant
    {
        public Guid DepartmentId { get; set; }
    }

    public class TerminalsGroup : ITerminalsGroup
    {
        public Guid Id { get; set; }
    }

    public class KitchenOrder : IKitchenOrder
    {
        public Guid Id { get; set; }
        public Guid BaseOrderId { get; set; }
        public int Number { get; set; }
        public List<KitchenItem> Items { get; set; } = new List<KitchenItem>();
        IReadOnlyList<IKitchenOrderCookingItem> IKitchenOrder.Items => Items;
    }

    public class KitchenItem : IKitchenOrderCookingItem
    {
        public Guid BaseOrderItemId { get; set; }
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
    }

    /// <summary>
    /// An order; one of a delivery service type is also a delivery.
    /// </summary>
    public class Order : IDeliveryOrder
    {
        public Guid Id { get; set; }
        public int Number { get; set; }
        public OrderStatus Status { get; set; }
        [JsonProperty("orderType")]
        public Guid OrderTypeId { get; set; }
        [JsonIgnore]
        public IOrderType OrderType { get; set; }
        [JsonProperty("items")]
        public List<ItemData> ItemData { get; set; } = new List<ItemData>();
        [JsonIgnore]
        public List<IOrderItem> Items { get; } = new List<IOrderItem>();
        [JsonProperty("payments")]
        public List<PaymentData> PaymentData { get; set; } = new List<PaymentData>();
        [JsonIgnore]
        public List<IPaymentItem> Payments { get; } = new List<IPaymentItem>();
        public List<Guid> CustomerIds { get; set; } = new List<Guid>();
        public DateTime? BillTime { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public Guid DeliveryId { get; set; }
        public string ExternalNumber { get; set; }
        public DateTime ExpectedDeliverTime { get; set; }
        public DateTime? ConfirmTime { get; set; }

        public decimal FullSum => Items.Sum(i => i is IOrderProductItem p ? p.ResultSum : 0m);
        public decimal ResultSum => FullSum;
        public bool IsDelivery => OrderType.OrderServiceType != OrderServiceTypes.Common;

        IReadOnlyList<IOrderItem> IOrder.Items => Items;
        IReadOnlyList<IPaymentItem> IOrder.Payments => Payments;
        IReadOnlyList<IDiscountItem> IOrder.Discounts => new IDiscountItem[0];
        IReadOnlyList<Guid> IOrder.CustomerIds => CustomerIds;
        IClient IDeliveryOrder.Client => null;

        public void Link(Scenario scenario)
        {
            OrderType = scenario.OrderTypes.Single(t => t.Id == OrderTypeId);
            Items.AddRange(ItemData.Select(i => i.ToItem(scenario)));
            Payments.AddRange(PaymentData.Select(p => new PaymentItem
            {
                Type = scenario.PaymentTypes.Single(t => t.Id == p.Type), Sum = p.Sum, IsProcessedExternally = p.External
            }));
        }
    }

    /// <summary>
    /// An order item in the scenario: a product, or a compound of a primary and a secondary product.
    /// </summary>
    public class ItemData
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Product { get; set; }
        public string Primary { get; set; }
        public string Secondary { get; set; }
        public decimal Amount { get; set; } = 1;
        public bool Deleted { get; set; }

        public IOrderItem ToItem(Scenario scenario)
        {
            if (Primary == null)
            {
                var product = scenario.ProductByNumber(Product);
                return new ProductItem { Id = Id, Deleted = Deleted, Product = product, Amount = Amount, Price = product.Price };
            }
            return new CompoundItem
            {
                Id = Id, Deleted = Deleted, Amount = Amount,
                PrimaryComponent = new Component(scenario.ProductByNumber(Primary)),
                SecondaryComponent = Secondary == null ? null : new Component(scenario.ProductByNumber(Secondary))
            };
        }
    }

    public class ProductItem : IOrderProductItem
    {
        public Guid Id { get; set; }
        public bool Deleted { get; set; }
        public IProduct Product { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public decimal ResultSum => Price * Amount;
        public List<IOrderModifierItem> AssignedModifiers { get; } = new List<IOrderModifierItem>();
        IReadOnlyList<IOrderModifierItem> IOrderProductItem.AssignedModifiers => AssignedModifiers;
    }

    public class CompoundItem : IOrderCompoundItem
    {
        public Guid Id { get; set; }
        public bool Deleted { get; set; }
        public decimal Amount { get; set; }
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }
        public IOrderCompoundItemComponent SecondaryComponent { get; set; }
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; } = new List<IOrderModifierItem>();
    }

    public class Component : IOrderCompoundItemComponent
    {
        public Component(Product product)
        {
            Product = product;
            Price = product.Price;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public IProduct Product { get; }
        public decimal Price { get; }
        public IReadOnlyList<IOrderModifierItem> Modifiers { get; } = new List<IOrderModifierItem>();
    }

    public class PaymentData
    {
        public Guid Type { get; set; }
        public decimal Sum { get; set; }
        public bool External { get; set; }
    }

    public class PaymentItem : IPaymentItem
    {
        public IPaymentType Type { get; set; }
        public decimal Sum { get; set; }
        public bool IsProcessedExternally { get; set; }
    }
}
