/*
 * Plays the game's example scene through xUnit and checks the rules beneath it. Each test builds a
 * scene with Program.Build, sends it commands such as "start" or "restart", advances it with
 * Program.Run and reads panels, ball texts, score fields and console output. Sounds and Facebook
 * events are checked as console lines, so the console is redirected into a per-test writer.
 * Helpers lay a chosen board over the spawned balls and tap a ball by sending it OnMouseUp.
 */
using System;
using System.IO;
using System.Linq;
using Connect2048.Behaviours;
using Connect2048.Example;
using Connect2048.Src;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in and the game's events are static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Connect2048.Tests
{
    /// <summary>
    /// What the game does, played through the example's scene, and the rules it rests on.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Collects everything the game writes to the console; some tests clear it so that only
        /// what follows is searched or counted.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private Scene scene;

        public GameTests()
        {
            // xUnit makes a new instance per test, so each test takes over the console; this works
            // only because parallel runs are disabled for the assembly.
            Console.SetOut(output);
        }

        /// <summary>
        /// Three seconds of running lets the start panel slide off and the balls land before a test
        /// lays its own board.
        /// </summary>
        private void Start(bool tutorial = false)
        {
            scene = Program.Build(tutorial);
            Program.Command(scene, "start");
            Program.Run(3);
        }

        /// <summary>
        /// Unity's FindObjectsOfType returns only active objects, so balls hidden by Board or taken
        /// by a merge are not counted.
        /// </summary>
        private static PieceBehaviourScript[] Balls() => Object.FindObjectsOfType<PieceBehaviourScript>();

        /// <summary>
        /// The shown number comes from the ball's child TextMeshPro, so values are compared as
        /// strings.
        /// </summary>
        private static string Value(PieceBehaviourScript ball) => ball.GetComponentInChildren<TextMeshPro>().text;

        /// <summary>
        /// An empty string means no message is on screen.
        /// </summary>
        private static string Messages() => string.Join("|", Program.Messages().Select(t => t.text));

        /// <summary>Lays the given balls on the board, hiding the others.</summary>
        private static PieceBehaviourScript[] Board(params (int value, float x, float y)[] balls)
        {
            // The spawned balls are reused in their found order: the first balls.Length take the
            // given value and position, and the rest are deactivated. For example, Board((2, 0,
            // 0), (2, 1.2f, 0)) leaves two 2s 1.2 apart and hides the other eight of the ten.
            var all = Balls();
            for (var i = 0; i < all.Length; i++)
            {
                if (i < balls.Length)
                {
                    // Every laid piece gets id 2; Piece equality needs both value and id.
                    all[i].SetPiece(new Piece(balls[i].value, 2));
                    all[i].transform.position = new Vector3(balls[i].x, balls[i].y, 0);
                }
                else
                    all[i].gameObject.SetActive(false);
            }
            // Take tolerates fewer spawned balls than requested and returns those that exist.
            return all.Take(balls.Length).ToArray();
        }

        /// <summary>
        /// SendMessage calls the ball's OnMouseUp handler directly, as a click would.
        /// </summary>
        private static void Tap(PieceBehaviourScript ball) => ball.gameObject.SendMessage("OnMouseUp");

        /// <summary>Ends the game lost, with a score of twice value, and waits till the camera is there.</summary>
        private void EndGame(int value)
        {
            // With partialSpawn at 0 nothing refills, so after the two equal balls merge only one
            // ball is left and no connection remains. EndGame(4) thus scores 4 + 4 = 8.
            Program.Set(scene.Level, "partialSpawn", 0);
            Tap(Board((value, 0, 0), (value, 1.2f, 0))[0]);
            Program.Run(3);
        }

        [Fact]
        public void StartingSlidesTheStartPanelOffAndLaysTheBalls()
        {
            Start();

            Assert.False(Program.OnScreen(scene.StartPanel));
            Assert.True(Program.OnScreen(scene.InGamePanel));
            Assert.Equal(10, Balls().Length);
        }

        [Fact]
        public void TappingMergesTheConnectedBallsIntoTheTappedOne()
        {
            // A scene loaded before, as on a reload: its destroyed particle spawner must not answer the play.
            Program.Build(false);
            Start();
            var balls = Board((2, 0, 0), (2, 1.2f, 0), (8, -1.2f, 0));
            // The color is read before the tap because the merge's particles are expected to carry
            // it.
            var color = balls[0].Model.Color;

            Tap(balls[0]);
            Program.Run(3);

            // The two 2s merge into a score of 4; the 8 has a different value and stays out.
            Assert.Equal("0004", scene.Score.text);
            Assert.False(balls[1].gameObject.activeSelf);
            // The consumed ball is moved onto the tapped ball at x = 0.
            Assert.Equal(0, balls[1].transform.position.x);
            Assert.Equal("0004", scene.Score.text);
            Assert.Equal(2 + 1, Balls().Length);
            Assert.Contains(color, Object.FindObjectsOfType<ParticleSystem>().Select(p => p.main.startColor));
            Assert.Contains("[sound] pop", output.ToString());
        }

        [Fact]
        public void ATapWithoutConnectionOrDuringAPlayChangesNothing()
        {
            Start();
            // The 4 has a different value and the 2 at x = 5 is too far, so the tap finds no
            // connection.
            var balls = Board((2, 0, 0), (4, 1.2f, 0), (2, 5, 0));
            Tap(balls[0]);
            Program.Run(3);

            Assert.Equal(new[] { "2", "4", "2" }, Balls().Select(Value));
            Assert.Equal("", scene.Score.text);
            Assert.DoesNotContain("[sound] pop", output.ToString());

            balls = Board((2, 0, 0), (2, 1.2f, 0));
            Tap(balls[0]);
            // The second tap arrives while the first merge is still playing, so the score stays 4
            // instead of 8.
            Tap(balls[0]);
            Program.Run(3);

            Assert.Equal("0004", scene.Score.text);
        }

        [Fact]
        public void ASpecialMergeQuadruplesWithFloatingTextAndComboSound()
        {
            Start();
            // Five 2s form a plus shape around the tapped centre ball.
            var balls = Board((2, 0, 0), (2, 1.2f, 0), (2, -1.2f, 0), (2, 0, 1.2f), (2, 0, -1.2f));

            Tap(balls[0]);
            Program.Run(1);

            // The centre absorbs four 2s, giving 2 × 4 = 8.
            Assert.Equal("8", Value(balls[0]));
            Assert.Equal("Super merge\n 4 balls", Messages());
            Assert.Contains("[sound] combo", output.ToString());

            // On a reload the destroyed combo texts are left alone when the new scene's game ends.
            Start();
            EndGame(2);
            Assert.True(Program.OnScreen(scene.GameOverPanel));
        }

        [Fact]
        public void NoConnectionLeftShowsTheMessageAndEndsTheGameLost()
        {
            Start();
            Program.Set(scene.Level, "partialSpawn", 0);
            // After the merge the new 4 at the origin is far from the 4 at (3, 3), so no
            // connection is left.
            Tap(Board((2, 0, 0), (2, 1.2f, 0), (4, 3, 3))[0]);
            Program.Run(2);

            Assert.Equal("There no possibles connections.", Messages());
            Assert.True(Program.OnScreen(scene.GameOverPanel));
            Assert.Contains("[sound] gameOverClip", output.ToString());
        }

        [Fact]
        public void TheGameOverPanelUnlocksRestartOnlyWhenTheCameraIsThere()
        {
            Start();
            EndGame(2);
            Program.Command(scene, "restart");
            // Three seconds lets the second game start fully before the next board is laid.
            Program.Run(3);

            Tap(Board((2, 0, 0), (2, 1.2f, 0))[0]);
            // At 1.8 s the camera has not yet reached the panel, so restart is still locked and
            // the command below is ignored.
            Program.Run(1.8f);

            Assert.Equal("4", scene.FinalScore.text);
            Assert.Equal("4", scene.BestScore.text);
            Assert.False(scene.Restart.interactable);
            Program.Command(scene, "restart");
            Program.Run(0.5f);
            Assert.True(Program.OnScreen(scene.GameOverPanel));
            Assert.True(scene.Restart.interactable);
        }

        [Fact]
        public void TheBestScoreIsKeptBetweenGamesAndRaisedOnlyWhenBeaten()
        {
            Start();
            EndGame(4);
            // The first game's 8 beats no earlier best, so a highscore event is sent.
            Assert.Contains("[facebook] event \"Highscore \" value 8 highscore =8", output.ToString());

            Program.Command(scene, "restart");
            Program.Run(3);
            output.GetStringBuilder().Clear();
            // This game scores 4, below the kept best of 8.
            EndGame(2);

            Assert.Equal("4", scene.FinalScore.text);
            Assert.Equal("8", scene.BestScore.text);
            Assert.DoesNotContain("Highscore", output.ToString());
        }

        [Fact]
        public void RestartStartsANewGameFromTheGameOverPanel()
        {
            Start();
            EndGame(2);

            output.GetStringBuilder().Clear();
            Program.Command(scene, "restart");
            Program.Run(3);

            Assert.Equal(0, Camera.main.transform.position.y);
            Assert.False(Program.OnScreen(scene.GameOverPanel));
            Assert.True(Program.OnScreen(scene.InGamePanel));
            Assert.Equal(10, Balls().Length);
            // Splitting on the marker and subtracting one counts its occurrences; clearing the
            // output before the restart leaves only the new refill.
            Assert.Equal(10, output.ToString().Split("[sound] downBallsClip").Length - 1);
            Assert.Equal("0000", scene.Score.text);
        }

        [Fact]
        public void ReachingTwoThousandFortyEightWinsWithoutTheGameOverSound()
        {
            Start();
            // 1024 + 1024 makes 2048, the winning value.
            var balls = Board((1024, 0, 0), (1024, 1.2f, 0));

            Tap(balls[0]);
            Program.Run(3);

            Assert.Equal("2048", Value(balls[0]));
            Assert.True(Program.OnScreen(scene.GameOverPanel));
            Assert.Contains("win=True", output.ToString());
            Assert.DoesNotContain("gameOverClip", output.ToString());
        }

        [Fact]
        public void TheTutorialForcesTwosShowsItsStepsAndBobsTheHand()
        {
            Start(true);

            Assert.Equal(new[] { "2", "2", "2" }, Balls().Select(Value));
            Assert.Equal("Tap the middle ball", Messages());

            Tap(Balls()[1]);
            Program.Run(3);

            Assert.StartsWith("Nice!", Messages());
            Assert.Equal(new[] { "4", "4", "4" }, Balls().Select(Value));
            // The hand's height is sampled half a second apart; a change shows that it bobs.
            var y = scene.Hand.transform.position.y;
            Program.Run(0.5f);
            Assert.NotEqual(y, scene.Hand.transform.position.y);
        }

        [Fact]
        public void TheTutorialEndsAfterItsStepsRestoringTheRefillAndHidingHandAndText()
        {
            Start(true);
            Tap(Balls()[1]);
            Program.Run(3);

            // Merging two 2s finishes the tutorial's steps.
            Tap(Board((2, 0, 0), (2, 1.2f, 0))[0]);
            Program.Run(0.5f);
            var y = scene.Hand.transform.position.y;
            // The fade ends after 1 s, before the new board is judged.
            Program.Run(0.55f);

            Assert.Equal(1 + 1, Balls().Length);
            // After the fade the hand no longer moves, so its height matches the earlier sample.
            Assert.Equal(y, scene.Hand.transform.position.y);
            Assert.Equal(0, scene.Hand.color.a);
            Assert.Equal("", Messages());
        }

        [Fact]
        public void FacebookIsInitialisedAtStartAndEveryGameEndSendsTheScore()
        {
            // The activation is expected from Build alone, before any start command.
            scene = Program.Build(false);
            Assert.Contains("[facebook] app activated", output.ToString());

            Program.Command(scene, "start");
            Program.Run(3);
            EndGame(2);

            Assert.Contains("[facebook] event \"Score\" value 4 score=4, win=False", output.ToString());
        }

        [Fact]
        public void EveryBallEnteringTheSpawnAreaPlaysTheRefillSound()
        {
            Start();

            Assert.Equal(10, output.ToString().Split("[sound] downBallsClip").Length - 1);
        }

        [Fact]
        public void PieceLevelsHalveDownToOneAndEqualityNeedsValueAndId()
        {
            // Level counts halvings: 8 halves to 4, 2 and 1, giving level 3. Values of 0, 1 and 2
            // all give level 1.
            Assert.Equal(new[] { 1, 1, 1, 3 }, new[] { 0, 1, 2, 8 }.Select(v => new Piece(v, 2).Level));
            Assert.True(new Piece(8, 2) == new Piece(8, 2));
            Assert.True(new Piece(8, 2) != new Piece(8, 3));
        }

        [Fact]
        public void OnlyANearActiveSameValueBallInPlainSightConnects()
        {
            Start();
            var balls = Board((2, 0, 0), (2, -1.2f, 0), (2, 5, 0), (4, 1.2f, 0), (2, 2.4f, 0), (2, 0, -1.2f));
            balls[5].gameObject.SetActive(false);

            // The service is called directly. Only the 2 at -1.2 qualifies: the 2 at x = 5 is too
            // far, the 4 differs in value, the 2 at 2.4 lies behind the 4, and the ball below is
            // inactive.
            var state = new ConnectPiecesService(balls[0].Model, balls.Select(b => b.Model).ToList()).Execute();

            Assert.Equal(new[] { balls[1].Model }, state.Destinations);
        }
    }
}
