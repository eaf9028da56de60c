/*
 * Raises the static OnPieceEntry event whenever any 2D collider enters this object's trigger; the
 * null check skips the call when no listener is subscribed.
 */
using UnityEngine;

namespace Connect2048.Behaviours
{
    public class SpawnControllerBehaviourScript:MonoBehaviour
    {
        public static event System.Action OnPieceEntry;

        private void OnTriggerEnter2D(Collider2D other)
        {
            WhenTriggerEnter();
        }

        private void WhenTriggerEnter()
        {
            if (OnPieceEntry == null)
                return;

            OnPieceEntry();
        }
    }
}
