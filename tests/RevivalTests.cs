/*
 * Exercises the revival offer choice: each GetRevivalOfferObject call looks at the tutorial
 * revival count, cancelled gem offers, whether a rewarded ad is loaded, the current score and
 * revivals used, and returns a price type, a price and an optional bundled booster. The test
 * changes one input at a time on the shared UserPref and GameData, so each block starts from what
 * the one before left.
 */
using UnityEngine;
using Xunit;

public class RevivalTests
{
    static RevivalManager Popup() { return Object.FindObjectOfType<RevivalManager>(); }

    [Fact]
    public void OfferFollowsTutorialStepsCancelsScoreBandsAndSecondRevival()
    {
        Session.Start(scene: "Game");
        var pref = Session.Pref;
        var rewardAd = AdsRequestHelper.getRewardedAdapter();
        // The rewarded adapter starts loaded; its loaded flag is flipped below to show which
        // choices need an ad in stock.
        Assert.True(rewardAd.isLoaded());

        pref.tutorialRevivalCount = 0;
        Assert.Equal(RevivalPriceType.Free, Popup().GetRevivalOfferObject().RevivalOfferPriceType);
        pref.tutorialRevivalCount = 1;
        var gems = Popup().GetRevivalOfferObject();
        Assert.Equal(RevivalPriceType.IAP, gems.RevivalOfferPriceType);
        Assert.Equal(50, gems.RevivalIAPPrice);
        pref.tutorialRevivalCount = 2;
        Assert.Equal(RevivalPriceType.RewardedAd, Popup().GetRevivalOfferObject().RevivalOfferPriceType);
        rewardAd.loaded = false;
        // At tutorial step 2 with no ad loaded, the offer falls back to gems.
        Assert.Equal(RevivalPriceType.IAP, Popup().GetRevivalOfferObject().RevivalOfferPriceType);

        // After the tutorial: two cancelled gem offers switch to an ad, only with an ad in stock.
        pref.tutorialRevivalCount = 3;
        pref.cancelledGemRevivalCount = 2;
        Assert.Equal(RevivalPriceType.IAP, Popup().GetRevivalOfferObject().RevivalOfferPriceType);
        rewardAd.loaded = true;
        Assert.Equal(RevivalPriceType.RewardedAd, Popup().GetRevivalOfferObject().RevivalOfferPriceType);

        // Score bands: below 5000 the rewarded weight is 0, from 2000000 every draw is rewarded.
        pref.cancelledGemRevivalCount = 0;
        // Twenty rounds check that the draw never varies at either end of the score bands.
        for (int i = 0; i < 20; i++)
        {
            GameData.SingleInstance.CurrentScore = 4999;
            var low = Popup().GetRevivalOfferObject();
            Assert.Equal(RevivalPriceType.IAP, low.RevivalOfferPriceType);
            Assert.Equal(RevivalPriceType.IAP, low.AssumedPriceType);
            Assert.Null(low.OfferBundledBooster);
            GameData.SingleInstance.CurrentScore = 2000000;
            Assert.Equal(RevivalPriceType.RewardedAd, Popup().GetRevivalOfferObject().RevivalOfferPriceType);
        }

        // A second revival in the game costs 100 and bundles the first unlocked booster.
        GameData.SingleInstance.CurrentScore = 0;
        GameData.SingleInstance.RevivalsUsedInThisGame = 1;
        var boosters = GameData.SingleInstance.CurrentGameBoosters.BoosterList;
        var second = Popup().GetRevivalOfferObject();
        Assert.Equal(100, second.RevivalIAPPrice);
        // With nothing unlocked by hand, BlowingBrick is bundled; unlocking CleanColor and then
        // CleanBoard changes the pick each time.
        Assert.Equal(BoosterName.BlowingBrick, second.OfferBundledBooster);
        boosters.Find(b => b.BoosterName == BoosterName.CleanColor).Unlocked = true;
        Assert.Equal(BoosterName.CleanColor, Popup().GetRevivalOfferObject().OfferBundledBooster);
        boosters.Find(b => b.BoosterName == BoosterName.CleanBoard).Unlocked = true;
        Assert.Equal(BoosterName.CleanBoard, Popup().GetRevivalOfferObject().OfferBundledBooster);
    }
}
