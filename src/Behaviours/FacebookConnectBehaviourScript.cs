/*
 * Sends game-end and new-high-score notifications from the level manager's static events to an
 * IFacebook instance as named events. Awake creates and initializes that instance, then subscribes
 * both handlers, and OnDestroy removes them.
 */
using UnityEngine;
using Connect2048.Src;

namespace Connect2048.Behaviours
{
    public class FacebookConnectBehaviourScript : MonoBehaviour
    {
        private IFacebook facebook;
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
            facebook = new UnityFacebook();
            facebook.Init(null, null);

            LevelManagerBehaviourScript.OnEndGame += OnEndGameHandler;
            LevelManagerBehaviourScript.OnHiscoreAchieved += OnHighscoreHandler;

        }

        private void OnHighscoreHandler(int score)
        {
            facebook.SendEvent("Highscore ", score, new System.Collections.Generic.Dictionary<string, object> { { "highscore ", score} });
        }


        private void OnEndGameHandler(GameResult result)
        {
            // The score goes out both as the event value and in the parameter map, next to the win
            // flag.
            facebook.SendEvent("Score", result.Score, new System.Collections.Generic.Dictionary<string, object>() { { "score", result.Score }, { "win", result.Win } });
        }

        private void WhenDestroy()
        {
            // These removals must match the subscriptions in WhenAwake, or the static events keep
            // calling into a destroyed component.
            LevelManagerBehaviourScript.OnEndGame -= OnEndGameHandler;
            LevelManagerBehaviourScript.OnHiscoreAchieved -= OnHighscoreHandler;
        }





    }
}
