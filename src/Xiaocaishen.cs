/*
 * Plays clips from audios by fixed position and changes the global game speed. PlaySound1 to
 * PlaySound7 read indices 0 to 6, so audios needs seven entries.
 */
using UnityEngine;

public class Xiaocaishen : MonoBehaviour {

    public AudioClip[] audios;

    private AudioSource audiosoucrce;

    // Use this for initialization
    void Start() {
        audiosoucrce = GetComponent<AudioSource>();
    }

    public void PlaySound1() {
        audiosoucrce.clip = audios[0];
        audiosoucrce.Play();
    }

    public void PlaySound2() {
        audiosoucrce.clip = audios[1];
        audiosoucrce.Play();
    }

    public void PlaySound3() {
        audiosoucrce.clip = audios[2];
        audiosoucrce.Play();
    }

    public void PlaySound4() {
        audiosoucrce.clip = audios[3];
        audiosoucrce.Play();
    }

    public void PlaySound5() {
        audiosoucrce.clip = audios[4];
        audiosoucrce.Play();
    }

    public void PlaySound6() {
        audiosoucrce.clip = audios[5];
        audiosoucrce.Play();
    }

    public void PlaySound7() {
        audiosoucrce.clip = audios[6];
        audiosoucrce.Play();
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
