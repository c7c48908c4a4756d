/*
 * Menu button handlers: start loads build scene 1, quit exits the application, and the effect
 * plays the assigned audio source.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UI : MonoBehaviour
{
   public AudioSource audioSource;
   public void StartGame()
   {
      SceneManager.LoadScene(1);
   }

   public void Quit()
   {
      Application.Quit();
   }

   public void PlayButtonEffect()
   {
      audioSource.Play();
   }
}
