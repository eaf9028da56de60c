/*
 * Drives the heads-up panels: a start panel, an in-game score panel and a game-over panel, plus a
 * line of tutorial and hint text. Pressing start slides the current panel up off screen and then
 * shows the in-game panel, and score updates arrive from the level manager after each play. When
 * the game ends, the game-over panel slides to the position the start panel had at Awake. Start
 * and restart presses are re-raised as static events for other components, and the subscriptions
 * made in Awake are removed in OnDestroy.
 */
using System;
using Connect2048.Src;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

namespace Connect2048.Behaviours
{
    public class InGameHUDBehaviourScript : MonoBehaviour
    {
        [SerializeField] private Text scoreText = null;
        [SerializeField] private GameObject startGameHud = null;
        [SerializeField] private GameObject inGameHud = null;
        [SerializeField] private GameObject gameOverHud = null;
        [SerializeField] private TextMeshProUGUI tutorialText;

        /// <summary>
        /// Panel that ExitCurrentGameHUD slides away and IntroCurrentGameHUD brings in; starts as
        /// the start panel and becomes the game-over panel when the game ends.
        /// </summary>
        private GameObject currentGameHUD;

        public static event Action OnButtonStartClicked;
        public static event Action OnButtonRestartClicked;

        /// <summary>
        /// Captured from the start panel in Awake and reused as the resting spot for the game-over
        /// panel.
        /// </summary>
        private Vector3 centerPosition;
        private Sequence comboTween;
        

        private void Awake()
        {
            WhenAwake();
            tutorialText.gameObject.SetActive(false);

            if (inGameHud != null)
                inGameHud.SetActive(false);

            currentGameHUD = startGameHud;
            centerPosition = startGameHud.transform.position;
        }

        private void OnDestroy()
        {
            WhenDestroy();
        }

        public void ButtonStartAction()
        {
            ExitCurrentGameHUD();
            OnStartButtonClicked();
        }
        
        

        public void RestartAction()
        {
            WhenRestartActionPerformed();
        }

        private void ExitCurrentGameHUD()
        {
            if (currentGameHUD == null) return;

            // Offsets the panel upward by Screen.height; the in-game panel is only shown once this
            // 0.8 second move completes.
            currentGameHUD.transform.DOMove(
                currentGameHUD.transform.position + new Vector3(0, Screen.height, 0), 0.8f
            ).SetEase(Ease.InCubic).OnComplete(() =>
            {
                if (inGameHud == null) return;
                inGameHud.SetActive(true);
            });
        }

        private void IntroCurrentGameHUD()
        {
            currentGameHUD.transform.DOMove(centerPosition, 0.8f);
        }

        private void SetScoreText(string score)
        {
            // Zero-pads to four characters: a score of 7 shows as 0007, while 12345 is left
            // unchanged.
            scoreText.text = score.PadLeft(4, '0');
        }

        private void ShowGameOverHUD()
        {
            currentGameHUD = gameOverHud;
            SetScoreText("0");
            inGameHud.SetActive(false);
            IntroCurrentGameHUD();
        }

        private void WhenAwake()
        {
            LevelManagerBehaviourScript.OnPlayEnded += OnPlayEndedHandler;
            LevelManagerBehaviourScript.OnEndGame += OnEndGameHandler;
            TutorialLevelManagerBehaviourScript.OnTutorialStepPass += OnTutorial;
            TutorialLevelManagerBehaviourScript.OnTutorialEnds += OnTutorialEnds;
            LevelManagerBehaviourScript.OnThereNoConnections += OnThereNoConnections;
        }

        private void OnThereNoConnections()
        {
            tutorialText.text = "There no possibles connections.";
            tutorialText.gameObject.SetActive(true);
            tutorialText.color = Color.white;

            // Fades the text in from transparent over 1.5 seconds, then back out over 1.5 seconds,
            // then hides it.
            var sequence = DOTween.Sequence();
            sequence.Append(tutorialText.DOFade(0, 1.5f).From());
            sequence.Append(tutorialText.DOFade(0, 1.5f));
            sequence.OnComplete(() => { tutorialText.gameObject.SetActive(false); });
        }

        private void WhenDestroy()
        {
            LevelManagerBehaviourScript.OnThereNoConnections -= OnThereNoConnections;
            TutorialLevelManagerBehaviourScript.OnTutorialStepPass -= OnTutorial;
            TutorialLevelManagerBehaviourScript.OnTutorialEnds -= OnTutorialEnds;
            LevelManagerBehaviourScript.OnPlayEnded -= OnPlayEndedHandler;
            LevelManagerBehaviourScript.OnEndGame -= OnEndGameHandler;
        }

        private void OnTutorialEnds()
        {
            // Fades the tutorial text out over one second before hiding it.
            tutorialText.DOFade(0, 1f).onComplete = () => { tutorialText.gameObject.SetActive(false); };
        }

        private void OnTutorial(int step, string text)
        {
            tutorialText.gameObject.SetActive(true);
            tutorialText.text = text;
        }

        private void WhenRestartActionPerformed()
        {
            // Listeners are notified before the score display is cleared to 0000.
            if (OnButtonRestartClicked != null)
                OnButtonRestartClicked();
            SetScoreText("0");
        }

        private void OnEndGameHandler(GameResult result)
        {
            ShowGameOverHUD();
        }

        private void OnStartButtonClicked()
        {
            if (OnButtonStartClicked == null) return;
            OnButtonStartClicked();
        }

        private void OnPlayEndedHandler(PlayResult result)
        {
            SetScoreText(result.Score.ToString());
        }
    }
}
