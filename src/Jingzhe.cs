/*
 * Plays clip1 or clip2 on the assigned AudioSource and prints a log line naming the clip before
 * each.
 */
using UnityEngine;

public class Jingzhe : MonoBehaviour
{
    public AudioSource audio;

    public AudioClip clip1;

    public AudioClip clip2;

    public void PlayClip1() {
        print("jingzheClip1");
        audio.clip = clip1;
        audio.Play();
    }

    public void PlayClip2() {
        print("jingzheClip2");
        audio.clip = clip2;
        audio.Play();
    }
}
