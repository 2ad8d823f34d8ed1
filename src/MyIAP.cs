/*
 * Wraps Unity IAP in one lazily created instance that is also the store listener. Init builds the
 * product catalog from parsed offers and real-currency shop templates and starts UnityPurchasing,
 * which later calls OnInitialized to store the controller and set isInitialize. Purchase and price
 * queries go through that controller and do nothing until it is set. Each purchase is recorded
 * with its receipt in IAPData, validated, marked issued and then announced through
 * WorldEvents.BuyItem. UpdateIssuePurchase replays every product and every stored unissued receipt
 * through that same path.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using System;
using System.Linq.Expressions;
using System.Linq;

public class MyIAP : IStoreListener
{
    /// <summary>
    /// Created on the first read of instance and reused afterwards, so listener callbacks and
    /// static helpers share one state.
    /// </summary>
    static MyIAP _instance;
    /// <summary>
    /// Assigned only by the first OnInitialized call; purchase, replay and info methods bail out
    /// while it is null.
    /// </summary>
    IStoreController m_Controller;

    IAppleExtensions m_AppleExtensions;

    public bool isInitialize;

    private CrossPlatformValidator validator;
    /// <summary>
    /// Counts OnPurchaseFailed calls so that Init is re-run at most 100 times.
    /// </summary>
    private int initFailWatchdog;

    public MyIAP() { }
    public static MyIAP instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyIAP();
            }
            return _instance;
        }
    }

    #region init and listener
    /// <summary>
    /// Free-form context string, "Unknown" until SetPlace is called; it is stored only on the
    /// shared instance.
    /// </summary>
    string place = "Unknown";
    /// <summary>
    /// Any exception while building the catalog is logged and swallowed, so
    /// UnityPurchasing.Initialize is never reached and isInitialize stays false.
    /// </summary>
    public void Init()
    {
        try
        {
            var module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(BuildSettings.publicKeyGoogle);
            var list = new System.Collections.Generic.List<IAPItem>();

            var offers = ParseObjects.instance.Offers;
            // Union drops offers that are equal to ones already collected, so an offer shared by
            // the common list and an auto list registers once.
            var sumOfferList = offers.CommonDateOffers.ToList();
            foreach (var offerList in offers.AutoOfferLists)
            {
                sumOfferList = sumOfferList.Union(offerList.IndividualAutoOffers.ToList()).ToList();
            }

            foreach (var offer in sumOfferList)
            {
                list.Add(new IAPItem(offer.Name));
            }

            var shopItems = ParseObjects.instance.shop.GetTemplatesFrom(Currency.REAL);
            foreach (var item in shopItems)
            {
                list.Add(new IAPItem(item.name));
            }

            foreach (var item in list)
            {
                // Items flagged as debug are registered only in debug builds.
                if (!BuildSettings.isDebug && item.isDebug)
                    continue;
                // Each store gets its own product ID made from its bundle prefix, a dot and the
                // item name; for example, an item named "gems" becomes "<bundleGoogle>.gems" on
                // Google Play.
                builder.AddProduct(item.name, item.type, new IDs()
                {
                    { BuildSettings.bundleGoogle + "." + item.name, GooglePlay.Name}, 
                    { BuildSettings.bundleAmazon + "." + item.name, AmazonApps.Name},
                    { BuildSettings.bundleIOS + "." + item.name, AppleAppStore.Name },
                });
            }

            // In debug builds the product list is also written as the Amazon sandbox JSON for
            // local testing.
            if (BuildSettings.isDebug)
                builder.Configure<IAmazonConfiguration>().WriteSandboxJSON(builder.products);
            // The validator checks receipts against the embedded Google and Apple tangle data and
            // the app identifier; ValidateReceipt depends on it being created here.
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            UnityPurchasing.Initialize(this, builder);
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            Debug.LogError(e.InnerException);
            Debug.LogError(e.Source);
            Debug.LogError(e.Message);
        }
    }

    #region

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // A repeated initialization callback keeps the first controller instead of replacing it.
        if (m_Controller != null)
            return;

        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        isInitialize = true;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // The receipt is stored and issued before Complete is returned, because Complete tells
        // Unity IAP that the transaction is finished and it will not be delivered again.
        BuyProduct(e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product item, PurchaseFailureReason r)
    {
        // The counter is compared before it is incremented, so calls 1 through 100 re-run Init and
        // any later call only logs.
        if (initFailWatchdog++ < 100)
        {
            Init();
        }
        else
        {
            Debug.Log("Tried 100 times to initialize IAP store without success.");
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Clearing the flag makes every purchase and info method return early.
        isInitialize = false;
        MyDebug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                MyDebug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                MyDebug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                MyDebug.Log("No products available for purchase!");
                break;
            default: break;
        }
    }

    public void OnTransactionsRestored(bool success)
    {
        MyDebug.Log("Transactions restored.");
    }

    public void OnDeferred(UnityEngine.Purchasing.Product item)
    {
        MyDebug.Log("Purchase deferred: " + item.definition.id);
    }

    #endregion
    #endregion

    #region buy
    public void InitiatePurchase(string str)
    {
        if (m_Controller == null || !isInitialize)
            return;
        MyAppodeal.SetShow(true);
        m_Controller.InitiatePurchase(str);
    }

    public void Buy(string str)
    {
        if (m_Controller == null || !isInitialize)
            return;
        MyAppodeal.SetShow(true);
        InitiatePurchase(str);
    }
    #endregion

    #region receipt
    void BuyProduct(UnityEngine.Purchasing.Product purchasedProduct)
    {
        // The product ID and receipt are saved through IAPData.Add first, so the purchase can be
        // replayed by IssueBuyProductList if issuing stops early.
        var productName = purchasedProduct.definition.id;
        var productReceipt = purchasedProduct.receipt;
        IAPData.Add(productName, productReceipt);
        IssuePurchase(productName, productReceipt);
    }

    bool ValidateReceipt(string receipt)
    {
        // Debug builds accept every receipt without checking.
        if (BuildSettings.isDebug)
            return true;

        // Only Google (when a validator exists) and iOS receipts are checked; receipts from any
        // other market fall through and are accepted.
        if ((validator != null && BuildSettings.Market == TargetMarket.GOOGLE) || BuildSettings.Market == TargetMarket.IOS)
        {
            try
            {
                MyDebug.Log("Receipt is valid. Contents:" + receipt);
                IPurchaseReceipt[] productReceipts = validator.Validate(receipt);

                Analytics.PurchaseError("Valid", receipt);

                // A null result from the validator still counts as valid.
                if (productReceipts == null)
                {
                    return true;
                }

                // The per-receipt loop only logs details; the result is true whatever the receipts
                // contain.
                foreach (IPurchaseReceipt productReceipt in productReceipts)
                {
                    if (productReceipt != null)
                    {
                        MyDebug.Log("productReceipt.productID" + productReceipt.productID);
                        MyDebug.Log("productReceipt.purchaseDate" + productReceipt.purchaseDate);
                        MyDebug.Log("productReceipt.transactionID" + productReceipt.transactionID);

                        GooglePlayReceipt googleReceipt = productReceipt as GooglePlayReceipt;

                        if (null != googleReceipt)
                        {
                            MyDebug.Log("google.purchaseState " + googleReceipt.purchaseState);
                            MyDebug.Log("google.purchaseToken " + googleReceipt.purchaseToken);
                        }

                        AppleInAppPurchaseReceipt appleReceipt = productReceipt as AppleInAppPurchaseReceipt;
                        if (appleReceipt != null)
                        {
                            MyDebug.Log(appleReceipt.originalTransactionIdentifier);
                            MyDebug.Log(appleReceipt.subscriptionExpirationDate.ToString());
                            MyDebug.Log(appleReceipt.cancellationDate.ToString());
                            MyDebug.Log(appleReceipt.quantity.ToString());
                        }
                    }
                }
                return true;
            }
            catch (IAPSecurityException)
            {
                // A security exception rejects the receipt, so the content is not unlocked and the
                // entry stays unissued.
                Analytics.PurchaseError("Invalid receipt", receipt);
                MyDebug.Log("Invalid receipt, not unlocking content" + receipt);
                return false;
            }
            catch (Exception)
            {
                Analytics.PurchaseError("Other Exception", receipt);
                MyDebug.Log("Exception" + receipt);
                return false;
            }
        }

        return true;
    }

    void IssuePurchase(string productName, string receipt)
    {
        // Products that have no receipt, such as ones never bought, are ignored here.
        if (receipt == null || receipt == string.Empty)
            return;

        // A true result from IAPData.Issue for the receipt stops processing, which keeps the same
        // receipt from being granted twice.
        if (IAPData.Issue(receipt))
            return;

        if (!ValidateReceipt(receipt))
            return;
        // The receipt is marked issued before the buy event is raised.
        IAPData.IssueSet(receipt, true);
        WorldEvents.BuyItem(productName);
    }

    public void UpdateIssuePurchase()
    {
        if (m_Controller == null || !isInitialize)
            return;

        MyDebug.Log("UpdateHistoryUI");
        // Sends every known product through BuyProduct; its IssuePurchase call skips products
        // whose receipt is empty.
        for (int i = 0; i < m_Controller.products.all.Length; i++)
        {
            var item = m_Controller.products.all[i];
            BuyProduct(item);
        }
        IssueBuyProductList();
    }

    void IssueBuyProductList()
    {
        // Retries stored entries that are still unissued, for example those whose validation
        // failed earlier.
        var iapData = IAPData.Load();
        foreach (var data in iapData.buyList)
        {
            if (!data.isIssued)
            {
                IssuePurchase(data.productName, data.receipt);
            }
        }
    }
    #endregion

    #region info
    public ProductMetadata GetInfo(string str)
    {
        if (m_Controller == null || !isInitialize || m_Controller.products == null)
            return null;

        // Matches the product ID exactly; a product whose localized price is zero counts as not
        // loaded, so GetInfo returns null for it.
        var product = Array.Find(m_Controller.products.all, r =>
        {
            return r != null && r.metadata != null  && r.metadata.localizedPrice != 0 && r.definition != null && r.definition.id.CompareTo(str) == 0;
        });

        return product != null ? product.metadata : null;
    }

    public bool GetProductIsInit(string str)
    {
        ProductMetadata meta = GetInfo(str);
        return meta != null;
    }

    public string GetLocalizedPriceString(string str)
    {
        ProductMetadata meta = GetInfo(str);
        if (meta == null)
            return string.Empty;

        // The decimal price is cast to float and joined with a space to the ISO code, so 0.99 in
        // USD gives "0.99 USD" under a culture that uses a dot as the decimal separator.
        float p = (float)meta.localizedPrice;
        return p + " " + meta.isoCurrencyCode;
    }

    public static bool GetInappStatus(string productName)
    {
        return IAPData.Status(productName);
    }

    public static void SetPlace(string place)
    {
        // Goes through instance, so the first call creates the shared object if it does not exist
        // yet.
        instance.place = place;
    }

    public static string GetPlace()
    {
        return instance.place;
    }
    #endregion
}
