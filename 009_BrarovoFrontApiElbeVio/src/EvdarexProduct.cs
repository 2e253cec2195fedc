/*
 * Plain settable implementations of the POS product-group and product interfaces, holding values
 * in auto-properties with no logic of their own. Their serialization hooks refuse to run, so
 * instances cannot go through ISerializable-based serialization.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.ElbeVio
{
    public class EvdarexProductGroup : IProductGroup
    {
        public string Name { get; set; }
        public int MenuIndex { get; set; }
        public Color? BackgroundColor { get; set; }
        public Color? FontColor { get; set; }
        public bool HasMenuImage { get; set; }
        public Guid Id { get; set; }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Throwing here makes any formatter that serializes through ISerializable fail for
            // this type.
            throw new NotSupportedException();
        }
    }
    public class EvdarexProduct : Data.Assortment.IProduct
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public string Description { get; set; }
        public string ForeignName { get; set; }
        public string DescriptionForeign { get; set; }
        public string KitchenName { get; set; }
        public decimal FoodValueFat { get; set; }
        public decimal FoodValueProtein { get; set; }
        public decimal FoodValueCarbohydrate { get; set; }
        public decimal FoodValueCaloricity { get; set; }
        public decimal Price { get; set; }
        public bool CanSetOpenPrice { get; set; }
        public ProductType Type { get; set; }
        public IProductCategory Category { get; set; }
        public bool IsActive { get; set; }
        public int MenuIndex { get; set; }
        /// <summary>
        /// Kept as a string; AddItem matches products by comparing Number's string form with the
        /// incoming item id.
        /// </summary>
        public string Number { get; set; }
        public TimeSpan? ExpirationTime { get; set; }
        public IProductScale Scale { get; set; }
        /// <summary>
        /// A null Template sends a product down AddItem's plain-item path; a non-null one makes it
        /// a compound item with modifiers.
        /// </summary>
        public ICompoundItemTemplate Template { get; set; }
        public decimal? TaxPercent { get; set; }
        public string MeasuringUnitName { get; set; }
        public RateSchedule RateSchedule { get; set; }
        public Color? BackgroundColor { get; set; }
        public string FastCode { get; set; }
        public Color? FontColor { get; set; }
        public bool HasMenuImage { get; set; }
        public Guid Id { get; set; }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // As with the product group, serialization through this hook is refused.
            throw new NotSupportedException();
        }
    }
}
