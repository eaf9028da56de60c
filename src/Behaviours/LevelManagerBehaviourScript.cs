using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Connect2048.Src;
using UnityEngine;

namespace Connect2048.Behaviours
{
    /// <summary>
    /// Runs a game: spawns balls, merges a tapped ball with the balls it connects to, keeps score and
    /// moves, and ends the game when a ball reaches 2048 or no connection is left.
    /// </summary>
    public class LevelManagerBehaviourScript : MonoBehaviour
    {
        public static event System.Action<ConnectionState> OnPlayStarted;
        public static event System.Action<PlayResult> OnPlayEnded;
        public static event System.Action<SpecialMerge> OnSpecialMerge;
        public static event System.Action<GameResult> OnEndGame;
        public static event System.Action<int> OnHiscoreAchieved;
        public static event System.Action OnThereNoConnections;

        [SerializeField] private PieceBehaviourScript piecePrefab;
        [SerializeField] private Rect spawnArea;
        [SerializeField] protected int initialSpawn;
        [SerializeField] protected int partialSpawn;
        [SerializeField] private int specialMergeAmount;

        protected List<PieceBehaviourScript> pieces = new List<PieceBehaviourScript>();

        private ISpawner<PieceBehaviourScript> spawner;
        private IStorage storage;
        private bool takingTaps;
        private int score;
        private int moves;

        private void Awake()
        {
            WhenAwake();
        }

        private void OnDestroy()
        {
            WhenDestroy();
        }

        protected virtual void WhenAwake()
        {
            spawner = new PieceSpawner(piecePrefab);
            storage = new PlayerPrefsStorage();

            InGameHUDBehaviourScript.OnButtonStartClicked += OnStartGameHandler;
            PieceBehaviourScript.OnPieceMouseUp += OnPieceMouseUpHandler;
        }

        private void WhenDestroy()
        {
            InGameHUDBehaviourScript.OnButtonStartClicked -= OnStartGameHandler;
            PieceBehaviourScript.OnPieceMouseUp -= OnPieceMouseUpHandler;
        }

        protected virtual void OnStartGameHandler()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            // The last game's balls are hidden, so the spawner hands them out again.
            foreach (var piece in pieces)
                piece.gameObject.SetActive(false);

            pieces.Clear();
            score = 0;
            moves = 0;

            SpawnRandomly(initialSpawn);

            takingTaps = true;
        }

        protected virtual void OnPieceMouseUpHandler(PieceBehaviourScript centerPiece)
        {
            // Taps count only between plays of a running game.
            if (!takingTaps) return;

            var state = Connect(centerPiece);

            if (state.Destinations.Count == 0) return;

            StartCoroutine(Play(centerPiece, state));
        }

        protected virtual void Spawn(ISpawner<PieceBehaviourScript> spawner, Vector2 position)
        {
            pieces.AddRange(spawner.Get(1).Select(f => { f.transform.position = position; return f; }));
        }

        private void SpawnRandomly(int amount)
        {
            for (var i = 0; i < amount; i++)
                Spawn(spawner, new Vector2(Random.Range(spawnArea.x, spawnArea.x + spawnArea.width),
                    Random.Range(spawnArea.y, spawnArea.y + spawnArea.height)));
        }

        private ConnectionState Connect(PieceBehaviourScript piece)
        {
            IGameplayExecuter executer = new ConnectPiecesService(piece.Model, pieces.Select(p => p.Model).ToList());

            return executer.Execute();
        }

        private IEnumerator Play(PieceBehaviourScript centerPiece, ConnectionState state)
        {
            takingTaps = false;
            OnPlayStarted?.Invoke(state);

            IAnimator animator = new PlayAnimator(state);
            yield return StartCoroutine(animator.Execute());

            pieces.RemoveAll(p => state.Destinations.Contains(p.Model));

            var special = state.Destinations.Count >= specialMergeAmount;
            centerPiece.SetPiece(state.Source.Piece.Multiply(special ? 4 : 2));

            if (special)
                OnSpecialMerge?.Invoke(new SpecialMerge("Super", state.Destinations.Count, 4, state));

            score += centerPiece.Model.Piece.Value;
            moves++;
            OnPlayEnded?.Invoke(new PlayResult(moves, score));

            SpawnRandomly(partialSpawn);

            // The new balls get a second to land before the board is judged.
            yield return new WaitForSeconds(1f);

            if (centerPiece.Model.Piece.Value >= 2048)
            {
                EndGame(true);
            }
            else if (!pieces.Any(p => Connect(p).Destinations.Count > 0))
            {
                OnThereNoConnections?.Invoke();
                EndGame(false);
            }
            else
            {
                takingTaps = true;
            }
        }

        private void EndGame(bool win)
        {
            if (score > storage.Highscore)
            {
                storage.Highscore = score;
                OnHiscoreAchieved?.Invoke(score);
            }

            OnEndGame?.Invoke(new GameResult(score, moves, win, storage.Highscore));
        }
    }
}
