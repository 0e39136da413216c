/*
 * Builds in code the object trees the game's scripts expect, in place of scene files. Boot points
 * the data folder, hooks Build to scene loads, and creates the persistent Managers and GameCenter
 * roots with their components and shared panels. It then activates them and loads Home. Roots are
 * made inactive, given components and filled, and only then activated, so their fields are set
 * before they turn active. Fill wires each unset public field to a child of that name carrying
 * Text, Image and Button.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: makes the persistent objects and builds each scene when it loads, shaped as
/// the scripts look their parts up. Used by the host and by the tests.
/// </summary>
public static class Scenes
{
    /// <summary>Starts a session on the user data in dataDir: the persistent objects, then "Home".</summary>
    public static void Boot(string dataDir)
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = dataDir;
        // Hooked before the LoadScene("Home") below, so Home is built by the same handler as every
        // later scene.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);

        var managers = Inactive("Managers");
        // DontDestroyOnLoad keeps both roots, and all children under them, across scene loads.
        Object.DontDestroyOnLoad(managers);
        var gameCenter = Inactive("GameCenter");
        Object.DontDestroyOnLoad(gameCenter);

        // Each Add fills the new component's unset public fields at once, so Managers gains
        // children named after those fields.
        Add<SingletonManager>(managers);
        Add<TGAdjust>(managers);
        Add<SoundTrigger>(managers);
        // Add's Fill has already given this field a child named ScriptGameObjectGameCenter under
        // Managers; the assignment points the field at the real GameCenter root instead.
        Add<GuiEventListener>(managers).ScriptGameObjectGameCenter = gameCenter;
        Add<BackButtonAction>(managers);
        Add<SkinManager>(managers);
        Add<IphoneXFixer>(managers);

        // Added with AddComponent rather than Add, so its three panels are set by hand below and
        // Fill makes no children for them.
        var canvasManager = managers.AddComponent<CanvasManager>();
        canvasManager.GemShop = Inactive("GemShop", managers);
        var purchaser = canvasManager.GemShop.AddComponent<Purchaser>();
        // Set before the Fill on the next line, which skips set fields, so Purchaser keeps this
        // panel and gets children only for its other fields.
        purchaser.pnlPiggyBank = PiggyPanel("pnlPiggyBank", canvasManager.GemShop);
        Fill(purchaser);
        canvasManager.WelcomeOfferModal = Inactive("SpecialOfferPopup", managers);
        Add<SpecialOfferPopup>(canvasManager.WelcomeOfferModal);
        // Child gives the message a Text; it is hidden only after the text is set, and
        // CanvasManager shows it for 2 s.
        canvasManager.RevivalMessage = Child("txtRevivalMessage", managers);
        canvasManager.RevivalMessage.GetComponent<Text>().text = "Revived!";
        canvasManager.RevivalMessage.SetActive(false);

        var panelInfo = Inactive("panelInfo", managers);
        panelInfo.AddComponent<DialogInfo>();
        Child("txtMessage", panelInfo);
        var panelInterstitialFail = Inactive("panelInterstitialFail", managers);
        panelInterstitialFail.AddComponent<Dialog>();
        Child("BtnContinueAfterInterstitialFail", panelInterstitialFail);
        var panelPolicyUpdate = Inactive("panelPolicyUpdate", managers);
        panelPolicyUpdate.AddComponent<Dialog>();
        // This panel's button sits under a background child, one level deeper than in the
        // interstitial panel.
        Child("BtnContinueAfterInterstitialFail", Child("pnlPopupBackground", panelPolicyUpdate));
        var panelSkinSelection = Inactive("panelSkinSelection", managers);
        panelSkinSelection.AddComponent<SkinSelect>();
        // The four panels stay inactive here and serve UILoader as its prefabs.
        managers.AddComponent<UILoader>().prefabs = new[] { panelInfo, panelInterstitialFail, panelPolicyUpdate, panelSkinSelection };

        Add<GameCenterUtil>(gameCenter);
        Add<NotificationHandle>(gameCenter);
        Add<AdmobManager>(gameCenter);

        // Activated only after every component is wired; loading Home then fires the sceneLoaded
        // handler, which builds it.
        managers.SetActive(true);
        gameCenter.SetActive(true);
        SceneManager.LoadScene("Home");
    }

    /// <summary>The active object of that name, or null: what the host's commands name.</summary>
    public static GameObject Named(string name)
    {
        // Only the first match is returned, so duplicate names such as the two imgNew children
        // reach just one of them.
        return Object.FindObjectsOfType<GameObject>().FirstOrDefault(go => go.name == name);
    }

    /// <summary>Builds the named scene's objects.</summary>
    public static void Build(string sceneName)
    {
        if (sceneName == "Home")
        {
            // Made before Intro but activated only once it sits under its panel and
            // ThemeOrganizerHome holds it.
            var skinButton = SkinButton(SkinSelectButton.Location.HOME);
            var home = Inactive("Intro");
            var intro = home.AddComponent<Intro>();
            intro.prefabShaman = Child("prefabShaman", home);
            intro.prefabShaman.AddComponent<ShamanRanking>();
            intro.prefabShaman.AddComponent<Animation>();
            intro.pnlXpRankCircle = Child("pnlXpRankCircle", home);
            Add<XPRankCircle>(intro.pnlXpRankCircle);
            intro.CanvasHome = Child("CanvasHome", home);
            intro.CanvasHome.AddComponent<CanvasScaler>();
            // Runs after the three fields above are set, so Fill makes children only for Intro's
            // other fields, among them the four hidden just below.
            Fill(intro);
            foreach (var hidden in new[] { intro.imgDiamondObj, intro.CanvasGameMessageImage, intro.pnlExitGame, intro.imgBaloonChangeMask })
                hidden.SetActive(false);
            var themes = home.AddComponent<ThemeOrganizerHome>();
            // The highscore text object is shared with Intro rather than filled a second time.
            themes.txtHighscore = intro.txtHighScore;
            themes.txtHighscore.AddComponent<Shadow>();
            themes.SkinSelectButton = skinButton;
            themes.imgWinterTheme = Child("imgWinterTheme", home);
            Child("imgNew", themes.imgWinterTheme);
            Fill(themes);
            // pnlCatSkinButton comes from Fill on the line above, and the skin button moves under
            // it.
            skinButton.transform.SetParent(themes.pnlCatSkinButton.transform);
            home.SetActive(true);

            WatchAdPanel("Home");
            skinButton.SetActive(true);
            var shop = Inactive("PurchaserWithoutShop");
            var purchaser = shop.AddComponent<PurchaserWithoutShop>();
            purchaser.referencePiggyPanel = PiggyPanel("referencePiggyPanel", shop);
            Fill(purchaser);
            shop.SetActive(true);
            // Root-level children, created active; txtGems is the name GUIManager writes the gem
            // count into.
            Child("imgBigDiamond", null);
            Child("txtGems", null);
        }
        else if (sceneName == "LevelLoader")
        {
            var loader = Inactive("LevelLoaderScreen");
            loader.AddComponent<LevelLoaderScreen>();
            loader.SetActive(true);
            // Read when LevelLoader loads, so the tutorial overlay exists only in tutorial mode.
            if (GameData.SingleInstance.TutorialMode)
            {
                var tutorial = Inactive("SkinSelectTutorial");
                tutorial.AddComponent<SkinSelectTutorial>().LevelLoaderReference = loader;
                tutorial.SetActive(true);
            }
        }
        else if (sceneName == "Game")
        {
            var main = Inactive("Main");
            Add<Main>(main);
            // Stays hidden until GUIManager.CancelRevivalOption finds it under Main and shows it.
            var gameOver = Child("pnlGameOver", main);
            gameOver.GetComponent<Text>().text = "Game Over";
            gameOver.SetActive(false);
            main.SetActive(true);
            // GUIManager finds txtLevel by name to write the level number.
            Child("txtLevel", null);
            Child("imgBigDiamond", null);
            Child("txtGems", null);

            var skinButton = SkinButton(SkinSelectButton.Location.INGAME);
            var themes = Inactive("ThemeOrganizer");
            themes.AddComponent<ThemeOrganizer>().skinSelectButton = skinButton;
            // Filled after skinSelectButton is set, so that field keeps the real button.
            Fill(themes.GetComponent<ThemeOrganizer>());
            themes.SetActive(true);
            skinButton.SetActive(true);
            WatchAdPanel("InGameTopMenu");
            // Each becomes its own active root; GUIManager finds the RevivalManager here to hide
            // the revival popup.
            Make<RevivalManager>("RevivalPopup");
            Make<Sharing>("Sharing");
            Make<TakeScreenshot>("TakeScreenshot");
            Make<SocialLeaderBoardItemGUI>("SocialLeaderBoardItemGUI");
        }
    }

    static void WatchAdPanel(string location)
    {
        var go = Inactive("WatchAdPanel");
        var panel = go.AddComponent<WatchAdPanel>();
        panel.MyLocation = location;
        panel.messageBoxPanel = Child("messageBoxPanel", go);
        panel.messageBoxText = Child("messageBoxText", panel.messageBoxPanel);
        // Filled after both message objects are set, so Fill makes only the panel's other fields,
        // imgDiamondObj among them.
        Fill(panel);
        panel.imgDiamondObj.SetActive(false);
        go.SetActive(true);
    }

    static GameObject SkinButton(SkinSelectButton.Location location)
    {
        // Returned still inactive; each caller activates it once it is placed and referenced.
        var go = Inactive("SkinSelectButton");
        go.AddComponent<Image>();
        Child("imgNew", go);
        var button = go.AddComponent<SkinSelectButton>();
        button.myLocation = location;
        Fill(button);
        return go;
    }

    static GameObject PiggyPanel(string name, GameObject parent)
    {
        var go = Child(name, parent);
        Add<PiggyBankPanel>(go);
        return go;
    }

    /// <summary>
    /// Creates an inactive root, adds and fills T, then activates it, so T's fields are set before
    /// the object turns active.
    /// </summary>
    static T Make<T>(string name) where T : Component
    {
        var go = Inactive(name);
        var component = Add<T>(go);
        go.SetActive(true);
        return component;
    }

    static GameObject Inactive(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        // Deactivated before parenting, so nothing built under a new root is active until its
        // caller turns it on.
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>A child as the scripts' panels are: text, image and button.</summary>
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        // Every child carries all three, so a field of any of these kinds, or a GetComponent<Text>
        // or GetComponent<Button> lookup, finds one.
        go.AddComponent<Text>();
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        return go;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        var component = go.AddComponent<T>();
        Fill(component);
        return component;
    }

    /// <summary>Gives each unset public field a child named after it, as the inspector would.</summary>
    static void Fill(Component component)
    {
        // Public instance fields only, inherited ones included.
        foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Skips fields declared by engine types and any already set, so fields wired by hand
            // before Fill are left alone.
            if (field.DeclaringType.Assembly == typeof(GameObject).Assembly || field.GetValue(component) != null) continue;
            var type = field.FieldType;
            // A GameObject field gets a child named after it; a Button field takes that child's
            // Button, and a Canvas field gets a new Canvas on it.
            if (type == typeof(GameObject)) field.SetValue(component, Child(field.Name, component.gameObject));
            else if (type == typeof(Button)) field.SetValue(component, Child(field.Name, component.gameObject).GetComponent<Button>());
            else if (type == typeof(Canvas)) field.SetValue(component, Child(field.Name, component.gameObject).AddComponent<Canvas>());
            else if (type == typeof(List<GameObject>)) field.SetValue(component, new List<GameObject> { Child(field.Name + "0", component.gameObject) });
            else if (type == typeof(List<Sprite>)) field.SetValue(component, new List<Sprite>());
            else if (type == typeof(Sprite[])) field.SetValue(component, new[] { new Sprite { name = field.Name + "0" }, new Sprite { name = field.Name + "1" } });
        }
    }
}
