/*
 * Response body returned to the HTTP caller for each order.
 */
namespace Brarovo.Front.Api.ElbeVio
{
    public class OrderFromAppResult
    {
        public string OrderId { get; set; }
        public string Content { get; set; }
        public bool Result { get; set; }
    }

    
}
