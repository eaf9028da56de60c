/*
 * Fills the game-over panel with the final score and best score when the game ends. Its restart
 * button stays disabled until the camera reports that its game-over view is ready. Event handlers
 * are attached in Awake and removed in OnDestroy.
 */
using Connect2048.Src;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Connect2048.Behaviours
{
    public class GameOverUiBehaviour : MonoBehaviour
    {
        [SerializeField] private Text ScoreTextContainer = null;
        [SerializeField] private Text BestScoreTextContainer = null;
        [SerializeField] private Button restartButton = null;

        public IStorage storage;

        private void Awake()
        {
            WhenAwake();
            restartButton.interactable = false;
        }

        private void OnDestroy()
        {
            WhenDestroy();
        }

        private void SetScoreText(string txt)
        {
            ScoreTextContainer.text = txt;
        }

        private void SetBestScoreText(string txt)
        {
            BestScoreTextContainer.text = txt;
        }

        /// <summary>
        /// Called on every end-game event, so the button is locked again each time a game ends, not
        /// only at start-up.
        /// </summary>
        private void Reset()
        {
            restartButton.interactable = false;
        }

        private void WhenAwake()
        {
            LevelManagerBehaviourScript.OnEndGame += OnEndGameHandler;
            CameraBehaviourScript.OnCameraGameOverReady += OnCameraGameOverReadyHandler;
        }

        private void OnCameraGameOverReadyHandler()
        {
            restartButton.interactable = true;
        }

        private void WhenDestroy()
        {
            LevelManagerBehaviourScript.OnEndGame -= OnEndGameHandler;
            CameraBehaviourScript.OnCameraGameOverReady -= OnCameraGameOverReadyHandler;
        }

        /// <summary>
        /// Scores come from the GameResult; a result built without a highscore shows 0 as best.
        /// </summary>
        private void OnEndGameHandler(GameResult result)
        {
            Reset();
            SetScoreText(result.Score.ToString());
            SetBestScoreText(result.Highscore.ToString());
        }
    }
}
