/*
 * An info dialog that writes its message into the txtMessage child's text.
 */
using UnityEngine.UI;

public class DialogInfo : Dialog {

    public void SetText(string message) {
        transform.Find("txtMessage").GetComponent<Text>().text = message;
    }
}
