/*
 * Shows and hides the persistent modals that Scenes wires onto Managers.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the shared modals: the gem shop, the welcome offer and the "revived" message.
/// </summary>
public class CanvasManager : MonoBehaviour {

    public GameObject GemShop;
    public GameObject WelcomeOfferModal;
    public GameObject RevivalMessage;

    public void ShowBuyGemModal(string from) {
        Debug.Log("Gem shop opened from " + from);
        GemShop.SetActive(true);
        // The shop is activated first so ShopViewTriggered runs on a visible shop.
        GemShop.GetComponent<Purchaser>().ShopViewTriggered();
    }

    public void ShowWelcomeOfferModal() {
        WelcomeOfferModal.SetActive(true);
        WelcomeOfferModal.GetComponent<SpecialOfferPopup>().Init();
    }

    public void HideWelcomeOfferModal() {
        WelcomeOfferModal.SetActive(false);
    }

    public void ShowRevivalMessage() {
        RevivalMessage.SetActive(true);
        // A second call within 2 s starts another timer, and whichever finishes first hides the
        // message.
        StartCoroutine(HideRevivalMessage(2f));
    }

    private IEnumerator HideRevivalMessage(float delay) {
        yield return new WaitForSeconds(delay);
        RevivalMessage.SetActive(false);
    }
}
