using UnityEngine;

/// <summary>
/// The one T in the game: found in the scene, or made on a kept object of its own.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                if (instance == null) {
                    GameObject holder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
