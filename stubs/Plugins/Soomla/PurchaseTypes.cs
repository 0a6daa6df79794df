// Plugin stand-in: Soomla.Store purchase types (a price in real money or in a virtual item) and InsufficientFundsException.
using System;

namespace Soomla.Store
{
    public abstract class PurchaseType
    {
        public abstract object GetPrice();
    }

    // Paid with real money through the app store (see AppStore).
    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public override object GetPrice()
        {
            return Price;
        }
    }

    // Paid with Amount of the virtual item TargetItemId.
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        public override object GetPrice()
        {
            return Amount;
        }
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId)
            : base("Not enough " + itemId + " to pay")
        {
        }
    }
}
