/*
 * Swaps a figure for a smoke effect and back. ShowSmoke hides the listed renderers and the
 * optional otherRenderer and shows smoke at smokePos, and ShowCaishen reverses it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmokeFx : MonoBehaviour {

    public List<Renderer> meshRendererList;

    public GameObject smokeFx;

    public Transform smokePos;

    public Renderer otherRenderer;
	public void ShowCaishen () {
        for (int i = 0; i < meshRendererList.Count; i++) {
            meshRendererList[i].enabled = true;
        }

        if (otherRenderer != null) {
            otherRenderer.enabled = true;
        }

        smokeFx.SetActive(false);
    }

    public void ShowSmoke() {
        for (int i = 0; i < meshRendererList.Count; i++) {
            meshRendererList[i].enabled = false;
        }

        if (otherRenderer != null) {
            otherRenderer.enabled = false;
        }

        smokeFx.SetActive(true);
        // The smoke is moved to smokePos after activation, on every call.
        smokeFx.transform.position = smokePos.position;
    }
}
