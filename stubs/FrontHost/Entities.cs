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
using Brarovo.Front.Api.Editors.Stubs;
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
        /// <summary>The key of the payment system that processes this type.</summary>
        public string PaymentSystem { get; set; }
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
        public Template Template { get; set; }
        ICompoundItemTemplate IProduct.Template => Template;
        ICookingPlaceType IProduct.CookingPlaceType => CookingPlaceType;
        [JsonIgnore]
        public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode => this;
        bool IOuterEconomicActivityNomenclatureCode.IsMarked => Marked;
    }

    /// <summary>
    /// A compound item template: the product is sold as a compound, with these modifiers.
    /// </summary>
    public class Template : ICompoundItemTemplate
    {
        public List<TemplateModifier> Modifiers { get; set; } = new List<TemplateModifier>();
        public IProductScale Scale => null;

        public IReadOnlyList<ISimpleModifier> SimpleModifiers(bool common) =>
            Modifiers.Where(m => m.Common == common && m.Group == null).ToList();

        public IReadOnlyList<IGroupModifier> GroupModifiers(bool common) => Modifiers
            .Where(m => m.Common == common && m.Group != null)
            .GroupBy(m => m.Group)
            .Select(g => new GroupModifier { ProductGroup = new ProductGroup { Name = g.Key }, Items = g.ToList() })
            .ToList();
    }

    /// <summary>
    /// A modifier of a template: common to the compound or splittable (on each component), alone or in a group.
    /// </summary>
    public class TemplateModifier : ISimpleModifier, IChildModifier, ITemplatedModifierParams
    {
        [JsonProperty("product")]
        public string Number { get; set; }
        public bool Common { get; set; }
        public string Group { get; set; }
        [JsonIgnore]
        public IProduct Product { get; set; }
        public IProductGroup ProductGroup => null;
        public int DefaultAmount => 0;
    }

    public class GroupModifier : IGroupModifier
    {
        public IProductGroup ProductGroup { get; set; }
        public IReadOnlyList<IChildModifier> Items { get; set; }
    }

    public class ProductGroup : IProductGroup
    {
        public string Name { get; set; }
    }

    public class DiscountType : IDiscountType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool Deleted { get; set; }
        public bool IsActive { get; set; } = true;
        public bool DiscountByFlexibleSum { get; set; }
    }

    public class DiscountItem : IDiscountItem
    {
        public IDiscountType DiscountType { get; set; }
        public decimal Sum { get; set; }
    }

    public class Guest : INewOrderGuestItemStub
    {
        public string Name { get; set; }
    }

    public class Modifier : IOrderModifierItem
    {
        public IProduct Product { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public decimal ResultSum => Price * Amount;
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
    public class Order : IDeliveryOrder, INewOrderStub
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
        public string OriginName { get; set; }
        public List<Guest> Guests { get; } = new List<Guest>();
        [JsonIgnore]
        public List<IDiscountItem> Discounts { get; } = new List<IDiscountItem>();

        public decimal FullSum => Items.Sum(i => i is ProductItem p ? p.ResultSum : ((CompoundItem)i).Sum);
        public decimal ResultSum => FullSum - Discounts.Sum(d => ((DiscountItem)d).Sum);
        public bool IsDelivery => OrderType.OrderServiceType != OrderServiceTypes.Common;

        IReadOnlyList<IOrderItem> IOrder.Items => Items;
        IReadOnlyList<IPaymentItem> IOrder.Payments => Payments;
        IReadOnlyList<IDiscountItem> IOrder.Discounts => Discounts;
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
                PrimaryComponent = ComponentOf(scenario.ProductByNumber(Primary)),
                SecondaryComponent = Secondary == null ? null : ComponentOf(scenario.ProductByNumber(Secondary))
            };
        }

        private static Component ComponentOf(Product product) => new Component(product, product.Price);
    }

    public class ProductItem : IOrderProductItem, IOrderProductItemStub, IModifiable
    {
        public Guid Id { get; set; }
        public bool Deleted { get; set; }
        public IProduct Product { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public decimal ResultSum => Price * Amount;
        public List<IOrderModifierItem> Modifiers { get; } = new List<IOrderModifierItem>();
        IReadOnlyList<IOrderModifierItem> IOrderProductItem.AssignedModifiers => Modifiers;
    }

    public class CompoundItem : IOrderCompoundItem, IOrderCompoundItemStub, IModifiable
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public bool Deleted { get; set; }
        public decimal Amount { get; set; } = 1;
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }
        public IOrderCompoundItemComponent SecondaryComponent { get; set; }
        public List<IOrderModifierItem> Modifiers { get; } = new List<IOrderModifierItem>();
        IReadOnlyList<IOrderModifierItem> IOrderCompoundItem.CommonModifiers => Modifiers;

        public decimal Sum => (PrimaryComponent.Price + (SecondaryComponent?.Price ?? 0m)) * Amount
            + Modifiers.Concat(PrimaryComponent.Modifiers).Sum(m => m.ResultSum);
    }

    public class Component : IOrderCompoundItemComponent, IOrderCompoundItemComponentStub, IModifiable
    {
        public Component(IProduct product, decimal price)
        {
            Product = product;
            Price = price;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public IProduct Product { get; }
        public decimal Price { get; }
        public List<IOrderModifierItem> Modifiers { get; } = new List<IOrderModifierItem>();
        IReadOnlyList<IOrderModifierItem> IOrderCompoundItemComponent.Modifiers => Modifiers;
    }

    /// <summary>An item that modifiers are added to.</summary>
    public interface IModifiable
    {
        List<IOrderModifierItem> Modifiers { get; }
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
        /// <summary>What the payment system keeps for this payment.</summary>
        [JsonIgnore]
        public PaymentDataContext Context { get; set; }
        public Guid TransactionId { get; } = Guid.NewGuid();
    }

    /// <summary>
    /// The data that the host keeps for a payment between the calls of its payment system.
    /// </summary>
    public class PaymentDataContext
    {
        private readonly Action<string> print;
        private object rollbackData;

        public PaymentDataContext(Action<string> print)
        {
            this.print = print;
        }

        public void SetInfoForReports(string data, string paymentSystemName) => print($"[host] payment info for reports: '{data}' ({paymentSystemName})");
        public void SetRollbackData<T>(T data) => rollbackData = data;
        public T GetRollbackData<T>() => (T)rollbackData;
        public string GetRollbackData() => (string)rollbackData;
    }
}
