/*
 * One cooked order line as the backend receives it. Id is the order item or compound component id.
 * CookingState goes out as an integer, because no string enum converter is applied.
 */
namespace Get.Front.Plugin.FenbeTo.ApiClient.Models
{
    using System;

    using Newtonsoft.Json;

    public class Item
    {
        [JsonProperty("cookingPlaceId")]
        public Guid CookingPlaceId { get; set; }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("cookingState")]
        public CookingState CookingState { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
