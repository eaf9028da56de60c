/*
 * Finds pieces that can join a selected piece (same Piece, active, a collider gap under 3 and a
 * clear line to it) and returns them as destinations in a ConnectionState.
 */
using System.Linq;
using Connect2048.Behaviours;
using UnityEngine;

namespace Connect2048.Src
{
    public class ConnectPiecesService : IGameplayExecuter
    {
        private System.Collections.Generic.List<PieceModel> pieces;
        private PieceModel pieceSelected;

        public ConnectPiecesService(PieceModel selected, System.Collections.Generic.List<PieceModel> pieces)
        {
            this.pieces = pieces;
            pieceSelected = selected;
        }

        public ConnectionState Execute()
        {
            var destinations = pieces.Where(p => p.Piece == pieceSelected.Piece
                                                 && p.Collider.gameObject.activeSelf
                                                 && p.Collider.Distance(pieceSelected.Collider).distance < 3)
                .Where(p =>
                {
                    // The candidate is moved to Ignore Raycast so the linecast starting inside it
                    // does not hit it; afterwards it is put on Default, whatever layer it had
                    // before.
                    p.Collider.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

                    var hit = Physics2D.Linecast(
                        p.Collider.transform.position,
                        pieceSelected.Collider.transform.position,
                        LayerMask.GetMask("Default")
                    );

                    p.Collider.gameObject.layer = LayerMask.NameToLayer("Default");

                    if (hit)
                    {
                        var piece = hit.collider.GetComponent<PieceBehaviourScript>();

                        if (piece)
                        {
                            // Kept only when the first Default-layer collider on the line is the
                            // selected piece, so any other piece in between blocks the link.
                            return piece.gameObject == pieceSelected.Collider.gameObject;
                        }
                    }

                    return false;
                }).ToList();

            return new ConnectionState(pieceSelected, destinations);
        }
    }
}
