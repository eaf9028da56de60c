/*
 * Bundles a piece's Unity components, its Piece data and its colour so services and animators can
 * reach collider, physics body, sprite and label together. All values are set once in the
 * constructor and cannot be changed from outside.
 */
using TMPro;
using UnityEngine;

namespace Connect2048.Src
{
    public class PieceModel
    {
        public PieceModel(Collider2D collider, Rigidbody2D rigidbody2D, Piece piece, Color color,
            SpriteRenderer spriteRenderer, TextMeshPro textMeshPro)
        {
            Rigidbody2D = rigidbody2D;
            Collider = collider;
            Piece = piece;
            Color = color;
            SpriteRenderer = spriteRenderer;
            Text = textMeshPro;
        }

        public Collider2D Collider { get; private set; }
        public SpriteRenderer SpriteRenderer { get; private set; }
        public TextMeshPro Text { get; private set; }
        public Rigidbody2D Rigidbody2D { get; private set; }
        public Piece Piece { get; private set; }
        public Color Color { get; private set; }
    }
}
