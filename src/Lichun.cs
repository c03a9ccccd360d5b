/*
 * Plays one of four clips on the AudioSource fetched in Awake, chosen by index.
 */
using UnityEngine;

public class Lichun : MonoBehaviour {
    
    public AudioClip clip1;

    public AudioClip clip2;

    public AudioClip clip3;

    public AudioClip clip4;
    private AudioSource audio;

    private void Awake() {
        audio = GetComponent<AudioSource>();
    }

    public void PlayClip(int index) {
        if (index == 0) {
            audio.clip = clip1;
        }else if (index == 1) {
            audio.clip = clip2;
        }else if (index == 2) {
            audio.clip = clip3;
        }
        else if(index == 3) {
            audio.clip = clip4;
        }
        else {
            // Indices outside 0–3 return before Play, so the current clip is neither changed nor
            // restarted.
            return;
        }
        audio.Play();
    }
}
