// Stand-in for Unity In-App Purchasing (UnityEngine.Purchasing), the app store's side.
// Not the maker's code. No store is reachable here: initializing answers that purchasing is
// unavailable, so no controller and no product is ever reported.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Types shaped like Unity's in-app purchasing API, keeping only the members the game touches.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
    }

    public class Product
    {
        public ProductMetadata metadata { get; }
    }

    public abstract class ProductCollection
    {
        public abstract Product WithID(string id);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    public interface IExtensionProvider
    {
    }

    public class PurchaseEventArgs
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// This stub reports failure inside the call, whatever the builder holds, while Unity
        /// contacts the store and can answer OnInitialized.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
        }
    }
}
