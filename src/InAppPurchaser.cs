using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The app store's products of the shop packages 1..5, for their prices and names. Payment itself
/// goes through the Android activity (Shop.Pay), so a purchase here grants nothing.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    public static InAppPurchaser instance;

    static string[] productIDs = { "diamond_pack_1", "diamond_pack_2", "diamond_pack_3", "no_ads", "no_ads_diamond_pack" };

    IStoreController controller;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int package = 1; package <= productIDs.Length; package++)
        {
            builder.AddProduct(GetProductID(package), package <= 3 ? ProductType.Consumable : ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public string GetProductID(int package)
    {
        return productIDs[package - 1];
    }

    // Null while the store has reported no products.
    public Product GetProduct(int package)
    {
        return controller == null ? null : controller.products.WithID(GetProductID(package));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store unavailable: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
    }
}
