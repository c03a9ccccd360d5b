/*
 * Swaps clip1 or clip2 into the assigned AudioSource and plays it from the start.
 */
using UnityEngine;

public class Yuanxiao : MonoBehaviour
{
    public AudioClip clip1;

    public AudioClip clip2;

    public AudioSource audio;

    public void PlayClip1() {
        audio.clip = clip1;
        audio.Play();
    }

    public void PlayClip2() {
        audio.clip = clip2;
        audio.Play();
    }
}
