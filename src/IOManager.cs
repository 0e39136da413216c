using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes the user data and the saved game in the persistent data folder.
/// </summary>
public class IOManager {

    private static IOManager _singleInstance = null;

    public static IOManager SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new IOManager();
            }
            return _singleInstance;
        }
    }

    private static readonly XmlSerializer serializer = new XmlSerializer(typeof(UserPref));

    private string UserPrefPath { get { return Path.Combine(Application.persistentDataPath, "UserPref.xml"); } }
    private string GameInProgressPath { get { return Path.Combine(Application.persistentDataPath, "GameInProgress.txt"); } }

    /// <summary>A missing file gives new user data.</summary>
    public UserPref LoadUserPref() {
        if (!File.Exists(UserPrefPath)) {
            return new UserPref();
        }
        using (var stream = File.OpenRead(UserPrefPath)) {
            return (UserPref)serializer.Deserialize(stream);
        }
    }

    public void SaveUserPref(UserPref userPref) {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (var stream = File.Create(UserPrefPath)) {
            serializer.Serialize(stream, userPref);
        }
    }

    /// <summary>The saved game's text, or null when there is none.</summary>
    public string LoadGameInProgress() {
        return File.Exists(GameInProgressPath) ? File.ReadAllText(GameInProgressPath) : null;
    }

    public void ResetGameInProgress() {
        File.Delete(GameInProgressPath);
    }
}
