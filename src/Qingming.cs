/*
 * Plays clip1, clip2 or clip3 on the assigned AudioSource. Each call replaces the current clip and
 * starts it from the beginning.
 */
using UnityEngine;

public class Qingming : MonoBehaviour
{
    public AudioSource audio;

    public AudioClip clip1;

    public AudioClip clip2;

    public AudioClip clip3;

    public void PlayClip1() {
        audio.clip = clip1;
        audio.Play();
    }

    public void PlayClip2() {
        audio.clip = clip2;
        audio.Play();
    }

    public void PlayClip3() {
        audio.clip = clip3;
        audio.Play();
    }
}
