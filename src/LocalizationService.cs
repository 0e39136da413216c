/*
 * Turns text keys into display texts by building a key-to-text dictionary from the language's
 * resource file on the first lookup after start or after a language change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/Localization/&lt;language&gt;.txt (key=value lines); English when the
/// language has no file, the key itself when it has no text.
/// </summary>
public class LocalizationService : MonoSingleton<LocalizationService> {

    private string language;
    private Dictionary<string, string> texts;

    public string Localization {
        get { return language ?? Application.systemLanguage.ToString(); }
        set {
            language = value;
            // Setting null returns to the system language, and dropping the cache makes the next
            // lookup reload.
            texts = null;
        }
    }

    public string GetTextByKey(string key) {
        if (texts == null) {
            LoadTexts();
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    private void LoadTexts() {
        texts = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + Localization) ?? Resources.Load<TextAsset>("Localization/English");
        if (asset == null) {
            return;
        }
        foreach (string line in asset.text.Split('\n')) {
            int separator = line.IndexOf('=');
            // A line without '=', or one starting with it, is skipped, and a repeated key keeps
            // its last value; "title = Hi\r" gives key "title" and text " Hi".
            if (separator > 0) {
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
    }
}
