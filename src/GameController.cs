/*
 * Scene-wide singleton reached through instance that finds UI panels under the object named
 * Canvas. Awake must run before other scripts read instance or the panel fields, and the text
 * getters also show their panels.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameController : MonoBehaviour {

    public static GameController instance;

    [HideInInspector]
    public bool isAssetDownloadedFinished = false;
    [HideInInspector]
    public GameObject coomingSoonPanel;
    [HideInInspector]
    public GameObject scanPanel;

    private Text hintPanel;
    private Text wifiPanel;
    /// <summary>
    /// Finds the text once and caches it, but activates its parent panel on every read unless
    /// isTest is set.
    /// </summary>
    public Text HintPanel {
        get {
            if (hintPanel == null) {
                hintPanel = GameObject.Find("Canvas").transform.Find("HintPanel/Text").GetComponent<Text>();
            }
            if (!isTest) {
                hintPanel.transform.parent.gameObject.SetActive(true);
            }
            return hintPanel;
        }
    }

    public Text WifiPanel {
        get {
            // Activates the panel on every read, even when the text is already cached.
            GameObject.Find("Canvas").transform.Find("WifiHintPanel").gameObject.SetActive(true);
            if (wifiPanel == null) {
                wifiPanel = GameObject.Find("Canvas").transform.Find("WifiHintPanel/Text (1)").GetComponent<Text>();
            }
            return wifiPanel;
        }
    }

    public GameObject progressBar;

    public bool isTest = false;

    public Transform[] imageTargetTrans;

    private void Awake() {
        instance = this;
        coomingSoonPanel = GameObject.Find("Canvas").transform.Find("CoomingSoonPanel").gameObject;
        scanPanel = GameObject.Find("Canvas").transform.Find("ScanPanel").gameObject;
    }

    public void ClearFiles() {
        for (int i = 0; i < imageTargetTrans.Length; i++) {
            // Only the first child is destroyed, and any extra children remain.
            if (imageTargetTrans[i].childCount > 0) {
                Destroy(imageTargetTrans[i].GetChild(0).gameObject);
            }
        }
    }
}
