/*
 * Keeps a single main-menu interface reachable through the static Instance, and any later copy
 * that wakes destroys its whole GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuInterface : MonoBehaviour {

    public static MainMenuInterface Instance { get; private set; }

    public GameObject register_popup;
    public GameObject goOnline_button;
    public GameObject onlineStatus_text;

    public void Awake() {
        if (Instance == null) {
            Instance = this;
        } else {
            Destroy(gameObject);
        }        
    }
}
