using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the piggy bank's gems; the offer runs while it holds gems and its end date is ahead.
/// </summary>
public class PiggyBankPanel : MonoBehaviour {

    public GameObject txtPiggyAmount;

    public static bool IsPiggyOfferActive() {
        return GameData.SingleInstance.CurrentUserPref.PiggyBankAmount > 0
            && GameData.SingleInstance.CurrentUserPref.PiggyBankOfferEndDate > DateTime.Now;
    }

    /// <summary>Each shown panel writes the current amount.</summary>
    public static void OnChange() {
        foreach (PiggyBankPanel panel in FindObjectsOfType<PiggyBankPanel>()) {
            panel.txtPiggyAmount.GetComponent<Text>().text = GameData.SingleInstance.CurrentUserPref.PiggyBankAmount.ToString();
        }
    }

    /// <summary>Punches the bank for the gems; answers how long the animation takes.</summary>
    public float AnimatePiggyBank(int gems) {
        Debug.Log("Piggy bank opened: " + gems + " gems");
        iTween.ShakeRotation(gameObject, iTween.Hash("z", 10f, "time", 1f));
        return 1f;
    }
}
