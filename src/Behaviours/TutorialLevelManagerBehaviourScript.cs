/*
 * Runs a scripted tutorial by overriding the level manager's start, initialize, tap and spawn
 * hooks. A step counter starting at 1 drives the flow. Step 1 spawns no initial pieces and two
 * partial ones. While the counter is 2, spawns are replaced by pieces set to Piece(4, 2). Each tap
 * advances the step and reports it through OnTutorialStepPass. When the count first passes
 * tutorialSteps, partial spawning is restored, the hand fades and OnTutorialEnds fires. WhenAwake
 * saves the original spawn amounts for that restore.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Connect2048.Src;
using Connect2048.Behaviours;
using DG.Tweening;

namespace Connect2048.Behaviours
{
    public class TutorialLevelManagerBehaviourScript : LevelManagerBehaviourScript
    {
        public static event System.Action<int, string> OnTutorialStepPass;

        public static event System.Action OnTutorialEnds;

        [SerializeField]
        private int tutorialSteps;

        [SerializeField]
        private SpriteRenderer indicator;

        private int currentTutorialStep = 1;

        private int originalInitialAmount;
        private int originalPartialAmount;


        private void Awake()
        {
            WhenAwake();
        }

        private void AnimateHand()
        {

            // The hand moves half a unit up and back, one second each way, looping until HideHand
            // kills the tween.
            indicator.transform.DOMoveY(indicator.transform.position.y + 0.5f, 1).SetLoops(-1, LoopType.Yoyo);
        }

        private void HideHand()
        {
            indicator.transform.DOKill();
            indicator.DOFade(0, 1);
        }

        protected override void WhenAwake()
        {
            base.WhenAwake();

            originalInitialAmount = initialSpawn;
            originalPartialAmount = partialSpawn;

            AnimateHand();
        }

        protected override void OnStartGameHandler()
        {
            base.OnStartGameHandler();

            // Pieces already placed in the scene join the tracked list, each reset to Piece(2, 2).
            pieces.AddRange(FindObjectsOfType<PieceBehaviourScript>().Select(p => { p.SetPiece(new Piece(2, 2)); return p; }));
        }

        protected override void Initialize()
        {
            if (currentTutorialStep == 1)
            {
                initialSpawn = 0;
                partialSpawn = 2;

                OnTutorialStepPass?.Invoke(currentTutorialStep, "Tap the middle ball");

                
            }
            else
                initialSpawn = originalInitialAmount;

            base.Initialize();
        }

        protected override void OnPieceMouseUpHandler(PieceBehaviourScript centerPiece)
        {
            ++currentTutorialStep;
            
            if(currentTutorialStep <= tutorialSteps)
            {
                OnTutorialStepPass?.Invoke(currentTutorialStep, "Nice! The balls was MERGED,\n and new Balls appears.");

            }
            
            else if(currentTutorialStep == tutorialSteps+1)
            {
                partialSpawn = originalPartialAmount;

                HideHand();

                OnTutorialEnds?.Invoke();
            }
                base.OnPieceMouseUpHandler(centerPiece);
        }

        protected override void Spawn(ISpawner<PieceBehaviourScript> spawner, UnityEngine.Vector2 position)
        {
            if (currentTutorialStep == 2)
            {
                pieces.AddRange(spawner.Get(1).Select(f => { f.transform.position = position; f.SetPiece(new Piece(4, 2)); return f; }));

            }
            else
                base.Spawn(spawner, position);
        }
    }
}
