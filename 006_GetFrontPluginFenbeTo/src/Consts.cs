/*
 * Item type strings chosen from a cooking place name, plus the sender name attached to front
 * messages.
 */
namespace Get.Front.Plugin.FenbeTo
{
    public static class Consts
    {
        public const string Food = "food";
        public const string Drink = "drink";

        public const string Sender = "Get.Front.Plugin.FenbeTo";
    }
}
