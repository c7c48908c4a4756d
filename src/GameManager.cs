/*
 * Scene-wide singleton that holds shared references and the password flow. On Awake it builds the
 * password from the Password objects' digits. The password panel is opened and closed by the
 * button methods, and TryHack checks the typed input. A match shows the leak bar, whose
 * LeakDisplay later calls OnHacked to close the panel and open the Gate above the hold button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Cinemachine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public string password;
    public CharacterController player;
    public VideoPlayer videoPlayer;
    public GameObject rawImage;
    public GameObject blackImage;

    [Header("UI")]
    public GameObject passwordPanel;
    public Text passwordText;
    public Text statusText;
    public GameObject othersPasswordPanelObjectsHolder;
    public GameObject leak;
    public PressButton passwordHoldButton;

    [Header(" ")]
    public List<Password> passwordsObjectList;
    public Camera camera;
    public CinemachineBrain cinemachineBrain;
    public IEnumerator FindPassword()
    {
        // Waiting one fixed update lets every Password run Awake and pick its digit before the
        // digits are read.
        yield return new WaitForFixedUpdate();
        foreach (Password password in passwordsObjectList) 
        {
            // Digits are joined as text in list order; e.g. digits 1, 0, 1 give "101".
            this.password += password.password;
        }
    }
    private void Awake()
    {
        instance = this;
        camera = Camera.main;
        cinemachineBrain = camera.GetComponent<CinemachineBrain>();
        StartCoroutine(FindPassword());
        player = FindObjectOfType<CharacterController>();
        videoPlayer = FindObjectOfType<VideoPlayer>();
    }

    #region VideoPlayer
    public void PlayGlitch()
    {
        if (rawImage.activeInHierarchy == false)
        {
            rawImage.SetActive(true);
        }
        videoPlayer.Play();
    }
    #endregion

    #region Button Methods
    public void OpenPasswordScreen()
    {
        cinemachineBrain.enabled = false;
        Cursor.lockState = CursorLockMode.None;
        player.stopInput = true;
        passwordPanel.SetActive(true);
    }

    public void ClosePasswordScreen()
    {
        cinemachineBrain.enabled = true;
        player.stopInput = false;
        Cursor.lockState = CursorLockMode.Locked;
        passwordPanel.SetActive(false);
        // Clearing isActived lets the hold button fire its event again.
        passwordHoldButton.isActived = false;
        passwordHoldButton.gameObject.SetActive(true);
    }

    public void TryHack()
    {
        // The input is compared as a number, so with digits 0, 1, 1 the stored "011" parses to 11,
        // and both "11" and "011" match.
        if (int.TryParse(passwordText.text, out int parsedValue))
        {
            if (parsedValue == int.Parse(password))
            {
                othersPasswordPanelObjectsHolder.SetActive(false);
                statusText.text = "Leaking...";
                statusText.color = ColorUtility.TryParseHtmlString("#FF5800", out Color color) ? color : Color.red;
                leak.gameObject.SetActive(true);
            }
            else
            {
                statusText.text = "Incorrect password";
                statusText.color = Color.red;
            }
            Debug.Log(parsedValue);
        }
        else
        {
            statusText.text = "Remember ! It's just a number";
            statusText.color = Color.red;
        }
    }

    public IEnumerator OnHacked()
    {
        statusText.text = "The system has been hacked.";
        statusText.color = Color.green;
        yield return new WaitForSeconds(1f);
        ClosePasswordScreen();
        passwordHoldButton.gameObject.SetActive(false);
        // The hold button's parent must carry a Gate component.
        passwordHoldButton.transform.parent.GetComponent<Gate>().Open();
    }
    #endregion
}
