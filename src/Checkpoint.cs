using UnityEngine;

public class Checkpoint : MonoBehaviour
{
   public bool isUsed;
   public Transform checkPointPosition;

   private void Awake()
   {
         // The mesh is removed at runtime, so only the invisible trigger remains.
         Destroy(GetComponent<MeshFilter>());
         Destroy(GetComponent<MeshRenderer>());
   }

   private void OnTriggerEnter(Collider other)
   {
      if (other.TryGetComponent<CharacterController>(out CharacterController player))
      {
         Debug.Log($"<color=orange> <b>Player is trigged: {player} </b> </color>");
         // Every entry overwrites the saved spawn; the marker's world euler angles become the
         // respawn rotation.
         CheckpointManager.instance.SavePosition(checkPointPosition.position,checkPointPosition.eulerAngles );
      }
   }
   private void Reset()
   {
      // The editor reset expects the spawn marker as the first child.
      checkPointPosition = transform.GetChild(0);
   }
}
