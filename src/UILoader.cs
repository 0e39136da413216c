using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens dialogs from their prefabs, which are kept in an array in UIPrefabs order.
/// </summary>
public class UILoader : MonoBehaviour {

    public static UILoader Instance;

    public GameObject[] prefabs;
    private List<GameObject> pushedDialogs = new List<GameObject>();

    void Awake() {
        Instance = this;
    }

    public GameObject PushDialog(UIPrefabs prefab) {
        GameObject dialog = Instantiate(prefabs[(int)prefab]);
        dialog.SetActive(true);
        pushedDialogs.Add(dialog);
        return dialog;
    }

    public bool HasDialogShowing() {
        pushedDialogs.RemoveAll(dialog => dialog == null);
        return pushedDialogs.Exists(dialog => dialog.activeSelf);
    }
}
