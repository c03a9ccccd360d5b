/*
 * Activates every snow effect object in snowFx once, when the component starts.
 */
using UnityEngine;

public class ShowSnow : MonoBehaviour {
    public GameObject[] snowFx;
    void Start() {
        for (int i = 0; i < snowFx.Length; i++) {
            snowFx[i].SetActive(true);
        }
    }
}
