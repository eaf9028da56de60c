using System;
using Connect2048.Src;
using TMPro;
using UnityEngine;

namespace Connect2048.Behaviours
{
    /// <summary>
    /// One ball: shows its Piece in the colour of its level and reports taps.
    /// </summary>
    public class PieceBehaviourScript : MonoBehaviour
    {
        public static event Action<PieceBehaviourScript> OnPieceMouseUp;

        [SerializeField] private Color[] colors;

        public PieceModel Model { get; private set; }

        public void SetPiece(Piece piece)
        {
            var color = colors[piece.Level % colors.Length];

            Model = new PieceModel(GetComponent<Collider2D>(), GetComponent<Rigidbody2D>(), piece, color,
                GetComponent<SpriteRenderer>(), GetComponentInChildren<TextMeshPro>());

            Model.SpriteRenderer.color = color;
            Model.Text.text = piece.Value.ToString();
        }

        private void OnMouseUp()
        {
            WhenMouseUp();
        }

        private void WhenMouseUp()
        {
            if (OnPieceMouseUp == null)
                return;

            OnPieceMouseUp(this);
        }
    }
}
