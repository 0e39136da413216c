/*
 * Drives a Unity UI button that opens the skin selection dialog and shows sprites matching the
 * user's stored skin choice. ChangeStatus reads the shared user preferences to pick sprites and
 * decide whether the button pulses as new, and Update plays that pulse. A click pushes the dialog,
 * turns off in-game finger gestures until it hides, saves the seen flag on the home screen and
 * logs the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinSelectButton : MonoBehaviour {

	public enum Location{
		HOME,
		INGAME
	}

	public Sprite[] skinSpriteList = null;
	public Sprite[] skinSelectedSpriteList = null;

	public GameObject selectedSkinObject = null;
	public GameObject skinSelectedEffect = null;
	private bool buttonEnabled = false;
	public Location myLocation;
	private bool isNew = false;
	// Use this for initialization
	void Start () {
		buttonEnabled = true;
	}

	public void ChangeStatus()
	{
		if (myLocation == Location.HOME)
		{
			// Only the home button recomputes this, so an in-game button keeps its initial false
			// and never pulses.
			isNew = !GameData.SingleInstance.CurrentUserPref.changeSkinButtonClicked;
		}

		if (!isNew)
		{
			// Clears whatever scale the Update pulse left behind once the button stops being new.
			GetComponent<RectTransform>().localScale = new Vector3 (1f, 1f, 1f);
		}

		// Index 0 shows sprite 1 and any other index shows sprite 0, so this list needs at least
		// two entries.
		if(GameData.SingleInstance.CurrentUserPref.selectedSkinIndex == 0)
		{
			GetComponent<Image>().sprite = skinSpriteList[1];
		}
		else
		{
			GetComponent<Image>().sprite = skinSpriteList[0];
		}

		transform.GetChild(0).gameObject.SetActive(isNew);

		if(selectedSkinObject != null)
		{
			// Indexed directly by the stored skin index, so this list needs an entry for every
			// selectable skin.
			selectedSkinObject.GetComponent<Image>().sprite = skinSelectedSpriteList[GameData.SingleInstance.CurrentUserPref.selectedSkinIndex];
		}
	}

	public void InitSkinChangedEffect()
	{
		if(skinSelectedEffect != null && GameData.SingleInstance.CurrentUserPref.CurrentActiveTheme != "winter")
		{
			GameObject effect = GameObject.Instantiate(skinSelectedEffect);

			// Other devices keep the prefab's own position.
			if(SingletonManager.Instance.IphoneXFixer.IsIphoneX() == true)
			{
				effect.transform.position = new Vector3(6.1f, 7.27f, 0);
			}
		}
	}

	public void btnShowSkinSelection_Clicked(bool hasPlayButton)
	{
		// A button disabled through SetEnabledState ignores clicks.
		if(!buttonEnabled)
		{
			return;
		}
		// With no Main object the idle check is skipped; otherwise clicks are ignored while the
		// game is not idle.
		if(SingletonManager.Instance.Main != null)
		{
			if(SingletonManager.Instance.Main.GameIdle == false)
			{
				return;
			}
		}


		SingletonManager.Instance.SoundTrigger.PlayButtonClick();

		GameObject panelSkinSelectionObj = UILoader.Instance.PushDialog(UIPrefabs.panelSkinSelection);

		if(myLocation == Location.INGAME)
		{
			if(SingletonManager.Instance.Main != null)
			{
				SingletonManager.Instance.Main.FingerGesturesScript.SetActive(false);
			}
		}

		panelSkinSelectionObj.GetComponent<SkinSelect>().SetSkinBuyPanel(this, hasPlayButton);
		// Re-enables the gestures turned off above once the dialog finishes hiding.
		panelSkinSelectionObj.GetComponent<SkinSelect>().AddOnHideCompleteAction(() => 
			{
				if(myLocation == Location.INGAME)
				{
					if(SingletonManager.Instance.Main != null)
					{
						SingletonManager.Instance.Main.FingerGesturesScript.SetActive(true);
					}
				}
			});

		if(myLocation == Location.HOME)
		{
			if(GameData.SingleInstance.CurrentUserPref.changeSkinButtonClicked == false)
			{
				GameData.SingleInstance.CurrentUserPref.changeSkinButtonClicked = true;
				IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
				// Stops the pulse and hides the child marker after the first home click.
				ChangeStatus();
			}
		}

		if(myLocation == Location.HOME)
		{
			TGAdjust.inst.LogSkinButtonClicked(TGAdjust.SkinSelectionButton.HOME);
		}
		else
		{
			TGAdjust.inst.LogSkinButtonClicked(TGAdjust.SkinSelectionButton.INGAME);
		}
	}

	public void SetEnabledState(bool enabled)
	{
		Image image = GetComponent<Image>();

		if (enabled) 
		{
			image.color = new Color (1f, 1f, 1f, 1f);
			buttonEnabled = true;
		} 
		else 
		{
			image.color = new Color (1f, 1f, 1f, 0.7f);
			buttonEnabled = false;
		}

	}

	void Update()
	{
		if(isNew)
		{
			// Oscillates between 0.90 and 1.00 with a period of about 1.26 seconds (2π / 5).
			float scale = 0.95f + (0.05f * Mathf.Sin(Time.time * 5));
			GetComponent<RectTransform>().localScale = new Vector3 (scale, scale, 1f);
		}
	}
}
