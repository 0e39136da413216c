/*
 * Sells gem packs, a piggy-bank offer and ad removal through Unity IAP, acting as the store
 * listener for Google Play, Amazon and Apple. Shop buttons disable the buy buttons, open a loading
 * dialog and go through BuyProductID to InitiatePurchase. The store answers in OnInitialized,
 * OnInitializeFailed, ProcessPurchase or OnPurchaseFailed. These validate receipts, credit gems or
 * set the remove-ads flag in GameData, save user prefs, log analytics and swap the loading dialog
 * for a message. Localized prices are cached in PlayerPrefs so labels can show the last known
 * prices before the store connects. A buy made before initialization is kept as one deferred
 * action and replayed on the first successful initialization.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using System;
using UnityEngine.Analytics;
using System.Collections.Generic;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK;
using UnityEngine.SceneManagement;

/// <summary>
/// Buttons and labels are optional inspector references; every access to them checks for null
/// first.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    #region members for store


    /// <summary>
    /// Loading dialog pushed by ShowLoading; it is null whenever no loading dialog is open, and its
    /// hide callback resets it.
    /// </summary>
    private GameObject pnlBuyGemsLoading;
    /// <summary>
    /// Message dialog pushed by ShowMessage; while it is non-null, new messages are dropped and
    /// ShowLoading is skipped.
    /// </summary>
    private GameObject pnlBuyGemsMessage;

    public GameObject btnBuyGemPack1;
    public GameObject btnBuyGemPack2;
    public GameObject btnBuyGemPack3;
    public GameObject btnBuyGemPack4;
    public GameObject btnBuyGemPack5;
    public GameObject btnBuyGemPack6;
    public GameObject btnRemoveAds;

    public GameObject txtGemCostPack1;
    public GameObject txtGemCostPack2;
    public GameObject txtGemCostPack3;
    public GameObject txtGemCostPack4;
    public GameObject txtGemCostPack5;
    public GameObject txtGemCostPack6;
    public GameObject txtCostRemoveAds;
    public GameObject txtGemCostPack_S;
    public GameObject txtGemCostPack_M;
    public GameObject txtGemCostPiggyBank;

    private bool? rewardedVideoComplete = null;

    static System.Action<bool> purchaseResultCallback;


    /// <summary>
    /// Closure holding one buy attempted before the store was ready; a later attempt overwrites it,
    /// so only the last one is replayed.
    /// </summary>
    private System.Action InitAction;
    bool initActionTried = false;//sometimes InitAction is run on Init multiple times, we don't want that

    public GameObject pnlGemsPack;
    public GameObject pnlPiggyBank;

    static Dictionary<string, int> productGemAmounts;

    #endregion

    void Start()
    {
        TriggerStart();
    }    

    public void TriggerStart()
    {
        Debug.Log("Purchaser started");
        // Initialization runs only while no controller has been received. Cached prices are
        // applied either way, so labels fill in even when the store never connects.
        if (null == m_StoreController) { InitializePurchasing(); }
        SetGUIPricesFromCache();
    }

    public void ShopViewTriggered()
    {
        EnableBuyModal();
    }

    #region store methods
    public static string
        kProductIDConsumable = "consumable",
        kProductIDNonConsumable = "nonconsumable",
        kProductIDSubscription = "subscription";

    /// <summary>
    /// These generic IDs match the ones registered in InitializePurchasing and also serve as the
    /// PlayerPrefs keys for the price cache.
    /// </summary>
    private const string kProductIDGemsPack1 = "Gems100";
    private const string kProductIDGemsPack2 = "Gems300";
    private const string kProductIDGemsPack3 = "Gems600";
    private const string kProductIDGemsPack4 = "Gems1400";
    private const string kProductIDGemsPack5 = "Gems3000";
    private const string kProductIDGemsPack6 = "Gems7000";
    private const string kProductIDGemsMediumPack = "Pack_S";
    private const string kProductIDGemsLargePack = "Pack_M";
    private const string kProductIDRemoveAd = "RemoveAd";
    private const string kProductIDPiggyBank = "PiggyBank";


    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.



    /// <summary>
    /// Registers ten products, each under one generic ID plus a store-specific ID per store, then
    /// starts asynchronous initialization. A second call after success only re-enables the buy
    /// buttons.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            EnableBuyModal();
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        // The generic ID is what WithID and definition.id use throughout this class. Google Play
        // and Amazon IDs are lowercase and Apple keeps the mixed case. howManyGemsFromProduct
        // lowercases its input, so it maps the generic ID either way.
        builder.AddProduct("Gems100", ProductType.Consumable, new IDs
        {
            {"gems100", GooglePlay.Name},
            {"gems100", AmazonApps.Name},
            {"Gems100", AppleAppStore.Name}
        });
        builder.AddProduct("Gems300", ProductType.Consumable, new IDs
        {
            {"gems300", GooglePlay.Name},
            {"gems300", AmazonApps.Name},
            {"Gems300", AppleAppStore.Name}
        });
        builder.AddProduct("Gems600", ProductType.Consumable, new IDs
        {
            {"gems600", GooglePlay.Name},
            {"gems600", AmazonApps.Name},
            {"Gems600", AppleAppStore.Name}
        });
        builder.AddProduct("Gems1400", ProductType.Consumable, new IDs
        {
            {"gems1400", GooglePlay.Name},
            {"gems1400", AmazonApps.Name},
            {"Gems1400", AppleAppStore.Name}
        });
        builder.AddProduct("Gems3000", ProductType.Consumable, new IDs
        {
            {"gems3000", GooglePlay.Name},
            {"gems3000", AmazonApps.Name},
            {"Gems3000", AppleAppStore.Name}
        });
        builder.AddProduct("Gems7000", ProductType.Consumable, new IDs
        {
            {"gems7000", GooglePlay.Name},
            {"gems7000", AmazonApps.Name},
            {"Gems7000", AppleAppStore.Name}
        });
        builder.AddProduct("Pack_S", ProductType.Consumable, new IDs
        {
            {"pack_s", GooglePlay.Name },
            {"pack_s", AmazonApps.Name },
            {"Pack_S", AppleAppStore.Name }
        });
        builder.AddProduct("Pack_M", ProductType.Consumable, new IDs
        {
            {"pack_m", GooglePlay.Name },
            {"pack_m", AmazonApps.Name },
            {"Pack_M", AppleAppStore.Name }
        });
        // RemoveAd is the only non-consumable product, and its Amazon SKU differs in form from its
        // Google Play ID.
        builder.AddProduct("RemoveAd", ProductType.NonConsumable, new IDs
        {
            {"removead", GooglePlay.Name },
            {"slidey_removead", AmazonApps.Name },
            {"RemoveAd", AppleAppStore.Name }
        });
        builder.AddProduct("PiggyBank", ProductType.Consumable, new IDs
        {
            {"piggybank", GooglePlay.Name },
            {"piggybank", AmazonApps.Name },
            {"PiggyBank", AppleAppStore.Name }
        });

        // Returns immediately; the outcome arrives later in OnInitialized or OnInitializeFailed on
        // this same object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both references are assigned together in OnInitialized, so either both are set or
        // neither is.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable()
    {
        BuyProductID(kProductIDConsumable);
    }

    public void BuyNonConsumable()
    {
        BuyProductID(kProductIDNonConsumable);
    }

    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }

    /// <summary>
    /// Logs the click, and for every product except ad removal also logs the gem amount, before any
    /// purchase happens; for example "Gems300" is logged with 300. Once the store is ready, an
    /// available product starts an asynchronous purchase, and ProcessPurchase or OnPurchaseFailed
    /// later closes the loading dialog. An unknown or unavailable product closes the dialog at once
    /// and shows an error.
    /// </summary>
    void BuyProductID(string productId)
    {
        TGAdjust.inst.LogGemShopClick(productId);

        if (!productId.ToLower().Contains("removead"))
            GameLog.SingleInstance.LogGemBuy(productId, howManyGemsFromProduct(productId));

        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                HideLoading();
                EnableBuyModal();
                ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_Error"));
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // The loading dialog opened by the button handler stays open here; it is closed later
            // by OnInitialized through EnableBuyModal, or by OnInitializeFailed.
            Debug.Log("BuyProductID FAIL. Not initialized. Storing buy action");
            if (!initActionTried && Application.internetReachability != NetworkReachability.NotReachable)//without net no need store action
            {
                // Captures productId so the replay in OnInitialized re-enters this method, which
                // by then takes the initialized branch.
                InitAction = () => { BuyProductID(productId); };
            }
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        Debug.Log("On RestoreOurchases()");
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
    
        // Only Apple platforms get an explicit restore; restored products come back through
        // ProcessPurchase like new purchases.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        // EnableBuyModal also hides the loading dialog left open by a buy that was deferred before
        // initialization.
        EnableBuyModal();
        // Stores each of the ten products' localized price string and refreshes the price labels.
        SaveCacheAndSetPrices(m_StoreController.products);
        // The flag is set after the replay so the action runs at most once; afterwards
        // BuyProductID no longer stores actions at all.
        if (!initActionTried && InitAction != null)
        {
            Debug.Log("Purchaser running saved init action");
            InitAction();
            InitAction = null;
            initActionTried = true;
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        HideLoading();
        EnableBuyModal();
        // Dropping the action and setting the flag stops any later uninitialized buy from being
        // queued for this component's lifetime.
        InitAction = null;
        initActionTried = true;
        ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_ConnectionError"));
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    /// <summary>
    /// Each pack handler follows the same order: lock the buttons, show loading, then request the
    /// matching product ID.
    /// </summary>
    public void BtnGemBuyPack1_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems100");
    }

    public void BtnGemBuyPack2_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems300");
    }

    public void BtnGemBuyPack3_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems600");
    }

    public void BtnGemBuyPack4_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems1400");
    }

    public void BtnGemBuyPack5_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems3000");
    }

    public void BtnGemBuyPack6_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems7000");
    }

    public void BtnGemBuyPack_S_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Pack_S");
    }

    public void BtnGemBuyPack_M_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Pack_M");
    }

    public void BtnGemBuyPiggyBank_Clicked()
    {
        // Logs the current piggy-bank amount when the button is pressed; UnlockGems logs it again
        // with true when the purchase completes.
        TGAdjust.inst.LogPiggyBankBuy(GameData.SingleInstance.CurrentUserPref.PiggyBankAmount, TGAdjust.PiggyBankUI.GemStore);
        DisableBuyModal();
        ShowLoading();
        BuyProductID("PiggyBank");
    }

    public void BtnRemoveAds_Clicked()
    {
        // An earlier ad-removal purchase short-circuits with a message, leaving the buttons and
        // loading dialog untouched.
        if (GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased)
        {
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_RemoveAds_Purchased"));
            return;
        }
        DisableBuyModal();
        ShowLoading();
        BuyProductID(kProductIDRemoveAd);
    }

    /// <summary>
    /// Called by the store for new and restored purchases. It validates the receipt locally,
    /// rejects product IDs that grant nothing, then unlocks the product. Every path returns
    /// Complete, so the transaction is finished even when nothing is granted.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase()");

        var validPurchase = true; // Presume valid for platforms with no R.V.

        // The validator uses the store tangle data and the application identifier; Validate throws
        // IAPSecurityException when the receipt fails verification.
        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(UnityEngine.Purchasing.Security.GooglePlayTangle.Data(), UnityEngine.Purchasing.Security.AppleTangle.Data(), Application.identifier);
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] results = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            // Only logs receipt fields; granting is driven by args.purchasedProduct, not by these
            // receipts.
            foreach (IPurchaseReceipt productReceipt in results)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log(google.purchaseState);
                    Debug.Log(google.purchaseToken);
                }

                UnityEngine.Purchasing.Security.AppleInAppPurchaseReceipt apple = productReceipt as UnityEngine.Purchasing.Security.AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    Debug.Log(apple.originalTransactionIdentifier);
                    Debug.Log(apple.subscriptionExpirationDate);
                    Debug.Log(apple.cancellationDate);
                    Debug.Log(apple.quantity);
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        // On Amazon the outcome of validation above is overridden and the purchase always counts
        // as valid.
        if (GameData.SingleInstance.IsAmazon)
            validPurchase = true; //Amazon is passing all...

        // Rejects an empty ID, or any product other than RemoveAd whose gem amount is zero. For
        // example, PiggyBank while PiggyBankAmount is 0 yields 0 gems and takes this error path,
        // as does any ID missing from howManyGemsFromProduct.
        if (string.IsNullOrEmpty(args.purchasedProduct.definition.id) || ((args.purchasedProduct.definition.id != kProductIDRemoveAd) && (howManyGemsFromProduct(args.purchasedProduct.definition.id) <= 0)))
        {
            HideLoading();
            EnableBuyModal();
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_Error"));
            Debug.Log("Purchase Failed, product: " + args.purchasedProduct.definition.id + " gems:" + howManyGemsFromProduct(args.purchasedProduct.definition.id));
            return PurchaseProcessingResult.Complete;
        }

        if (validPurchase)
        {
            Debug.Log("Purchase valid, args.purchasedProduct.definition.id: " + args.purchasedProduct.definition.id);
            // RemoveAd maps to 0 gems, so it needs its own unlock path instead of UnlockGems.
            if (args.purchasedProduct.definition.id == kProductIDRemoveAd)
                UnlockRemoveAds(args.purchasedProduct.definition.id);
            else
                UnlockGems(args.purchasedProduct.definition.id);
            Debug.Log("Successfully Purchased: " + args.purchasedProduct.definition.id);
        }

        else if (!validPurchase)
        {
            HideLoading();
            EnableBuyModal();
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_InvalidError"));
        }

        // Complete tells Unity IAP the purchase is handled, so it is not delivered again even when
        // the receipt was rejected.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Handles every failure reason the same way: unlock the buttons, close loading and show the
    /// generic error.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        HideLoading();
        EnableBuyModal();
        ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_Error"));
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format(
            "OnPurchaseFailed: FAIL. " +
            this.name +  
            "Product: '{0}', PurchaseFailureReason: {1}"
            , product.definition.storeSpecificId
            , failureReason));
    }

    /// <summary>
    /// Sets and saves the flag before updating UI and analytics. The gemCount reported is the
    /// unchanged current balance, since this product grants no gems.
    /// </summary>
    public void UnlockRemoveAds(string productId)
    {
        Debug.Log("Called: UnlockRemoveAds(" + productId + ")");
        // The product is looked up only to pass it to the purchase log below.
        Product product = m_StoreController.products.WithID(productId);
        GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased = true;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        EnableBuyModal();
        HideLoading();
        ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_RemoveAds_Success"));

        GameLog.SingleInstance.LogInAppValidPurchase(product);

        #region ArrowExtremeReport Event
        Analytics.CustomEvent("IAP_" + productId, new Dictionary<string, object>
            {
                { "gemCount",  GameData.SingleInstance.CurrentUserPref.Gems},
                { "levelno", GameData.SingleInstance.CurrentLevel},
                { "rankNo", GameData.SingleInstance.CurrentUserPref.ShamanRank},
                { "Charger", GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Charger].Count},
                { "Collector", GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Collector].Count},
                { "Smasher", GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Smasher].Count}
            });
        #endregion
    }

    /// <summary>
    /// Credits gems for a consumable product, saves prefs, refreshes the gem display, closes
    /// loading and logs the purchase to several analytics services.
    /// </summary>
    public void UnlockGems(string productId)
    {
        Debug.Log("Called UnlockGems with : " + productId);
        Product product = m_StoreController.products.WithID(productId);
        EnableBuyModal();
        
        // For PiggyBank the amount is read here, before PiggyBankAmount is zeroed below; reversing
        // that order would credit 0 gems.
        int gemsToAdd = howManyGemsFromProduct(productId);
        // Saved before the addition so the analytics event reports the pre-purchase balance; for
        // example, 250 gems plus Gems600 reports 250 while the balance becomes 850.
        int gemsOld = GameData.SingleInstance.CurrentUserPref.Gems;
        GameData.SingleInstance.CurrentUserPref.Gems += gemsToAdd;

        if (productId == kProductIDPiggyBank)
        {
            // Logged before the reset so the event carries the amount that was actually bought.
            TGAdjust.inst.LogPiggyBankBuy(GameData.SingleInstance.CurrentUserPref.PiggyBankAmount, TGAdjust.PiggyBankUI.GemStore, true);
            GameData.SingleInstance.CurrentUserPref.PiggyBankAmount = 0;
            // Clearing the amount and the offer end date ends the offer; the timeout notification
            // is cancelled and PiggyBankPanel is told about the change.
            GameData.SingleInstance.CurrentUserPref.PiggyBankOfferEndDate = DateTime.MinValue;
            SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.SendMessage("CancelNotificationForPiggyBankTimeout");
            PiggyBankPanel.OnChange();
        }

        // A single save persists both the gem increase and the piggy-bank reset together.
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        GUIManager.SingleInstance.WriteBoostersGemsToGUI();

        HideLoading();
        // The localized success text receives the credited amount as its format argument.
        ShowMessage(string.Format(LocalizationService.Instance.GetTextByKey("txt_Financial_GemPurchase_Success"), gemsToAdd));

        GA_Resource.NewEvent(GAResourceFlowType.Source, "Gem", gemsToAdd, GemEarnedSources.GemStore.ToString(), productId);

        GameLog.SingleInstance.LogInAppValidPurchase(product);

        #region ArrowExtremeReport Event
        Analytics.CustomEvent("IAP_" + productId, new Dictionary<string, object>
            {
                { "gemCount",  gemsOld},
                { "levelno", GameData.SingleInstance.CurrentLevel},
                { "rankNo", GameData.SingleInstance.CurrentUserPref.ShamanRank},
                { "Charger", GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Charger].Count},
                { "Collector", GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Collector].Count},
                { "Smasher", GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Smasher].Count}
            });
        #endregion
        TGAdjust.inst.LogGemsAdd(GemEarnedSources.GemStore, gemsToAdd);
    }

    /// <summary>
    /// Maps a product ID to its gem grant, ignoring case; for example "Pack_S" becomes "pack_s" and
    /// yields 200. PiggyBank returns the current saved piggy-bank amount. RemoveAd and unknown IDs
    /// return 0, which ProcessPurchase treats as an error unless the ID is RemoveAd.
    /// </summary>
    int howManyGemsFromProduct(string productId)
    {
        var sah = 0;
        switch (productId.ToLower())
        {
            case "gems100":
                sah = 100;
                break;
            case "gems300":
                sah = 300;
                break;
            case "gems600":
                sah = 600;
                break;
            case "gems1400":
                sah = 1400;
                break;
            case "gems3000":
                sah = 3000;
                break;
            case "gems7000":
                sah = 7000;
                break;
            case "pack_s":
                sah = 200;
                break;
            case "pack_m":
                sah = 400;
                break;
            case "piggybank":
                sah = GameData.SingleInstance.CurrentUserPref.PiggyBankAmount;
                break;
            default:
                sah = 0;
                break;
        }
        return sah;
    }

    #endregion

    /// <summary>
    /// Locks only the seven button fields; buttons that are unassigned are skipped, and any
    /// exception, such as a missing Button component, is ignored.
    /// </summary>
    private void DisableBuyModal()
    {
        Debug.Log("DisableBuyModal called..");
        try
        {
            if (btnBuyGemPack1 != null) btnBuyGemPack1.GetComponent<Button>().interactable = false;
            if (btnBuyGemPack2 != null) btnBuyGemPack2.GetComponent<Button>().interactable = false;
            if (btnBuyGemPack3 != null) btnBuyGemPack3.GetComponent<Button>().interactable = false;
            if (btnBuyGemPack4 != null) btnBuyGemPack4.GetComponent<Button>().interactable = false;
            if (btnBuyGemPack5 != null) btnBuyGemPack5.GetComponent<Button>().interactable = false;
            if (btnBuyGemPack6 != null) btnBuyGemPack6.GetComponent<Button>().interactable = false;
            if (btnRemoveAds != null) btnRemoveAds.GetComponent<Button>().interactable = false;
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Closes the loading dialog, unlocks the seven button fields, and shows either the piggy-bank
    /// panel or the gem-pack panel depending on whether the offer is active. The panels are
    /// switched only when both are assigned, and exceptions are logged rather than rethrown.
    /// </summary>
    private void EnableBuyModal()
    {
        try
        {
            Debug.Log("EnableBuyModal called");

            HideLoading();
            if (btnBuyGemPack1 != null) btnBuyGemPack1.GetComponent<Button>().interactable = true;
            if (btnBuyGemPack2 != null) btnBuyGemPack2.GetComponent<Button>().interactable = true;
            if (btnBuyGemPack3 != null) btnBuyGemPack3.GetComponent<Button>().interactable = true;
            if (btnBuyGemPack4 != null) btnBuyGemPack4.GetComponent<Button>().interactable = true;
            if (btnBuyGemPack5 != null) btnBuyGemPack5.GetComponent<Button>().interactable = true;
            if (btnBuyGemPack6 != null) btnBuyGemPack6.GetComponent<Button>().interactable = true;
            if (btnRemoveAds != null) btnRemoveAds.GetComponent<Button>().interactable = true;

            if (PiggyBankPanel.IsPiggyOfferActive())
            {
                if (pnlGemsPack != null && pnlPiggyBank != null)
                {
                    pnlGemsPack.SetActive(false);
                    pnlPiggyBank.SetActive(true);
                }
            }
            else
            {
                if (pnlGemsPack != null && pnlPiggyBank != null)
                {
                    pnlGemsPack.SetActive(true);
                    pnlPiggyBank.SetActive(false);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("EnableBuyModal exception occured.. : " + e.ToString());
        }
    }

    /// <summary>
    /// Closes loading first, then opens a message dialog only if none is open; while one is
    /// showing, a second message is dropped instead of replacing it.
    /// </summary>
    void ShowMessage(string message)
    {
        Debug.Log("Called: ShowMessage(" + message + ")");
        HideLoading();
        if (pnlBuyGemsMessage == null)
        {
            pnlBuyGemsMessage = UILoader.Instance.PushDialog(UIPrefabs.panelInfo);
            DialogInfo d = pnlBuyGemsMessage.GetComponent<DialogInfo>();
            d.SetText(message);
            d.animationType = Dialog.AnimationType.FadeOut;
            // When the dialog finishes hiding, the field is cleared so the next message can open,
            // and finger gestures are re-enabled only if no other dialog remains.
            d.SetOnHideCompleteAction(() =>
            {
                pnlBuyGemsMessage = null;
                if (!UILoader.Instance.HasDialogShowing() && SingletonManager.Instance.Main != null)
                    SingletonManager.Instance.Main.FingerGesturesScript.SetActive(true);
            });
        }
    }

    /// <summary>
    /// Closes both the message and the loading dialogs and clears their fields; errors are logged
    /// with their stack trace.
    /// </summary>
    public void HideMessage()
    {
        try
        {
            if (pnlBuyGemsMessage != null)
            {
                pnlBuyGemsMessage.GetComponent<DialogInfo>().HideAndCleanUp();
                pnlBuyGemsMessage = null;
            }
            if (pnlBuyGemsLoading != null)
            {
                pnlBuyGemsLoading.GetComponent<DialogInfo>().HideAndCleanUp();
                pnlBuyGemsLoading = null;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
    }

    /// <summary>
    /// Does nothing while an active message dialog is showing, so a purchase can proceed with no
    /// loading dialog. It creates at most one loading dialog at a time.
    /// </summary>
    void ShowLoading()
    {
        Debug.Log("Called ShowLoading PWS go: " + name);
        if (pnlBuyGemsMessage != null && pnlBuyGemsMessage.activeSelf)
        {
            Debug.Log("ShowLoading will not run because message is active ");
            return;
        }
        if (pnlBuyGemsLoading == null)
        {
            pnlBuyGemsLoading = UILoader.Instance.PushDialog(UIPrefabs.panelInfo);
            DialogInfo d = pnlBuyGemsLoading.GetComponent<DialogInfo>();
            d.SetText(LocalizationService.Instance.GetTextByKey("txt_Financial_Loading2"));
            d.animationType = Dialog.AnimationType.FadeOut;
            d.SetOnHideCompleteAction(() =>
            {
                pnlBuyGemsLoading = null;
            });
        }

    }

    /// <summary>
    /// Safe to call repeatedly since a null field is skipped. Errors are sent to GameAnalytics with
    /// the active scene name instead of propagating into the store callbacks that call this.
    /// </summary>
    void HideLoading()
    {
        try
        {
            Debug.Log("HideLoading() of Purchaser,go: " + name + " pnlBuyGemsLoading is null?" + (pnlBuyGemsLoading == null));
            if (pnlBuyGemsLoading != null)
            {            
                pnlBuyGemsLoading.GetComponent<DialogInfo>().HideAndCleanUp();
                pnlBuyGemsLoading = null;
            }
        }
        catch (Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "PWS HideLoading error, current scene : " + SceneManager.GetActiveScene().name + " error:\n" + e.ToString());
        }
    }

    public void btn_ShowVideoAds_Clicked()
    {
    }

    /// <summary>
    /// Lets the user close the loading dialog and unlock the buttons by hand; any purchase already
    /// started with the store keeps running.
    /// </summary>
    public void btn_HideLoadingClicked()
    {
        HideLoading();
        EnableBuyModal();
    }

    #region cache and ui set

    /// <summary>
    /// Writes each product's localized price string under its generic ID, then applies them to the
    /// labels. It is called from OnInitialized, so the cache reflects the latest store prices.
    /// </summary>
    public void SaveCacheAndSetPrices(ProductCollection productCollection)
    {
        PlayerPrefs.SetString(kProductIDGemsPack1, productCollection.WithID(kProductIDGemsPack1).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDGemsPack2, productCollection.WithID(kProductIDGemsPack2).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDGemsPack3, productCollection.WithID(kProductIDGemsPack3).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDGemsPack4, productCollection.WithID(kProductIDGemsPack4).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDGemsPack5, productCollection.WithID(kProductIDGemsPack5).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDGemsPack6, productCollection.WithID(kProductIDGemsPack6).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDGemsMediumPack, productCollection.WithID(kProductIDGemsMediumPack).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDGemsLargePack, productCollection.WithID(kProductIDGemsLargePack).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDRemoveAd, productCollection.WithID(kProductIDRemoveAd).metadata.localizedPriceString);
        PlayerPrefs.SetString(kProductIDPiggyBank, productCollection.WithID(kProductIDPiggyBank).metadata.localizedPriceString);
        SetGUIPricesFromCache();
    }

    /// <summary>
    /// Each label changes only when its key is cached and the label is assigned. Before the first
    /// successful initialization no keys exist, and labels keep their existing text.
    /// </summary>
    public void SetGUIPricesFromCache()
    {
        if (PlayerPrefs.HasKey(kProductIDGemsPack1) && txtGemCostPack1 != null)
            txtGemCostPack1.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsPack1);
        if (PlayerPrefs.HasKey(kProductIDGemsPack2) && txtGemCostPack2 != null)
            txtGemCostPack2.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsPack2);
        if (PlayerPrefs.HasKey(kProductIDGemsPack3) && txtGemCostPack3 != null)
            txtGemCostPack3.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsPack3);
        if (PlayerPrefs.HasKey(kProductIDGemsPack4) && txtGemCostPack4 != null)
            txtGemCostPack4.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsPack4);
        if (PlayerPrefs.HasKey(kProductIDGemsPack5) && txtGemCostPack5 != null)
            txtGemCostPack5.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsPack5);
        if (PlayerPrefs.HasKey(kProductIDGemsPack6) && txtGemCostPack6 != null)
            txtGemCostPack6.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsPack6);
        if (PlayerPrefs.HasKey(kProductIDGemsMediumPack) && txtGemCostPack_S != null)
            txtGemCostPack_S.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsMediumPack);
        if (PlayerPrefs.HasKey(kProductIDGemsLargePack) && txtGemCostPack_M != null)
            txtGemCostPack_M.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDGemsLargePack);
        if (PlayerPrefs.HasKey(kProductIDRemoveAd) && txtCostRemoveAds != null)
            txtCostRemoveAds.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDRemoveAd);
        if (PlayerPrefs.HasKey(kProductIDPiggyBank) && txtGemCostPiggyBank != null)
            txtGemCostPiggyBank.GetComponent<Text>().text = PlayerPrefs.GetString(kProductIDPiggyBank);
    }

    #endregion
}
