/*
 * Sits on each image target beside its TrackableBehaviour and DalletiaTrackableEventHandler. The
 * target's child 0 is its content: Show instantiates it from the loaded bundles' prefab named like
 * the target object when the target has none yet, and activates it; Hide deactivates it.
 */
using UnityEngine;

public class ForImageTarget : MonoBehaviour {

    public void Show() {
        GameController.instance.scanPanel.SetActive(false);
        if (!ResourceManager.GetInstance().isAssetLoadedFinished) {
            GameController.instance.HintPanel.text = "资源加载中，请稍候";
            return;
        }
        if (transform.childCount == 0) {
            GameObject prefab = ResourceManager.GetInstance().LoadAsset(gameObject.name);
            if (prefab == null) {
                GameController.instance.coomingSoonPanel.SetActive(true);
                return;
            }
            Instantiate(prefab, transform);
        }
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void Hide() {
        GameController.instance.scanPanel.SetActive(true);
        GameController.instance.coomingSoonPanel.SetActive(false);
        if (transform.childCount > 0) {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    // Destroy takes effect at the end of the frame, so the content leaves the target first.
    public void Restart() {
        if (transform.childCount > 0) {
            GameObject content = transform.GetChild(0).gameObject;
            content.transform.parent = null;
            Destroy(content);
        }
        Show();
    }
}
