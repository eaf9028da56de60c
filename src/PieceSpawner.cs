using System.Collections.Generic;
using System.Linq;
using Connect2048.Behaviours;
using UnityEngine;

namespace Connect2048.Src
{
    /// <summary>
    /// Hands out balls of value 2 or 4, reusing hidden balls it made before instead of creating new
    /// ones.
    /// </summary>
    public class PieceSpawner : ISpawner<PieceBehaviourScript>
    {
        private PieceBehaviourScript prefab;
        private HashSet<PieceBehaviourScript> pool = new HashSet<PieceBehaviourScript>();

        public PieceSpawner(PieceBehaviourScript prefab)
        {
            this.prefab = prefab;
        }

        public IEnumerable<PieceBehaviourScript> Get(int amount)
        {
            for (var i = 0; i < amount; i++)
            {
                var found = pool.FirstOrDefault(f => f.gameObject.activeSelf == false) ?? Object.Instantiate(prefab);

                pool.Add(found);

                found.gameObject.SetActive(true);
                // A merge left the ball without collider and behind the others.
                found.GetComponent<Collider2D>().enabled = true;
                found.GetComponent<SpriteRenderer>().sortingOrder = 0;
                found.SetPiece(new Piece(Random.Range(1, 3) * 2, 2));

                yield return found;
            }
        }
    }
}
