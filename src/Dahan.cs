/*
 * Each of its three public methods puts one of its clips on the attached AudioSource and plays it.
 * Start must run first to fetch the source.
 */
using UnityEngine;

public class Dahan : MonoBehaviour {

    private AudioSource audio;

    public AudioClip dahan01;

    public AudioClip dahan02;
    public AudioClip penti;
	// Use this for initialization
	void Start () {
        audio = GetComponent<AudioSource>();
	}

    public void Dahan01() {
        audio.clip = dahan01;
        audio.Play();
    }

    public void Dahan02() {
        audio.clip = dahan02;
        audio.Play();
    }

    public void Penti() {
        audio.clip = penti;
        audio.Play();
    }
}
