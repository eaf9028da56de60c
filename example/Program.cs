// The start. It does Unity's part for the game's scripts and no more: builds the main or the tutorial
// scene as a scene file would, then plays the commands read from standard input (start, tap N,
// restart), running 3 seconds of frames after each and printing the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Connect2048.Behaviours;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Connect2048.Example
{
    /// <summary>
    /// The objects of a built scene that the player clicks and reads.
    /// </summary>
    public class Scene
    {
        public InGameHUDBehaviourScript Hud;
        public LevelManagerBehaviourScript Level;
        public GameObject StartPanel, InGamePanel, GameOverPanel;
        public Text Score, FinalScore, BestScore;
        public Button Restart;
        public TextMeshProUGUI Message;
        public SpriteRenderer Hand;
        public List<PieceBehaviourScript> Shown = new List<PieceBehaviourScript>();
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var scene = Build(args.Contains("--tutorial"));
            Console.WriteLine(Show(scene));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "") continue;
                Console.WriteLine("> " + line.Trim());
                Command(scene, line);
                Run(3);
                Console.WriteLine(Show(scene));
            }
        }

        /// <summary>
        /// Builds the scene: makes its objects, sets their serialized fields and sends each one Awake.
        /// </summary>
        public static Scene Build(bool tutorial)
        {
            PlayerLoop.Reset();
            var scene = new Scene();

            Set(Add<Camera>("Main Camera").gameObject.AddComponent<CameraBehaviourScript>(), "gameOverOffset", new Vector3(0, 12, 0));

            scene.StartPanel = new GameObject("start panel");
            scene.InGamePanel = new GameObject("in-game panel");
            scene.GameOverPanel = new GameObject("game-over panel");
            scene.GameOverPanel.transform.position = new Vector3(0, -Screen.height, 0);
            scene.Score = Add<Text>("score", scene.InGamePanel);
            scene.Message = Add<TextMeshProUGUI>("message");
            scene.Hud = Add<InGameHUDBehaviourScript>("HUD");
            Set(scene.Hud, "scoreText", scene.Score);
            Set(scene.Hud, "startGameHud", scene.StartPanel);
            Set(scene.Hud, "inGameHud", scene.InGamePanel);
            Set(scene.Hud, "gameOverHud", scene.GameOverPanel);
            Set(scene.Hud, "tutorialText", scene.Message);

            scene.FinalScore = Add<Text>("final score", scene.GameOverPanel);
            scene.BestScore = Add<Text>("best score", scene.GameOverPanel);
            scene.Restart = Add<Button>("restart", scene.GameOverPanel);
            var gameOver = Add<GameOverUiBehaviour>("game-over UI", scene.GameOverPanel);
            Set(gameOver, "ScoreTextContainer", scene.FinalScore);
            Set(gameOver, "BestScoreTextContainer", scene.BestScore);
            Set(gameOver, "restartButton", scene.Restart);

            var combo = Add<ComboNotificationBehaviourScript>("combo notification");
            Set(combo, "comboTextPrefab", Prefab<TextMeshPro>("combo text"));
            Set(combo, "heightPercent", 80f);
            Set(combo, "widthPercent", 50f);
            Set(Add<ParticleExplosionEffectSpawnerBehaviourScript>("particles"), "particlePrefab", Prefab<ParticleSystem>("burst"));
            var sound = Add<SoundBoxBehaviourScript>("sound box");
            foreach (var clip in new[] { "pop", "gameOverClip", "downBallsClip", "combo" })
                Set(sound, clip, new AudioClip { name = clip });

            var trigger = Add<CircleCollider2D>("spawn trigger");
            trigger.isTrigger = true;
            trigger.radius = 6;
            trigger.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            trigger.gameObject.AddComponent<SpawnControllerBehaviourScript>();
            Add<FacebookConnectBehaviourScript>("facebook");

            var ball = Prefab<PieceBehaviourScript>("ball");
            ball.gameObject.AddComponent<CircleCollider2D>();
            ball.gameObject.AddComponent<Rigidbody2D>();
            ball.gameObject.AddComponent<SpriteRenderer>();
            Add<TextMeshPro>("value", ball.gameObject);
            Set(ball, "colors", new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.4f), new Color(0.3f, 0.5f, 0.9f), new Color(0.9f, 0.8f, 0.2f) });

            LevelManagerBehaviourScript level = tutorial
                ? Add<TutorialLevelManagerBehaviourScript>("level manager")
                : Add<LevelManagerBehaviourScript>("level manager");
            scene.Level = level;
            Set(level, "piecePrefab", ball);
            Set(level, "spawnArea", tutorial ? new Rect(-2, -2, 4, 4) : new Rect(-3, -4, 6, 8));
            Set(level, "initialSpawn", 10);
            Set(level, "partialSpawn", 1);
            Set(level, "specialMergeAmount", 4);
            if (tutorial)
            {
                scene.Hand = Add<SpriteRenderer>("hand");
                scene.Hand.transform.position = new Vector3(0.5f, -1, 0);
                Set(level, "tutorialSteps", 2);
                Set(level, "indicator", scene.Hand);
            }

            foreach (var t in Object.FindObjectsOfType<Transform>())
                t.gameObject.SendMessage("Awake");

            // The tutorial's board: three balls in a row.
            if (tutorial)
                foreach (var x in new[] { -1.2f, 0, 1.2f })
                    Object.Instantiate(ball, new Vector3(x, 0, 0), Quaternion.identity);

            return scene;
        }

        /// <summary>
        /// Sets a serialized field, of any access, as loading the scene does.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var type = target.GetType();
            while (type.GetField(field, any) == null)
                type = type.BaseType;
            type.GetField(field, any).SetValue(target, value);
        }

        /// <summary>
        /// Clicks as the player does: start, tap N (as numbered on the last screen) or restart.
        /// </summary>
        public static void Command(Scene scene, string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words[0] == "start")
                scene.Hud.ButtonStartAction();
            else if (words[0] == "restart" && scene.Restart.interactable)
            {
                // The restart button is wired in the scene to these two actions.
                scene.Hud.RestartAction();
                scene.Hud.ButtonStartAction();
            }
            else if (words[0] == "tap" && words.Length == 2 && int.TryParse(words[1], out var n) && n >= 1 && n <= scene.Shown.Count)
                scene.Shown[n - 1].gameObject.SendMessage("OnMouseUp");
            else if (words[0] == "tap")
                Console.WriteLine("there is no such ball");
            else if (words[0] != "restart")
                Console.WriteLine("commands: start, tap N, restart");
        }

        /// <summary>
        /// Runs the engine's frames, 60 a second, printing each message, burst and button state as it appears.
        /// </summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < seconds * 60; i++)
            {
                PlayerLoop.Step(1f / 60);
                var now = Appearing();
                foreach (var line in now.Except(shown))
                    Console.WriteLine(line);
                shown = now;
            }
        }

        /// <summary>
        /// The texts on screen that belong to no ball: tutorial, "no connections" and combo texts.
        /// </summary>
        public static IEnumerable<TMP_Text> Messages() =>
            Object.FindObjectsOfType<TMP_Text>().Where(t => t.transform.parent == null);

        private static List<string> shown = new List<string>();

        private static List<string> Appearing() =>
            Messages().Select(t => $"[message] {t.text.Replace("\n", " ")}")
                .Concat(Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying)
                    .Select(p => $"[burst] at {(Vector2)p.transform.position} in {p.main.startColor}"))
                .Concat(Object.FindObjectsOfType<Button>().Select(b => $"[button] {b.gameObject.name} {(b.interactable ? "enabled" : "locked")}"))
                .ToList();

        public static string Show(Scene scene)
        {
            var lines = new List<string>();
            scene.Shown = Object.FindObjectsOfType<PieceBehaviourScript>().ToList();
            for (var i = 0; i < scene.Shown.Count; i++)
                lines.Add($"ball {i + 1}: {scene.Shown[i].GetComponentInChildren<TextMeshPro>().text} at {(Vector2)scene.Shown[i].transform.position}");
            lines.Add($"score: {scene.Score.text}");
            foreach (var text in Messages())
                lines.Add($"message: {text.text.Replace("\n", " ")} (alpha {text.color.a:0.0})");
            if (scene.Hand)
                lines.Add($"hand at {(Vector2)scene.Hand.transform.position} (alpha {scene.Hand.color.a:0.0})");
            foreach (var panel in new[] { scene.StartPanel, scene.InGamePanel, scene.GameOverPanel })
                if (OnScreen(panel))
                    lines.Add("on screen: " + panel.name);
            if (OnScreen(scene.GameOverPanel))
                lines.Add($"game over: score {scene.FinalScore.text}, best {scene.BestScore.text}, restart {(scene.Restart.interactable ? "enabled" : "locked")}");
            return string.Join("\n", lines) + "\n";
        }

        /// <summary>
        /// A panel is on screen when it is shown and has slid to the centre.
        /// </summary>
        public static bool OnScreen(GameObject panel) => panel.activeSelf && Math.Abs(panel.transform.position.y) < 1;

        private static T Add<T>(string name, GameObject parent = null) where T : Component, new()
        {
            var g = new GameObject(name);
            if (parent) g.transform.parent = parent.transform;
            return g.AddComponent<T>();
        }

        /// <summary>
        /// A prefab: kept out of the scene until instantiated.
        /// </summary>
        private static T Prefab<T>(string name) where T : Component, new()
        {
            var prefab = Add<T>(name);
            prefab.gameObject.SetActive(false);
            return prefab;
        }
    }
}
