/*
 * Plays clips from audios by fixed position and changes the global game speed. PlaySound1 to
 * PlaySound7 read indices 0 to 6, so audios needs seven entries.
 */
using UnityEngine;

public class Xiaocaishen : MonoBehaviour {

    public AudioClip[] audios;

    private AudioSource audioSource;

    // Use this for initialization
    void Start() {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound1() {
        audioSource.clip = audios[0];
        audioSource.Play();
    }

    public void PlaySound2() {
        audioSource.clip = audios[1];
        audioSource.Play();
    }

    public void PlaySound3() {
        audioSource.clip = audios[2];
        audioSource.Play();
    }

    public void PlaySound4() {
        audioSource.clip = audios[3];
        audioSource.Play();
    }

    public void PlaySound5() {
        audioSource.clip = audios[4];
        audioSource.Play();
    }

    public void PlaySound6() {
        audioSource.clip = audios[5];
        audioSource.Play();
    }

    public void PlaySound7() {
        audioSource.clip = audios[6];
        audioSource.Play();
    }

    public void SetFastTimeSclale() {
        // Time.timeScale is global, so doubling it speeds up every time-scaled animation and
        // update in the app until SetNormalTimeSclale resets it to 1.
        Time.timeScale = 2;
    }

    public void SetNormalTimeSclale() {
        Time.timeScale = 1;
    }
}
