/*
 * Boots the game on a data folder and then drives it from standard input. Each command line is
 * echoed and then dispatched on its first word. Commands can message an object, click a button,
 * set a public field, press a key, wait, load a scene or print the screen. Any exception becomes a
 * "Command failed" line instead of ending the run. Named turns the names used in commands into
 * objects through Scenes, and Show prints the active scene, open dialogs and non-empty texts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: starts the game on DATA_DIR's user data, then reads commands, one a line, running 0.1 s
// of frames after each (see README.md).
string dataDir = args.Length > 0 ? args[0] : "data";
Scenes.Boot(Path.GetFullPath(dataDir));
EngineLoop.Run(0.1f);

string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    line = line.Trim();
    // Blank lines and lines starting with # are skipped outright, so they are not echoed and run
    // no frames.
    if (line.Length == 0 || line.StartsWith("#")) continue;
    Console.WriteLine("> " + line);
    // At most four words, so the fourth keeps any further spaces: "set Player title Big Cat" gives
    // the value "Big Cat".
    var words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words[0])
        {
            case "call":
                // Paid content comes only through the store and its receipt check.
                if (words[2].StartsWith("Unlock")) throw new InvalidOperationException("purchases are granted only by the store");
                var target = Named(words[1]);
                if (words.Length > 3) target.SendMessage(words[2], words[3]); else target.SendMessage(words[2]);
                break;
            case "click":
                Named(words[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "set":
                var fieldName = words[2];
                // Takes the first component with a public field of that name; First throws when
                // none has it, and the catch reports that.
                var owner = Named(words[1]).GetComponents<Component>().First(c => c.GetType().GetField(fieldName) != null);
                var field = owner.GetType().GetField(fieldName);
                // A missing value becomes an empty string, which Convert.ChangeType turns into a
                // string field's value but fails to parse for numbers.
                field.SetValue(owner, Convert.ChangeType(words.Length > 3 ? words[3] : "", field.FieldType));
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // Parsed with the invariant culture, so "0.5" means half a second whatever the
                // machine's locale.
                EngineLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "scene":
                SceneManager.LoadScene(words[1]);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("Command failed: " + e.Message);
    }
    // Runs after every command, failed or not, so each one gets the same 0.1 s of frames before
    // the next is read.
    EngineLoop.Run(0.1f);
}

static GameObject Named(string name)
{
    // Throws instead of returning null, so a bad name fails the command with the name in its
    // message.
    return Scenes.Named(name) ?? throw new ArgumentException("no active object named " + name);
}

// The screen: each shown text, with the path of its object.
static void Show()
{
    Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
    foreach (var dialog in UnityEngine.Object.FindObjectsOfType<Dialog>())
        Console.WriteLine("  dialog " + dialog.gameObject.name);
    foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
    {
        if (string.IsNullOrEmpty(text.text)) continue;
        string path = text.gameObject.name;
        // Walks up to the root and prefixes each parent's name: a txtGems under CanvasHome under
        // Intro prints as Intro/CanvasHome/txtGems.
        for (var t = text.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
        // Line breaks become " / " so each text stays on one output line.
        Console.WriteLine("  " + path + ": " + text.text.Replace("\n", " / "));
    }
}
