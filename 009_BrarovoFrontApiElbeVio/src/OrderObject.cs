/*
 * Data shapes the POST body of an order is bound to, with property names spelled as the JSON keys
 * are. Items nest, since an item's selections are themselves items.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.ElbeVio
{
    public enum PizzaCover { 
        Full,
        Right,
        Left
    }
    public enum Source 
    {
        evdarexKiosk,
        evdarexApp
    }
    public class OrderObject
    {
        public string id { get; set; }
        public List<Item> items { get; set; }
        public int orderId { get; set; }
        public string remarks { get; set; }
        public object delivery { get; set; }
        /// <summary>
        /// Used as a flexible-sum amount; zero or less means no discount.
        /// </summary>
        public double discount { get; set; }
        public string platform { get; set; }
        public double subtotal { get; set; }
        /// <summary>
        /// Only the first customer's name is used; an empty list fails the order.
        /// </summary>
        public List<Customer> customers { get; set; }
        /// <summary>
        /// Exactly "sitting" selects a common order type; anything else selects delivery by client.
        /// </summary>
        public string orderType { get; set; }
        public DateTime timestamp { get; set; }
        public Restaurant restaurant { get; set; }
        public List<Transaction> transactions { get; set; }
    }

    public class Item
    {
        public string id { get; set; }
        public ItemMeta meta { get; set; }
        public string name { get; set; }
        public string group { get; set; }
        public string owner { get; set; }
        public double price { get; set; }
        public string remarks { get; set; }
        public int quantity { get; set; }
        /// <summary>
        /// Matched against template modifiers by id; must not be null for templated products.
        /// </summary>
        public List<Item> selections { get; set; }
    }
    public class Customer
    {
        public object meta { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
    }

    public class Restaurant
    {
        public string id { get; set; }
        public string name { get; set; }
        public string currency { get; set; }
        public string timezone { get; set; }

    }
    public class Transaction
    {
        /// <summary>
        /// Must be a GUID string, since it becomes the external payment item's id.
        /// </summary>
        public string id { get; set; }
        public double amount { get; set; }
        public string method { get; set; }
        public DateTime timestamp { get; set; }
    }

    public class ItemMeta
    {
        public PizzaCover? pizzaCover { get; set; }
    }
}
