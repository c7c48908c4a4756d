/*
 * Hover feedback for a menu entry: entering raises the child text to full opacity and plays the UI
 * sound, and exiting dims it to 0.3.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDisplay : MonoBehaviour
{
    public UI UI;
    public Text text;
    
    private void Awake()
    {
        text = GetComponentInChildren<Text>();
    }

    public void OnEnter()
    {
        var tempColor = text.color;
        tempColor.a = 1;
        text.color = tempColor;
        UI.PlayButtonEffect();
    }

    public void OnExit()
    {
        var tempColor = text.color;
        tempColor.a = 0.3f;
        text.color = tempColor;
    }
}
