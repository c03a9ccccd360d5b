/*
 * Plays clip a or clip b on the assigned AudioSource, replacing the current clip.
 */
using UnityEngine;

public class Yushui : MonoBehaviour
{
    public AudioSource audio;

    public AudioClip a;

    public AudioClip b;

    public void PlayClipA() {
        audio.clip = a;
        audio.Play();
    }

    public void PlayClipB() {
        audio.clip = b;
        audio.Play();
    }
}
