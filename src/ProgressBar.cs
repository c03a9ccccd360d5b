/*
 * The download progress bar on the canvas: fills its bar and shows the message, or the percentage
 * when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

    public Image bar;

    public Text text;

    public void UpdateProgress(float progress, string msg = null) {
        bar.fillAmount = progress;
        text.text = msg ?? (progress * 100).ToString("0") + "%";
    }
}
