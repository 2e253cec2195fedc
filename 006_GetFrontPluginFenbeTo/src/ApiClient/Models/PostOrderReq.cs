/*
 * Request body for one order post, filled by Mapper from the order, the plugin's static department
 * and group ids, and the first customer's card. IsDeleted mirrors a deleted order status. Items
 * holds only lines that have a cooking place and a matching kitchen item.
 */
namespace Get.Front.Plugin.FenbeTo.ApiClient.Models
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    public class PostOrderReq
    {
        [JsonProperty("groupId")]
        public Guid GroupId { get; set; }

        /// <summary>
        /// Serialized under the key departmetId, exactly as spelled in the attribute, not
        /// departmentId.
        /// </summary>
        [JsonProperty("departmetId")]
        public Guid DepartmentId { get; set; }

        [JsonProperty("orderId")]
        public Guid OrderId { get; set; }

        [JsonProperty("orderNumber")]
        public int OrderNumber { get; set; }

        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("cardNumber")]
        public string CardNumber { get; set; }

        [JsonProperty("items")]
        public List<Item> Items { get; set; }
    }
}
