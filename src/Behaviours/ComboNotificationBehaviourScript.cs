/*
 * Shows a floating label for each special merge reported by the level manager, giving the merge
 * name and how many balls it took in. A label starts at the source piece and flies to a spot set
 * as percentages of the camera's pixel rectangle while popping in. It then shrinks away and is
 * deactivated, which frees it for reuse from the pool. Ending the game stops and hides every
 * label.
 */
using System.Collections.Generic;
using System.Linq;
using Connect2048.Src;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Connect2048.Behaviours
{
    public class ComboNotificationBehaviourScript : MonoBehaviour
    {
        [SerializeField] private TextMeshPro comboTextPrefab;
        /// <summary>
        /// Percent of the camera's pixel height and width used as the label's target; with a
        /// 1920-pixel-tall view and heightPercent 80, the target row is pixel 1536.
        /// </summary>
        [SerializeField] [Range(1, 100)] private float heightPercent;
        [SerializeField] [Range(1, 100)] private float widthPercent;
        private Vector2 finalPosition;

        private void Awake()
        {
            WhenAwake();
        }

        private void Animate(Vector2 start, string text)
        {
            var textMesh = CreateText();

            textMesh.transform.position = start;
            textMesh.transform.localScale = Vector2.one;
            textMesh.text = text;

            var pixelLocation = new Vector2(Camera.main.pixelRect.width * widthPercent / 100,
                Camera.main.pixelRect.height * heightPercent / 100);

            finalPosition = Camera.main.ScreenToWorldPoint(pixelLocation);

            // Targeting the text mesh lets DOTween.Kill(text) in the end-game handler stop this
            // sequence. Timeline: one second of movement with a bounce-in scale running alongside,
            // then one second shrinking to zero, then deactivation.
            var sequence = DOTween.Sequence().SetTarget(textMesh);

            sequence.Append(
                textMesh.transform.DOMove(finalPosition, 1f)
                    .SetEase(Ease.InOutCirc)
            );

            sequence.Join(
                textMesh.transform.DOScale(Vector2.zero, 1f).From()
                    .SetEase(Ease.OutBounce)
            );

            sequence.Append(
                textMesh.transform.DOScale(Vector2.zero, 1f)
                    .SetEase(Ease.InElastic)
            );

            sequence.OnComplete(() => { textMesh.gameObject.SetActive(false); });
        }

        private TextMeshPro CreateText()
        {
            // Reuses any inactive label before instantiating a new one; adding an already pooled
            // label to the set changes nothing.
            var found = pool.FirstOrDefault(f => f.gameObject.activeSelf == false) ?? Instantiate(comboTextPrefab);

            pool.Add(found);

            found.gameObject.SetActive(true);

            return found;
        }

        private HashSet<TextMeshPro> pool = new HashSet<TextMeshPro>();
        
        private void WhenAwake()
        {
            LevelManagerBehaviourScript.OnSpecialMerge += OnSpecialMergeHandler;
            LevelManagerBehaviourScript.OnEndGame += OnEndGameHandler;
        }

        private void OnEndGameHandler(GameResult result)
        {
            foreach (var text in pool)
            {
                DOTween.Kill(text);
                text.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            LevelManagerBehaviourScript.OnSpecialMerge -= OnSpecialMergeHandler;
            LevelManagerBehaviourScript.OnEndGame -= OnEndGameHandler;
        }

        private void OnSpecialMergeHandler(SpecialMerge specialMerge)
        {
            var text = $"{specialMerge.Name} merge\n {specialMerge.State.Destinations.Count} balls";

            Animate(specialMerge.State.Source.Collider.transform.position, text);
        }
    }
}
