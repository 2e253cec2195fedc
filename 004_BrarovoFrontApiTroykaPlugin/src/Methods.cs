/*
 * Turns order data and service text into what the plugin sends and prints. GetPrintDoc wraps each
 * line of a text in a print document element. GetCheque flattens an order's products, compound
 * items and their modifiers into ChequeItem lines numbered by one running position counter, which
 * the award and refund paths pass to APIPCX.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Cheques;
using Brarovo.Front.Api.Extensions;
using Brarovo.Front.Api;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.TroykaPlugin
{
    public static class Methods
    {

        /// <summary>
        /// Splits on both \r and \n, so a CRLF line break also yields an empty piece: "a\r\nb"
        /// gives the lines "a", "" and "b", each as a left element.
        /// </summary>
        public static XElement GetPrintDoc(string cheque)
        {
            XElement printDoc = new XElement("doc");
            foreach (var d in cheque.Split('\r', '\n'))
            {
                printDoc.Add(new XElement("left", d));
            }
            return printDoc;
        }

        public static ChequeItem[] GetCheque(IOrder order)
        {
            // Running position shared by every line added below, starting at 0.
            int i = 0;
            List<ChequeItem> cheque = new List<ChequeItem>();

            // Plain product items come first, skipping deleted ones and those with zero price;
            // their line sum is the item's ResultSum.
            foreach (var item in order.Items.OfType<IOrderProductItem>().Where(orderItemProduct => !orderItemProduct.Deleted).Where(orderItemProduct => orderItemProduct.Price != 0m))
            {
                cheque.Add(new ChequeItem
                {
                    amount = item.ResultSum,
                    product = item.Product.Number,
                    position = (ulong)i,
                    quantity = (float)item.Amount
                });

                i++;
                // Each assigned modifier follows its product at the next position, with no price
                // filter here.
                foreach (var mod in item.AssignedModifiers)
                {
                    cheque.Add(new ChequeItem
                    {
                        amount = mod.ResultSum,
                        product = mod.Product.Number,
                        position = (ulong)i,
                        quantity = (float)mod.Amount
                    });
                    i++;
                }
            }
            // Compound items follow all plain products, whatever their place in the order; their
            // lines use price times amount rather than a result sum.
            foreach (var compoundItem in order.Items.OfType<IOrderCompoundItem>().Where(orderItemProduct => !orderItemProduct.Deleted))
            {
                // Line order per compound: primary component, its modifiers priced above zero,
                // secondary component, its priced modifiers, then common priced modifiers.
                // Example: after positions 0 to 4, a primary with one priced modifier plus a
                // secondary take 5, 6 and 7.
                if (compoundItem.PrimaryComponent != null)
                {
                    var comp = new ChequeItem()
                    {
                        amount = compoundItem.PrimaryComponent.Price * compoundItem.Amount,
                        product = compoundItem.PrimaryComponent.Product.Number,
                        position = (ulong)i++,
                        quantity = (float)compoundItem.Amount,
                    };
                    cheque.Add(comp);

                    foreach (var m in compoundItem.PrimaryComponent.Modifiers.Where(a => a.Price > 0m))
                    {
                        var mod = new ChequeItem
                        {
                            amount = m.Price * m.Amount,
                            product = m.Product.Number,
                            position = (ulong)i++,
                            quantity = (float)m.Amount,
                        };
                        cheque.Add(mod);
                    }
                }
                if (compoundItem.SecondaryComponent != null)
                {
                    var comp = new ChequeItem()
                    {
                        amount = compoundItem.SecondaryComponent.Price * compoundItem.Amount,
                        product = compoundItem.SecondaryComponent.Product.Number,
                        position = (ulong)i++,
                        quantity = (float)compoundItem.Amount,
                    };

                    cheque.Add(comp);
                    foreach (var m in compoundItem.SecondaryComponent.Modifiers.Where(a => a.Price > 0m))
                    {
                        var mod = new ChequeItem
                        {
                            amount = m.Price * m.Amount,
                            product = m.Product.Number,
                            position = (ulong)i++,
                            quantity = (float)m.Amount,
                        };
                        cheque.Add(mod);
                    }
                }

                // Common modifiers are priced by their own amount, not by the compound's amount.
                foreach (var mod in compoundItem.CommonModifiers.Where(a => a.Price > 0m))
                {
                    var mods = new ChequeItem
                    {
                        amount = mod.Price * mod.Amount,
                        product = mod.Product.Number,
                        position = (ulong)i++,
                        quantity = (float)mod.Amount,
                    };
                    cheque.Add(mods);
                }
            }
            return cheque.ToArray();
        }
    }
}
