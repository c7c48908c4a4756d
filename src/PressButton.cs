/*
 * Hold-to-activate prompt: holding the key fills the image over about a second and fires
 * onCompleteEvent once, and releasing drains it. In distance mode, input counts only near
 * distanceObject, which defaults to the player. The animator is pinged once on leaving range and
 * reset once on return. Otherwise the prompt faces distanceObject and always reads the key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
public class PressButton : MonoBehaviour
{
   public KeyCode whichButton = KeyCode.E;
   public UnityEvent onCompleteEvent;
   public Image fillableImage;
   public Image circle;
   public TextMeshProUGUI pressButtonText;
   public bool isActived;
   public bool useDistanceSystem;
   public Transform distanceObject;
   public float distance;
   Animator animator;
   bool isPinged;
   private void Awake()
   {
      Initilaze();
   }

   public void Initilaze()
   {
      pressButtonText.text = whichButton.ToString();
      animator = GetComponent<Animator>();
   }
   
   public void Hold()
   {
      if (isActived)
      {
         return;
      }

      // The event fires on the frame after the fill reaches 1, and isActived blocks further fires
      // until something clears it.
      if (fillableImage.fillAmount >= 1)
      {
         isActived = true;
         onCompleteEvent.Invoke();
         return;
      }

      if (fillableImage.fillAmount < 1)
      {
         // Adding deltaTime on each held frame makes a full fill take about one second from empty.
         fillableImage.fillAmount += Time.deltaTime;
      }
         
   }
   public void Relase()
   {
      if (fillableImage.fillAmount <= 0)
      {
         return;
      }
      if (fillableImage.fillAmount > 0)
      {
         fillableImage.fillAmount -= Time.deltaTime;
      }
   }

   private void Update()
   {
      if (useDistanceSystem)
      {
         if (distanceObject == null)
         {
            distanceObject = GameManager.instance.player.transform;
         }
         if (Vector3.Distance(transform.position, distanceObject.position) < distance)
         {
            if (isPinged)
            {
               animator.SetTrigger("Empty");
               isPinged = false;
            }
            if (Input.GetKey(whichButton))
            {
               Hold();
            }
            else
            {
               Relase();
            }
         }
         else if (isPinged == false)
         {
            Debug.Log("Pinged");
            animator.SetTrigger("Ping");
            isPinged = true;
         }
      }
      else
      {
         transform.LookAt(distanceObject);
         if (Input.GetKey(whichButton))
         {
            Hold();
         }
         else
         {
            Relase();
         }
      }
      
      
   }
}
