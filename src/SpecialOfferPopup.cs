/*
 * Shows the time left on the active offer and closes the offer modal. Init fills the S pack label
 * when ActiveOfferPack is exactly "WelcomeOffer", and the M pack label for any other value.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class SpecialOfferPopup : MonoBehaviour
{
    public GameObject txtCountDown_PackS;
    public GameObject txtCountDown_PackM;

    public void Init()
    {
        GameObject txtCountDown;
        if (GameData.SingleInstance.CurrentUserPref.ActiveOfferPack == "WelcomeOffer")
        {
            txtCountDown = txtCountDown_PackS;
        }
        else
        {
            txtCountDown = txtCountDown_PackM;
        }
        // Both labels count down to WelcomeOfferEndDate, measured against local time.
        txtCountDown.GetComponent<Text>().text =
            UtilitySlidey.ConvertTimeSpanToDayHourMinute(GameData.SingleInstance.CurrentUserPref.WelcomeOfferEndDate.Subtract(System.DateTime.Now));
    }

    public void HideThis()
    {
        SoundTrigger.Instance.PlayButtonClick();
        SingletonManager.Instance.CanvasManager.HideWelcomeOfferModal();
    }
}
