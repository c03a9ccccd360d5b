/*
 * Drives a scene's props through public methods. It shows or hides the text and jubaopen objects,
 * restarts one of three effects, plays one of seven clips on the assigned AudioSource, and toggles
 * rain. The methods that take an index map 0-based numbers to fields.
 */
using UnityEngine;

public class Fengmian : MonoBehaviour {

    public GameObject text;

    public GameObject jubaopen;

    public GameObject fx1;
    public GameObject fx2;
    public GameObject fx3;

    public AudioClip clip1;

    public AudioClip clip2;

    public AudioClip clip3;

    public AudioClip clip4;

    public AudioClip clip5;

    public AudioClip clip6;

    public AudioClip clip7;

    public AudioSource audio;

    public GameObject rain;

    public void ShowText() {
        text.SetActive(true);
    }

    public void HideText() {
        text.SetActive(false);
    }

    public void ShowJubaopen() {
        jubaopen.SetActive(true);
    }

    public void HideJubaopen() {
        jubaopen.SetActive(false);
    }

    public void Showfx(int index) {
        // Deactivating before reactivating restarts the effect even if it is already showing, and
        // indices other than 0–2 do nothing.
        if(index == 0) {
            fx1.SetActive(false);
            fx1.SetActive(true);
        }else if(index == 1) {
            fx2.SetActive(false);
            fx2.SetActive(true);
        }else if(index == 2) {
            fx3.SetActive(false);
            fx3.SetActive(true);
        }
    }

    public void PlayClip(int index) {
        AudioClip target = null;
        // Maps 0–6 to clip1–clip7; for example, index 3 selects clip4.
        switch (index) {
            case 0:
                target = clip1;
                break;
            case 1:
                target = clip2;
                break;
            case 2:
                target = clip3;
                break;
            case 3:
                target = clip4;
                break;
            case 4:
                target = clip5;
                break;
            case 5:
                target = clip6;
                break;
            case 6:
                target = clip7;
                break;
        }
        audio.clip = target;
        audio.Play();
    }

    private void Update() {
        // Pressing Space replays fx1 the same way Showfx(0) does.
        if (Input.GetKeyDown(KeyCode.Space)) {
            fx1.SetActive(false);
            fx1.SetActive(true);
        }
    }


    public void Rain(int isRaining) {
        // Only exactly 1 turns rain on, and any other value, such as 0 or 2, turns it off.
        if(isRaining == 1) {
            rain.SetActive(true);
        }
        else {
            rain.SetActive(false);
        }
    }
   
}
