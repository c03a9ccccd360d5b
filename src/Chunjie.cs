/*
 * Plays clip1 or clip2 on the assigned AudioSource, replacing whatever clip it was playing.
 */
using UnityEngine;

public class Chunjie : MonoBehaviour {

    public AudioSource audio;

    public AudioClip clip1;

    public AudioClip clip2;

    public void PlayClip1() {
        audio.clip = clip1;
        audio.Play();
    }

    public void PlayClip2() {
        audio.clip = clip2;
        audio.Play();
    }
}
