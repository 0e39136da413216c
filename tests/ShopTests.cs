/*
 * Drives gem purchases through the Purchaser on the gem shop and the PurchaserWithoutShop on Home,
 * with the purchasing layer's outcome set by each test. A buy click shows a wait message and
 * disables its button, then the store's answer replaces it in a DialogInfo; unlocks add gems,
 * empty the piggy bank or set RemoveAdsPurchased, all checked on disk through Session.Saved. Some
 * tests boot with run 0 or step single frames so a click lands before the store has finished
 * initializing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    static Purchaser Shop() { return SingletonManager.Instance.CanvasManager.GemShop.GetComponent<Purchaser>(); }
    /// <summary>The newest shown message; an older one may still be fading out.</summary>
    static string Message() { return Session.Text(UnityEngine.Object.FindObjectsOfType<DialogInfo>().Last().transform.Find("txtMessage").gameObject); }
    /// <summary>
    /// A 500-gem piggy offer ending five hours ahead, written in the sortable "s" format
    /// (yyyy-MM-ddTHH:mm:ss).
    /// </summary>
    static string PiggyOffer() { return "<PiggyBankAmount>500</PiggyBankAmount><PiggyBankOfferEndDate>" + DateTime.Now.AddHours(5).ToString("s") + "</PiggyBankOfferEndDate>"; }

    [Fact]
    public void GemShopShowsCachedPricesAndTheStoresRefusal()
    {
        Session.Start();
        Session.Call("Intro", "btnBuyGem_Clicked");
        Assert.Equal("USD 0.99", Session.Text(Shop().txtGemCostPack1));
        // The price text is also cached in PlayerPrefs under the product id.
        Assert.Equal("USD 0.99", PlayerPrefs.GetString("Gems7000"));

        // The click shows the wait message and disables the pack button; 0.1 s later the refusal
        // replaces it, and after 0.3 s more only one dialog remains and the button works again.
        Shop().BtnGemBuyPack1_Clicked();
        Assert.Equal("Please wait...", Message());
        Assert.False(Shop().btnBuyGemPack1.GetComponent<Button>().interactable);
        EngineLoop.Run(0.1f);
        Assert.Equal("The purchase could not be completed.", Message());
        EngineLoop.Run(0.3f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DialogInfo>());
        Assert.True(Shop().btnBuyGemPack1.GetComponent<Button>().interactable);
        Assert.Equal(0, Session.Saved.Gems);
    }

    [Fact]
    public void CompletedPurchaseIsRefusedByReceiptValidation()
    {
        Session.Start();
        Session.Call("Intro", "btnBuyGem_Clicked");
        // ProcessPurchase answers Complete while receipt validation fails, so the message reports
        // it unverified and no gems are added.
        Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.CompletePurchaseForTest(Shop(), "Gems1400"));
        Assert.Equal("The purchase could not be verified.", Message());
        Assert.Equal(0, Session.Pref.Gems);

        Shop().HideMessage();
        // The Gems5 id ends with the not-completed message instead of the unverified one.
        UnityPurchasing.CompletePurchaseForTest(Shop(), "Gems5");
        Assert.Equal("The purchase could not be completed.", Message());
    }

    [Fact]
    public void UnlocksGrantPacksThePiggyBankAndRemoveAds()
    {
        // A running piggy offer shows the piggy bank panel in place of the gem packs.
        Session.Start(Session.Returning + "<Gems>10</Gems>" + PiggyOffer());
        Session.Call("Intro", "btnBuyGem_Clicked");
        Assert.False(Shop().pnlGemsPack.activeSelf);
        Assert.True(Shop().pnlPiggyBank.activeSelf);
        Session.Call("GameCenter", "ScheduleNotificationForPiggyBankTimeout");

        // Pack_M adds 400: 10 + 400 = 410, saved and shown on the gem label.
        Shop().UnlockGems("Pack_M");
        Assert.Equal(410, Session.Saved.Gems);
        Assert.Equal("400 gems added. Thank you!", Message());
        Assert.Equal("410", Session.Text(Session.Named("txtGems")));

        // The piggy bank adds its 500 (410 + 500 = 910), empties the amount, resets the end date
        // to MinValue and drops the reminder under id 101 scheduled above.
        Shop().UnlockGems("PiggyBank");
        var saved = Session.Saved;
        Assert.Equal(910, saved.Gems);
        Assert.Equal(0, saved.PiggyBankAmount);
        Assert.Equal(DateTime.MinValue, saved.PiggyBankOfferEndDate);
        Assert.False(NotificationManager.scheduled.ContainsKey(101));
        Assert.Equal("0", Session.Text(Shop().pnlPiggyBank.GetComponent<PiggyBankPanel>().txtPiggyAmount));

        Shop().UnlockRemoveAds("RemoveAd");
        Assert.True(Session.Saved.RemoveAdsPurchased);
        Shop().HideMessage();
        // Once RemoveAdsPurchased is saved, the remove-ads button answers with a message instead
        // of starting a purchase.
        Shop().BtnRemoveAds_Clicked();
        Assert.Equal("Ads are already removed.", Message());
    }

    [Fact]
    public void OfflineStoreShowsTheConnectionErrorAndDropsTheWaitingBuy()
    {
        Session.Start();
        // Reachability is cut before the shop opens, so the store can't initialize and the pack 2
        // buy ends in the connection message.
        Application.internetReachability = NetworkReachability.NotReachable;
        Session.Named("Intro").GetComponent<Intro>().btnBuyGem_Clicked();
        Shop().BtnGemBuyPack2_Clicked();
        EngineLoop.Run(0.1f);
        Assert.Equal("Could not connect to the store. Please check your connection.", Message());

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Shop().HideMessage();
        // After the connection returns, initializing again must not replay the buy dropped while
        // offline: no purchase log and no dialog.
        Shop().InitializePurchasing();
        Assert.DoesNotContain("Purchasing product", Session.Output(() => EngineLoop.Run(0.4f)));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<DialogInfo>());
    }

    [Fact]
    public void BuyPressedBeforeTheStoreIsReadyRunsOnceItIs()
    {
        Session.Start();
        Session.Named("Intro").GetComponent<Intro>().btnBuyGem_Clicked();
        // Pressed right after the shop opens, before the store is ready; the buy is held and
        // started once initialization completes, as the log of the next 0.2 s shows.
        Shop().BtnGemBuyPiggyBank_Clicked();
        var output = Session.Output(() => EngineLoop.Run(0.2f));
        Assert.Contains("Purchasing product asychronously: 'PiggyBank'", output);
        Assert.Equal("The purchase could not be completed.", Message());
        // The output of the second call is captured; it reports that restoring is not supported
        // here.
        Shop().RestorePurchases();
        Assert.Contains("Not supported on this platform", Session.Output(() => Shop().RestorePurchases()));
    }

    [Fact]
    public void HomePurchaseButtonsAndTheGdprAreaFromTheStoreCurrency()
    {
        // run 0 boots without frames so the store currency can be set first; with no isGDPRArea
        // field, a EUR currency leads to 1 being saved.
        Session.Start("<TutorialPlayed>true</TutorialPlayed>", run: 0);
        UnityPurchasing.isoCurrencyCode = "EUR";
        EngineLoop.Run(0.2f);
        Assert.Equal(1, Session.Saved.isGDPRArea);
        // No piggy offer in this data, so the Home piggy button is disabled and its click opens no
        // dialog.
        Assert.False(Session.Named("btnPurchasePiggyBank").GetComponent<Button>().interactable);

        Session.Call("PurchaserWithoutShop", "Btn_PiggyBankClicked");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<DialogInfo>());

        Session.Named("PurchaserWithoutShop").GetComponent<PurchaserWithoutShop>().Btn_RemoveAdsClicked();
        Assert.Equal("Please wait...", Message());
        EngineLoop.Run(0.1f);
        Assert.Equal("The purchase could not be completed.", Message());

        // Returning carries isGDPRArea 0, which stays saved; the piggy offer enables the button
        // and the saved RemoveAdsPurchased turns the remove-ads click into a message.
        Session.Start(Session.Returning + "<RemoveAdsPurchased>true</RemoveAdsPurchased>" + PiggyOffer());
        Assert.Equal(0, Session.Saved.isGDPRArea);
        Assert.True(Session.Named("btnPurchasePiggyBank").GetComponent<Button>().interactable);
        Session.Call("PurchaserWithoutShop", "Btn_RemoveAdsClicked");
        Assert.Equal("Ads are already removed.", Message());
    }

    [Fact]
    public void HomePiggyBankBuyWaitsForTheStoreAndUnlocksIntoThePanels()
    {
        // No frames at boot and then one frame, so the piggy click lands before the store is ready
        // and the purchase starts on the frame after it.
        Session.Start(Session.Returning + PiggyOffer(), run: 0);
        EngineLoop.Frame();
        var home = Session.Named("PurchaserWithoutShop").GetComponent<PurchaserWithoutShop>();
        home.Btn_PiggyBankClicked();
        Assert.Contains("Purchasing product asychronously: 'PiggyBank'", Session.Output(() => EngineLoop.Frame()));
        EngineLoop.Frame();
        home.HideMessage();

        // Unlocking on Home saves 500 at once, while the gem label and the piggy panel update only
        // within 1.6 s of frames.
        home.UnlockGems("PiggyBank");
        Assert.Equal(500, Session.Saved.Gems);
        EngineLoop.Run(1.6f);
        Assert.Equal("500", Session.Text(Session.Named("txtGems")));
        Assert.Equal("0", Session.Text(home.referencePiggyPanel.GetComponent<PiggyBankPanel>().txtPiggyAmount));
        Assert.Equal("500 gems added. Thank you!", Message());
    }
}
