/*
 * Picks a random digit on wake and shows it in the child text.
 */
using TMPro;
using UnityEngine;

public class Password : MonoBehaviour
{
    public int password;
    private TextMeshProUGUI passwordText;
    
    private void Awake()
    {
        passwordText = GetComponentInChildren<TextMeshProUGUI>();
        CreatePassword();
    }

    public void CreatePassword()
    {
        // The upper bound is exclusive, so the digit is 0 or 1.
        password = Random.Range(0, 2);
        passwordText.text = password.ToString();
    }
}
