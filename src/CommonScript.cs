/*
 * Plays one of several clips on the AudioSource attached to this object, which Start finds.
 */
using UnityEngine;

public class CommonScript : MonoBehaviour {

    private AudioSource audio;

    public AudioClip clip1;

    public AudioClip clip2;

    public AudioClip clip3;

    public AudioClip fx;

    // Use this for initialization
    void Start () {
        audio = GetComponent<AudioSource>();
        // Each clip plays once and stops.
        audio.loop = false;
        audio.playOnAwake = false;
    }

    public void PlayClip1() {
        audio.clip = clip1;
        audio.Play();
    }

    public void PlayClip2() {
        audio.clip = clip2;
        audio.Play();
    }

    public void PlayClip3() {
        // clip3 and fx are optional. When one is unset the call returns and the current clip keeps
        // playing.
        if(clip3 == null) {
            return;
        }
        audio.clip = clip3;
        audio.Play();
    }

    public void PlayClipFx() {
        if (fx == null) {
            return;
        }
        audio.clip = fx;
        audio.Play();
    }
}
