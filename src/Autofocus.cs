/*
 * Sits on the AR camera: continuous autofocus while searching for a target, normal focus once one
 * is found.
 */
using UnityEngine;
using Vuforia;

public class Autofocus : MonoBehaviour {

    public static Autofocus instance;

    private void Awake() {
        instance = this;
    }

    public void StartFocus() {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    public void StopFocus() {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
    }
}
