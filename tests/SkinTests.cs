/*
 * Covers choosing a skin from the SkinSelectButton on Home, the same button in Game, and the
 * tutorial's picker, plus the special offer popup's countdown. A button click instantiates
 * panelSkinSelection, and BtnSelectSkin_Clicked with an index saves selectedSkinIndex and its
 * previous selection, switches SkinManager's current skin and refreshes the button's sprites. The
 * boolean sent with btnShowSkinSelection_Clicked marks the caller as HOME (true) or INGAME
 * (false), which changes what is logged, saved and paused.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SkinTests
{
    static SkinSelectButton Button() { return UnityEngine.Object.FindObjectOfType<SkinSelectButton>(); }

    [Fact]
    public void HomeSkinDialogChoosesSavesAndRefreshesTheButton()
    {
        Session.Start();
        var button = Button();
        // Before any click the button's mark is shown and it pulses, so after 0.3 s its scale is
        // no longer 1.
        Assert.True(button.transform.GetChild(0).gameObject.activeSelf);
        Assert.Same(button.skinSpriteList[1], button.GetComponent<Image>().sprite);
        EngineLoop.Run(0.3f);
        Assert.NotEqual(1f, button.transform.localScale.x);

        // true is the home caller: it logs button=HOME, saves changeSkinButtonClicked, hides the
        // mark and stops the pulse at scale 1.
        var output = Session.Output(() => Session.Call("SkinSelectButton", "btnShowSkinSelection_Clicked", true));
        Assert.Contains("Event SkinButtonClicked button=HOME", output);
        Assert.True(Session.Saved.changeSkinButtonClicked);
        Assert.False(button.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1f, button.transform.localScale.x);

        // Index 1 (neko) is saved as both current and previous choice; the button then shows
        // sprite 0, the selected marker sprite 1, and the panel closes.
        Session.Call("panelSkinSelection(Clone)", "BtnSelectSkin_Clicked", 1);
        var saved = Session.Saved;
        Assert.Equal(1, saved.selectedSkinIndex);
        Assert.Equal(1, saved.selectedSkinIndex_PreviousSelection);
        Assert.Equal("neko", SingletonManager.Instance.SkinManager.GetCurrentSkin().name);
        Assert.Same(button.skinSpriteList[0], button.GetComponent<Image>().sprite);
        Assert.Same(button.skinSelectedSpriteList[1], button.selectedSkinObject.GetComponent<Image>().sprite);
        Assert.NotNull(Session.Named("skinSelectedEffect(Clone)"));
        Assert.Null(Session.Named("panelSkinSelection(Clone)"));

        // Disabled, the button fades to alpha 0.7 and its click opens no panel.
        button.SetEnabledState(false);
        Assert.Equal(0.7f, button.GetComponent<Image>().color.a);
        Session.Call("SkinSelectButton", "btnShowSkinSelection_Clicked", true);
        Assert.Null(Session.Named("panelSkinSelection(Clone)"));
        button.SetEnabledState(true);
        Assert.Equal(1f, button.GetComponent<Image>().color.a);
    }

    [Fact]
    public void InGameClickWaitsForAnIdleGameAndTurnsGesturesOffUntilTheDialogHides()
    {
        // In this winter game the test activates the skin button itself through ThemeOrganizer
        // before clicking it.
        Session.Start(Session.Returning + "<CurrentActiveTheme>winter</CurrentActiveTheme>", scene: "Game");
        var main = UnityEngine.Object.FindObjectOfType<Main>();
        // While GameIdle is false the click is ignored and no panel opens.
        main.GameIdle = false;
        Session.Named("ThemeOrganizer").GetComponent<ThemeOrganizer>().skinSelectButton.SetActive(true);
        Session.Call("SkinSelectButton", "btnShowSkinSelection_Clicked", false);
        Assert.Null(Session.Named("panelSkinSelection(Clone)"));

        main.GameIdle = true;
        // Once idle, the INGAME click turns finger gestures off and saves no
        // changeSkinButtonClicked; picking a skin turns them back on.
        var output = Session.Output(() => Session.Call("SkinSelectButton", "btnShowSkinSelection_Clicked", false));
        Assert.Contains("button=INGAME", output);
        Assert.False(main.FingerGesturesScript.activeSelf);
        Assert.False(Session.Saved.changeSkinButtonClicked);
        Session.Call("panelSkinSelection(Clone)", "BtnSelectSkin_Clicked", 1);
        Assert.True(main.FingerGesturesScript.activeSelf);
        // No effect in winter.
        Assert.Null(Session.Named("skinSelectedEffect(Clone)"));
    }

    [Fact]
    public void TutorialSkinChoiceIsSavedAndTheGameStarts()
    {
        // Empty data starts the tutorial, where the neko button saves index 1, logs the choice and
        // moves on to Game.
        Session.Start("");
        var output = Session.Output(() => Session.Call("SkinSelectTutorial", "BtnSelectNekoSkin_Clicked"));
        var saved = Session.Saved;
        Assert.Equal(1, saved.selectedSkinIndex);
        Assert.Equal(1, saved.selectedSkinIndex_PreviousSelection);
        Assert.Equal("neko", SingletonManager.Instance.SkinManager.GetCurrentSkin().name);
        Assert.Contains("Event SkinSelected skin=1", output);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    static string Offer(string pack)
    {
        // The end date lies 1 day, 2 h, 30 min and 30 s ahead; the label drops the seconds,
        // reading "1d 02h 30m".
        return Session.Returning + "<ActiveOfferPack>" + pack + "</ActiveOfferPack><WelcomeOfferEndDate>"
            + DateTime.Now.AddDays(1).AddHours(2).AddMinutes(30).AddSeconds(30).ToString("s") + "</WelcomeOfferEndDate>";
    }

    [Fact]
    public void RunningOfferShowsItsCountdownOnThePacksLabelUntilHidden()
    {
        Session.Start(Offer("WelcomeOffer"));
        var popup = SingletonManager.Instance.CanvasManager.WelcomeOfferModal.GetComponent<SpecialOfferPopup>();
        Assert.True(popup.gameObject.activeSelf);
        // WelcomeOffer writes its countdown on pack S and leaves pack M empty; SecondOffer below
        // uses pack M.
        Assert.Equal("1d 02h 30m", Session.Text(popup.txtCountDown_PackS));
        Assert.Equal("", Session.Text(popup.txtCountDown_PackM));
        Session.Call("SpecialOfferPopup", "HideThis");
        Assert.False(popup.gameObject.activeSelf);

        Session.Start(Offer("SecondOffer"));
        popup = SingletonManager.Instance.CanvasManager.WelcomeOfferModal.GetComponent<SpecialOfferPopup>();
        Assert.Equal("1d 02h 30m", Session.Text(popup.txtCountDown_PackM));

        // No offer while the gift is due, nor once the offer has ended.
        Session.Start(Offer("WelcomeOffer") + "<Count_TotalGameStart>1</Count_TotalGameStart>");
        Assert.False(SingletonManager.Instance.CanvasManager.WelcomeOfferModal.activeSelf);
        // A fixed past end date means the offer has already ended.
        Session.Start(Session.Returning + "<ActiveOfferPack>WelcomeOffer</ActiveOfferPack><WelcomeOfferEndDate>2020-01-01T00:00:00</WelcomeOfferEndDate>");
        Assert.False(SingletonManager.Instance.CanvasManager.WelcomeOfferModal.activeSelf);
    }
}
