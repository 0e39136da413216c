using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class PurchaserWithoutShop : MonoBehaviour, IStoreListener
{ 

    // Product identifiers for all products capable of being purchased:
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";
	
    private GameObject pnlBuyGemsLoading = null;
    private GameObject pnlBuyGemsMessage = null;

    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private bool removeAdBuyingInvoke = false;
    private bool piggyBankBuyingInvoke = false;
	
	public GameObject txtGemCostPiggyBank;
	public GameObject btnPurchasePiggyBank;
	public GameObject referencePiggyPanel;
	
    // Use this for initialization
    public void Start()
    {
        InitStore();
	}

    public void InitStore()
    {
        Debug.Log("PurchaserWithoutShop Initialized");
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
        SetGUIPricesFromCache();
    }

    public void Btn_RemoveAdsClicked()
    {
        SoundTrigger.Instance.PlayButtonClick();
        if (GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased)
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_RemoveAds_Purchased"));
        }
        else
        {
            if (IsInitialized())
            {
                RemoveAds_Invoked();
            }
            else
            {
                InitStore();
                ShowLoading();
                removeAdBuyingInvoke = true;
            }
        }
    }
	
	public void Btn_PiggyBankClicked(){
		
		SingletonManager.Instance.SoundTrigger.PlayButtonClick();
		if(PiggyBankPanel.IsPiggyOfferActive())
		{
			
			if (IsInitialized())
			{
				PiggyBank_Invoked();
			}
			else
			{
				InitStore();
				ShowLoading();
				piggyBankBuyingInvoke = true;
			}

			TGAdjust.inst.LogPiggyBankBuy(GameData.SingleInstance.CurrentUserPref.PiggyBankAmount, TGAdjust.PiggyBankUI.Main, false);
		} 
	}
    

    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void InitializePurchasing()
    {
		Debug.Log("Initializing Purchasing");
        // If Purchasing has already been set up, do not continue
        if (IsInitialized())
		{
			Debug.Log("Purchasing already initialized");
            return;
		}
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Products added to the purchaser's builder as types: Consumable, NonConsumable and Subscription.
        builder.AddProduct("Gems100", ProductType.Consumable, new IDs()
        {
            {"gems100",GooglePlay.Name},
            {"gems100",AmazonApps.Name},
			{"Gems100", AppleAppStore.Name}
        });

        builder.AddProduct("Gems300", ProductType.Consumable, new IDs()
        {
            {"gems300",GooglePlay.Name},
            {"gems300",AmazonApps.Name},
            {"Gems300", AppleAppStore.Name}
        });

       builder.AddProduct("Gems600", ProductType.Consumable, new IDs()
        {
            {"gems600",GooglePlay.Name},
            {"gems600",AmazonApps.Name},
            {"Gems600", AppleAppStore.Name}
        });

        builder.AddProduct("Gems1400", ProductType.Consumable, new IDs()
        {
            {"gems1400",GooglePlay.Name},
            {"gems1400",AmazonApps.Name},
			{"Gems1400", AppleAppStore.Name}
        });

        builder.AddProduct("Gems3000", ProductType.Consumable, new IDs()
        {
            {"gems3000",GooglePlay.Name},
            {"gems3000",AmazonApps.Name},
			{"Gems3000", AppleAppStore.Name}
        });

          builder.AddProduct("Gems7000", ProductType.Consumable, new IDs()
        {
            {"gems7000",GooglePlay.Name},
            {"gems7000",AmazonApps.Name},
            {"Gems7000", AppleAppStore.Name}
        });
          builder.AddProduct("Pack_S", ProductType.Consumable, new IDs()
        {
            {"pack_s",GooglePlay.Name},
            {"pack_s",AmazonApps.Name},
            {"Pack_S", AppleAppStore.Name}
        });

          builder.AddProduct("Pack_M", ProductType.Consumable, new IDs()
        {
            {"pack_m",GooglePlay.Name},
            {"pack_m",AmazonApps.Name},
            {"Pack_M", AppleAppStore.Name}
        });
		
		builder.AddProduct("RemoveAd", ProductType.NonConsumable, new IDs()
        {
            {"removead",GooglePlay.Name},
            {"slidey_removead",AmazonApps.Name},
            {"RemoveAd", AppleAppStore.Name}
        });

		builder.AddProduct("PiggyBank", ProductType.Consumable, new IDs()
        {
            {"piggybank",GooglePlay.Name},
            {"piggybank",AmazonApps.Name},
            {"PiggyBank", AppleAppStore.Name}
        });

       UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    void checkForGDPR()
    {
        Debug.Log("Checking for country");
        if (m_StoreController != null && GameData.SingleInstance.CurrentUserPref.isGDPRArea == -1)
        {
            List<string> gdprCountryList = new List<string>
            {
                "EUR","ALL", "AZN", "BYN", "BAM", "BGN", "HRK", "CZK", "DKK", "GEL", "HUF", "ISK", "CHF", "MKD", "MDL", "NOK", "PLN", "RON"
                ,"RUB","RSD","SEK","CHF","TRY","UAH","GBP"
            };

            string countryCode = m_StoreController.products.WithID("Gems100").metadata.isoCurrencyCode;

            Debug.Log("Country : " + countryCode);

            if (gdprCountryList.Contains(countryCode))
            {
                GameData.SingleInstance.CurrentUserPref.isGDPRArea = 1;
            }
            else
            {
                GameData.SingleInstance.CurrentUserPref.isGDPRArea = 0;
            }

            IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
		Debug.Log("OnInitialized: PASS ==PWS== ");

        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        SaveCacheAndSetPrices(controller.products);

        if( btnPurchasePiggyBank != null ){
            btnPurchasePiggyBank.GetComponent<Button>().interactable = PiggyBankPanel.IsPiggyOfferActive();
        }
       

        if (removeAdBuyingInvoke)
        {
            removeAdBuyingInvoke = false;
            RemoveAds_Invoked();
        }

        if (piggyBankBuyingInvoke)
        {
            piggyBankBuyingInvoke = false;
            PiggyBank_Invoked();
        }

        checkForGDPR();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
		// Purchasing set-up has not succeeded. Check inspector for store and products listing.
        Debug.Log("OnInitializeFailed ==PWS== InitializationFailureReason:" + error);

        if (removeAdBuyingInvoke || piggyBankBuyingInvoke)
        {
            HideLoading();
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_ConnectionError"));
        }

        switch (error)
        {
            case (InitializationFailureReason.AppNotKnown):
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case (InitializationFailureReason.PurchasingUnavailable):
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case (InitializationFailureReason.NoProductsAvailable):
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public void BuyConsumable()
    {
        // Buy the consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable);
    }

    public void BuyNonConsumable()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDNonConsumable);
    }

    void BuyProductID(string productId)
    {

        if (!productId.ToLower().Contains("removead"))
        {
            GameLog.SingleInstance.LogGemBuy(productId, howManyGemsFromProduct(productId)); //Gem Buy log        
        }

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);


            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed
                // asynchronously.
                this.m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                HideLoading();
                ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Error"));
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        Debug.Log("On RestoreOurchases()");
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    private void RemoveAds_Invoked()
    {
        if (GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased)
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_RemoveAds_Purchased"));
        }
        else
        {
            ShowLoading();
            BuyProductID("RemoveAd");
        }
    }

    private void PiggyBank_Invoked()
    {
        if (PiggyBankPanel.IsPiggyOfferActive())
        {
            ShowLoading();
            BuyProductID("PiggyBank");
        }
    }

    /// <summary>
    /// Called when a purchase completes.
    /// May be called at any time after OnInitialized().
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        Debug.Log("ProcessPurchase() ==PWS== ");
		
		bool validPurchase = true;
        // Apple receipt 
        byte[] appleTangleData = UnityEngine.Purchasing.Security.AppleTangle.Data();
        // Google receipt 
        byte[] googleTangleData = UnityEngine.Purchasing.Security.GooglePlayTangle.Data();

        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(googleTangleData,
                appleTangleData, Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");

            foreach (UnityEngine.Purchasing.Security.IPurchaseReceipt receipt in result)
            {
                Debug.Log(receipt.productID);
                Debug.Log(receipt.purchaseDate);
                Debug.Log(receipt.transactionID);

                UnityEngine.Purchasing.Security.GooglePlayReceipt google = receipt as UnityEngine.Purchasing.Security.GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log(google.purchaseState);
                    Debug.Log(google.purchaseToken);
                }

                UnityEngine.Purchasing.Security.AppleInAppPurchaseReceipt apple = receipt as UnityEngine.Purchasing.Security.AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    Debug.Log(apple.originalTransactionIdentifier);
                    Debug.Log(apple.subscriptionExpirationDate);
                    Debug.Log(apple.cancellationDate);
                    Debug.Log(apple.quantity);
                }
            }
        }
        catch (UnityEngine.Purchasing.Security.IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
        if (GameData.SingleInstance.IsAmazon)
        {
            validPurchase = true;
        }
        // An unknown product has been purchased.
        if (
            (string.IsNullOrEmpty(args.purchasedProduct.definition.id) || (args.purchasedProduct.definition.id != "RemoveAd" && howManyGemsFromProduct(args.purchasedProduct.definition.id) <= 0)))
        {
            HideLoading();
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Error"));
            Debug.Log("Purchase Failed, product: " + args.purchasedProduct.definition.id + " gems:" + howManyGemsFromProduct(args.purchasedProduct.definition.id));
        }
        else if (validPurchase)
        {
            Debug.Log("Purchase valid, args.purchasedProduct.definition.id: " + args.purchasedProduct.definition.id);
            if (args.purchasedProduct.definition.id == "RemoveAd")
            {
                UnlockRemoveAds(args.purchasedProduct.definition.id);
            }
            else
            {
                UnlockGems(args.purchasedProduct.definition.id);
            }
            Debug.Log("Successfully Purchased: " + args.purchasedProduct.definition.id);
        }
        else if (!validPurchase)
        {
            HideLoading();
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_InvalidError"));
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. ==PWS== Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        HideLoading();
        ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Error"));
    }

    public void UnlockRemoveAds(string productId)
    {
        Debug.Log("Called: UnlockRemoveAds(" + productId + ")");
        Product product = m_StoreController.products.WithID(productId);
        GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased = true;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        HideLoading();
        ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_RemoveAds_Success"));


        GameLog.SingleInstance.LogInAppValidPurchase(product);
        Dictionary<string, object> dict = new Dictionary<string, object>
            {
                {"gemCount",GameData.SingleInstance.CurrentUserPref.Gems},
                {"levelno",GameData.SingleInstance.CurrentLevel},
                {"rankNo",GameData.SingleInstance.CurrentUserPref.ShamanRank},
                {"Charger",GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Charger].Count},
                {"Collector",GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Collector].Count},
                {"Smasher",GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Smasher].Count}
            };

        Analytics.CustomEvent("IAP_" + productId, dict);

    }

    public void UnlockGems(string productId)
    {
        Product product = m_StoreController.products.WithID(productId);
        HideLoading();
        int howManyGems = howManyGemsFromProduct(productId);
        int gemCounter = GameData.SingleInstance.CurrentUserPref.Gems;
        GameData.SingleInstance.CurrentUserPref.Gems += howManyGems;

        if (productId == "PiggyBank")
        {
			TGAdjust.inst.LogPiggyBankBuy(GameData.SingleInstance.CurrentUserPref.PiggyBankAmount, TGAdjust.PiggyBankUI.Main, true);
            GameData.SingleInstance.CurrentUserPref.PiggyBankAmount = 0;
            GameData.SingleInstance.CurrentUserPref.PiggyBankOfferEndDate = DateTime.MinValue;
            SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.SendMessage("CancelNotificationForPiggyBankTimeout");
        }
		
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);

        if (productId == "PiggyBank")
        {
            float timeDelayForAnimationComplete = 1.0f;
            if (referencePiggyPanel != null)
            {
                timeDelayForAnimationComplete  = referencePiggyPanel.GetComponent<PiggyBankPanel>().AnimatePiggyBank(howManyGems);
            }

            LeanTween.delayedCall(timeDelayForAnimationComplete, () =>
            {
                GUIManager.SingleInstance.WriteBoostersGemsToGUI();
                PiggyBankPanel.OnChange();
            });
            LeanTween.delayedCall(timeDelayForAnimationComplete + 0.5f, () =>
            {
                ShowMessage(string.Format(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_GemPurchase_Success"), howManyGems));
            });
        }

        try
        {
            GameLog.SingleInstance.LogInAppValidPurchase(product);
        }
        catch (Exception)
        {
        }
        Dictionary<string, object> dict = new Dictionary<string, object>
        {
             {"gemCount",gemCounter},
             {"levelno",GameData.SingleInstance.CurrentLevel},
             {"rankNo",GameData.SingleInstance.CurrentUserPref.ShamanRank},
             {"Charger",GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Charger].Count},
             {"Collector",GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Collector].Count},
             {"Smasher",GameData.SingleInstance.CurrentGameBoosters.BoosterList[(int)PowerUps.Smasher].Count}
        };
        Analytics.CustomEvent("IAP_" + productId, dict);
		TGAdjust.inst.LogGemsAdd(GemEarnedSources.IAP,howManyGems); 

    }

    private int howManyGemsFromProduct(string productId)
    {
        int gemCount = 0;
        switch (productId.ToLower())
        {
            case "gems100":
                gemCount = 100;
                break;
            case "gems300":
                gemCount = 300;
                break;
            case "gems600":
                gemCount = 600;
                break;
            case "gems1400":
                gemCount = 1400;
                break;
            case "gems3000":
                gemCount = 3000;
                break;
            case "gems7000":
                gemCount = 7000;
                break;
            case "pack_s":
                gemCount = 200;
                break;
            case "pack_m":
                gemCount = 400;
                break;
            case "piggybank":
                gemCount = GameData.SingleInstance.CurrentUserPref.PiggyBankAmount;
                break;
            default:
                gemCount = 0;
                break;
        }
        return gemCount;
    }

    private void ShowMessage(string message)
    {
        Debug.Log("Called: ShowMessage(" + message + ")");
        HideLoading();
        if (pnlBuyGemsMessage == null)
        {
            pnlBuyGemsMessage = UILoader.Instance.PushDialog(UIPrefabs.panelInfo);
            DialogInfo dialogInfo = pnlBuyGemsMessage.GetComponent<DialogInfo>();
            dialogInfo.SetText(message);
            dialogInfo.animationType = Dialog.AnimationType.None;
            dialogInfo.SetOnHideCompleteAction(() =>
            {
                pnlBuyGemsMessage = null;
            });
        }
    }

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

    private void ShowLoading()
    {
		Debug.Log("Called ShowLoading PWS go: "+this.name);
        if (pnlBuyGemsMessage != null && pnlBuyGemsMessage.activeSelf)
        {
            Debug.Log("ShowLoading will not run because message is active ");
            return;
        }
        if (pnlBuyGemsLoading == null)
        {
            pnlBuyGemsLoading = UILoader.Instance.PushDialog(UIPrefabs.panelInfo);
            DialogInfo dialogInfo = pnlBuyGemsLoading.GetComponent<DialogInfo>();
            dialogInfo.SetText(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Loading2"));
			dialogInfo.animationType = Dialog.AnimationType.None;
            dialogInfo.SetOnHideCompleteAction(() =>
            {
                pnlBuyGemsLoading = null;
            });
        }
    }

    private void HideLoading()
    {
        try
        {

            Debug.Log("HideLoading() of PWS,go: "+this.name + " pnlBuyGemsLoading is null?"+(pnlBuyGemsLoading==null));

            if (pnlBuyGemsLoading != null)
            {
                pnlBuyGemsLoading.GetComponent<DialogInfo>().HideAndCleanUp();
                pnlBuyGemsLoading = null;
            }
        }
        catch (Exception e)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "PWS HideLoading error, current scene : " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " error:\n" + e.ToString());
        }
    }


    public void SaveCacheAndSetPrices(ProductCollection productCollection)
    {
        PlayerPrefs.SetString("Gems100", productCollection.WithID("Gems100").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems300", productCollection.WithID("Gems300").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems600", productCollection.WithID("Gems600").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems1400", productCollection.WithID("Gems1400").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems3000", productCollection.WithID("Gems3000").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems7000", productCollection.WithID("Gems7000").metadata.localizedPriceString);
        PlayerPrefs.SetString("Pack_S", productCollection.WithID("Pack_S").metadata.localizedPriceString);
        PlayerPrefs.SetString("Pack_M", productCollection.WithID("Pack_M").metadata.localizedPriceString);
        PlayerPrefs.SetString("RemoveAd", productCollection.WithID("RemoveAd").metadata.localizedPriceString);
        PlayerPrefs.SetString("PiggyBank", productCollection.WithID("PiggyBank").metadata.localizedPriceString);
        SetGUIPricesFromCache();
    }

    public void SetGUIPricesFromCache()
    {

        if (PlayerPrefs.HasKey("PiggyBank")){
            if (txtGemCostPiggyBank != null){
                txtGemCostPiggyBank.GetComponent<Text>().text = PlayerPrefs.GetString("PiggyBank");
            }
        }
    }

}
