// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: it answers unpaid. Only a test's
// own call, adding a product id to UnityPurchasing.Paid, makes a purchase go through.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId => id;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// This is fixed to true here; in Unity IAP it depends on what the store reports for the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Product ids that the store answers as paid; only tests add to it.</summary>
        public static readonly HashSet<string> Paid = new HashSet<string>();

        /// <summary>
        /// OnInitialized is called at once, inside Initialize, whereas Unity IAP answers
        /// asynchronously once the store has replied.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store { listener = listener, products = builder.products }, new Store());

        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                bool paid = Paid.Contains(product.definition.id);
                Engine.Print($"[store] purchase of {product.definition.id}: {(paid ? "paid" : "not paid")}");
                if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
