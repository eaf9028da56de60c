using System;
using Connect2048.Src;
using DG.Tweening;
using UnityEngine;

namespace Connect2048.Behaviours
{
    /// <summary>
    /// Moves to the game-over view when a game ends and reports when it is there; moves back on
    /// restart.
    /// </summary>
    public class CameraBehaviourScript : MonoBehaviour
    {
        public static event Action OnCameraGameOverReady;

        [SerializeField] private Vector3 gameOverOffset;

        private Vector3 startPosition;

        private void Awake()
        {
            WhenAwake();
        }

        private void OnDestroy()
        {
            WhenDestroy();
        }

        private void WhenAwake()
        {
            startPosition = transform.position;

            LevelManagerBehaviourScript.OnEndGame += OnEndGameHandler;
            InGameHUDBehaviourScript.OnButtonRestartClicked += OnButtonRestartClickedHandler;
        }

        private void WhenDestroy()
        {
            LevelManagerBehaviourScript.OnEndGame -= OnEndGameHandler;
            InGameHUDBehaviourScript.OnButtonRestartClicked -= OnButtonRestartClickedHandler;
        }

        private void OnEndGameHandler(GameResult result)
        {
            transform.DOMove(startPosition + gameOverOffset, 1f).OnComplete(() => OnCameraGameOverReady?.Invoke());
        }

        private void OnButtonRestartClickedHandler()
        {
            transform.DOMove(startPosition, 1f);
        }
    }
}
