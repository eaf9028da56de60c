/*
 * Animates one play as a coroutine: the source piece flashes white and punch-scales, while each
 * destination piece slides onto the source and is then deactivated. Execute resumes its caller
 * once the 0.1 second colour flash ends, so the punch and slides may still be running.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Connect2048.Src
{
    public class PlayAnimator : IAnimator
    {
        private ConnectionState connection;

        public PlayAnimator(ConnectionState connectionState)
        {
            connection = connectionState;
        }

        public IEnumerator Execute()
        {
            var running = true;
            var sourceObject = connection.Source.Collider.gameObject;
            var scaleForce = IsSuper() ? 2 : 1;

            // Any tween still running on the source from an earlier play is stopped first; the
            // transform and sprite tweens are completed so their end values are applied.
            DOTween.Kill(sourceObject.transform, true);
            DOTween.Kill(connection.Source.SpriteRenderer, true);
            DOTween.Kill(connection.Source.Text);

            var tweenScale = sourceObject.transform.DOPunchScale(Vector3.one, 0.4f, 15).OnStart(() =>
            {
                connection.Source.SpriteRenderer.sortingOrder = 0;
                sourceObject.transform.localScale = Vector2.one;
                // The body is held static during the punch so physics does not move it, and is
                // made dynamic again when the punch completes.
                connection.Source.Rigidbody2D.bodyType = RigidbodyType2D.Static;
            });

            tweenScale.onComplete = () =>
            {
                sourceObject.transform.localScale = Vector2.one;
                connection.Source.Rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            };

            var originalColor = connection.Source.Color;

            connection.Source.SpriteRenderer.DOColor(Color.white, 0.1f).onComplete = () => { running = false; };

            connection.Source.Text.DOColor(Color.black, 0.1f).onComplete = () =>
            {
                connection.Source.Text.DOColor(Color.white, 0.1f);
            };

            foreach (var piece in connection.Destinations)
            {
                piece.Collider.transform.DOMove(connection.Source.Collider.transform.position, 0.2f).OnStart(() =>
                {
                    // Sliding pieces are drawn behind the source and stop colliding while they
                    // move.
                    piece.SpriteRenderer.sortingOrder = -1;
                    piece.Collider.enabled = false;
                    piece.SpriteRenderer.color = Color.white;
                }).OnComplete(() =>
                {
                    piece.Collider.gameObject.SetActive(false);
                });
            }

            yield return new WaitWhile(() => running);
        }

        private bool IsSuper()
        {
            return connection.Source.Piece.Value > 32;
        }
    }
}
