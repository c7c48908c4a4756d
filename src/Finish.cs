/*
 * Types the multiline text into the Text component one character at a time with a click sound,
 * then shows the button; the cursor is unlocked at start so the button can be clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(AudioSource))]
public class Finish : MonoBehaviour
{
    public GameObject button;
    public AudioClip TypeSound;
    float time = 10;
    public float delay = 0.1f;
    float timeCounter;
    [Multiline]
    public string yazi;
    AudioSource audSrc;
    Text thisText;
     void Start()
    {
        button.SetActive(false);
        Cursor.lockState = CursorLockMode.None;
        audSrc = GetComponent<AudioSource>();
        thisText = GetComponent<Text>();
        StartCoroutine(TypeWrite());
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    IEnumerator TypeWrite()
    {
        button.SetActive(false);
        foreach (char harf in yazi)
        {
            // Characters are appended to whatever the Text already holds.
            thisText.text += harf;
            audSrc.pitch = Random.Range(0.8f, 1.2f);//rastgele ses verdik
            audSrc.PlayOneShot(TypeSound);
            // A period pauses one second and other characters wait delay; e.g. "Hi." takes 0.1 +
            // 0.1 + 1 seconds with the default delay.
            if (harf.ToString() == ".")
            {
                yield return new WaitForSeconds(1);
            }
            else 
            {
            yield return new WaitForSeconds(delay);
            }
        }
        button.SetActive(true);
    }
}
