/*
 * Keeps the latest checkpoint position and rotation and moves the player there on respawn;
 * Checkpoint calls SavePosition, and the death sequence calls ReSpawn.
 */
using UnityEngine;
using Cinemachine;
public class CheckpointManager : MonoBehaviour
{
   public static CheckpointManager instance;
   public Vector3 lastCheckpointPosition;
   public Vector3 lastCheckPointRotation;


   private CharacterController player;
   private void Awake()
   {
      instance = this;
      FindPlayer();
   }

   public void FindPlayer()
   {
      player = FindObjectOfType<CharacterController>();
   }
   public void ReSpawn()
   {
      // If the player reference is missing, this call only looks it up again and moves nobody; the
      // next call does the move.
      if (player)
      {
         player.transform.position = lastCheckpointPosition;
         // Applies the marker's world euler angles that Checkpoint saved.
         player.transform.eulerAngles = lastCheckPointRotation;
      }
      else
      {
         FindPlayer();
      }
   }

   public void SavePosition(Vector3 position, Vector3 rotation)
   {
      lastCheckpointPosition = position;
      lastCheckPointRotation = rotation;
   }
}
