/*
 * Plays sound effects in response to static events from the level manager and the spawn trigger.
 * Awake adds two AudioSources to this object. One holds the pop clip and also plays the combo and
 * game-over clips as one-shots. The other holds the falling-balls clip and is played on each
 * refill. Every subscription made in WhenAwake is removed in OnDestroy.
 */
using UnityEngine;

namespace Connect2048.Behaviours
{
    public class SoundBoxBehaviourScript : MonoBehaviour
    {
        [Header("Clips")]
        [SerializeField]
        private AudioClip pop, gameOverClip, downBallsClip, combo;

        private AudioSource audioSourcePop, audioSourceOther;

        private void Awake()
        {
            audioSourcePop = gameObject.AddComponent<AudioSource>();
            audioSourcePop.clip = pop;

            // With a second source, Play for the refill clip does not restart or cut off the pop
            // source's own clip.
            audioSourceOther = gameObject.AddComponent<AudioSource>();
            audioSourceOther.clip = downBallsClip;

            WhenAwake();
        }

        private void OnDestroy()
        {
            WhenDestroy();
        }

        private void WhenAwake()
        {
            LevelManagerBehaviourScript.OnPlayStarted += OnPlayStartedHandler;
            LevelManagerBehaviourScript.OnEndGame += OnEndGameHandler;
            LevelManagerBehaviourScript.OnSpecialMerge += OnSpecialMerge;
            SpawnControllerBehaviourScript.OnPieceEntry += OnRefillHandler;
        }

        private void OnSpecialMerge(SpecialMerge specialMerge)
        {
            audioSourcePop.PlayOneShot(combo);
        }

        private void OnEndGameHandler(Src.GameResult result)
        {
            // Only a loss plays the game-over clip; a win plays nothing here.
            if (!result.Win)
                audioSourcePop.PlayOneShot(gameOverClip);
        }

        private void WhenDestroy()
        {
            SpawnControllerBehaviourScript.OnPieceEntry -= OnRefillHandler;
            LevelManagerBehaviourScript.OnPlayStarted -= OnPlayStartedHandler;
            LevelManagerBehaviourScript.OnEndGame -= OnEndGameHandler;
            LevelManagerBehaviourScript.OnSpecialMerge -= OnSpecialMerge;
        }

        private void OnPlayStartedHandler(Src.ConnectionState state)
        {
            audioSourcePop.Play();
        }

        private void OnRefillHandler()
        {
            audioSourceOther.Play();
        }


    }
}
