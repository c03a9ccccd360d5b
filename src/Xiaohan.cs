/*
 * Plays one clip and toggles a sibling object named Changjing, which Start finds under this
 * object's parent. Each SetScene call flips its active state.
 */
using UnityEngine;

public class Xiaohan : MonoBehaviour {

    private AudioSource audioSource;

    private GameObject Changjing;

    public AudioClip clip;

    // Use this for initialization
    void Start() {

        audioSource = GetComponent<AudioSource>();
        Changjing = transform.parent.Find("Changjing").gameObject;
    }

    public void PlaySound() {
        audioSource.clip = clip;
        audioSource.Play();
    }

    public void SetScene() {
        Changjing.SetActive(!Changjing.activeSelf);
    }

}
