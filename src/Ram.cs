/*
 * A wrong ram drops away and kills the player after half a second; a correct one, chosen by
 * RamHolder, turns green.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ram : MonoBehaviour
{
    public bool isTrue;
    public IEnumerator OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.TryGetComponent(out CharacterController player))
        {
            if (player.isDied)
            {
                yield break;
            }
            if (isTrue == false)
            {
                // The player is marked dead at once, so DeathTrigger and other rams ignore them
                // during the delay.
                player.isDied = true;
                gameObject.AddComponent<Rigidbody>().AddForce(Vector3.down * 100);
                Destroy(gameObject,2);
                yield return new WaitForSeconds(0.5f);
                Actions.OnPlayerDied.Invoke();
            }
            else
            {
                
                GetComponent<Renderer>().material.color = Color.green;
            }
        }
    }
}
