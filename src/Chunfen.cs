/*
 * Each public method swaps clip1 or clip2 into the assigned audio source and restarts it.
 */
using UnityEngine;

public class Chunfen : MonoBehaviour
{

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
