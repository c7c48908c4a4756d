/*
 * Shows this scene for ten seconds after wake, then loads build scene 3.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WindowsMenu : MonoBehaviour
{
    private void Awake()
    {
        StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(10);
        SceneManager.LoadScene(3);
    }

}
