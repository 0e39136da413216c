using UnityEngine;

/// <summary>
/// Sits on the persistent Managers object and hands out its managers; the home and game scene
/// controllers are looked up in the active scene (null when absent).
/// </summary>
public class SingletonManager : MonoBehaviour {

    public static SingletonManager Instance;

    public SoundTrigger SoundTrigger { get { return GetComponent<SoundTrigger>(); } }
    public GuiEventListener GuiEventListener { get { return GetComponent<GuiEventListener>(); } }
    public BackButtonAction BackButtonAction { get { return GetComponent<BackButtonAction>(); } }
    public CanvasManager CanvasManager { get { return GetComponent<CanvasManager>(); } }
    public SkinManager SkinManager { get { return GetComponent<SkinManager>(); } }
    public IphoneXFixer IphoneXFixer { get { return GetComponent<IphoneXFixer>(); } }
    public Intro IntroScene { get { return FindObjectOfType<Intro>(); } }
    public Main Main { get { return FindObjectOfType<Main>(); } }

    void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        GameData.SingleInstance.CurrentUserPref = IOManager.SingleInstance.LoadUserPref();
        Debug.Log("User data loaded from " + Application.persistentDataPath);
    }
}
