/*
 * Plays the example game scene frame by frame through GameScene, with taps, key presses and waits,
 * and checks each game feature as a player meets it: starting, riding, jumping, scoring, losing,
 * continuing, pausing, gems, speed-ups, skins, pop-ups, sound, saved difficulty, camera, hiding
 * walls, screenshots and pooled effects. Each test begins with Load. Load deletes the saved
 * preferences file unless told to keep it, then loads a scene with gem and speed-up chances at
 * zero before applying the test's own config. The loaded scene is kept in the game field, which
 * every helper reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

using BendyRoad.Example;

using H.Games.BendyRoad;
using H.Games.BendyRoad.Cameras;
using H.Games.BendyRoad.Configs;
using H.Games.BendyRoad.Controllers;
using H.Games.BendyRoad.Effects;
using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Obstacles;
using H.Games.BendyRoad.Platforms;
using H.Games.BendyRoad.Player;
using H.Games.BendyRoad.Pool;
using H.Games.BendyRoad.Sound;
using H.Games.BendyRoad.Utilities;

using HFramework.API;

using UnityEngine;
using UnityEngine.UI;

using Xunit;

using Object = UnityEngine.Object;

namespace BendyRoad.Tests
{
    /// <summary>
    /// The game jobs, each through the scene the example builds, as the player would run them.
    /// </summary>
    public class GameTests : IDisposable
    {
        /// <summary>
        /// Set by Load and read by Ahead, RunUntil, JumpOverNext, BallLocal and Lose, so Load must
        /// run before any of them.
        /// </summary>
        private GameScene game;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Seeding
        /// Unity's generator with 7 makes obstacle, colour and sound picks repeat between runs.
        /// </summary>
        public GameTests()
        {
            ConsoleParameters.IsImmortal = false;
            UnityEngine.Random.InitState(7);
        }

        /// <summary>
        /// The immortality flag is static, so a test that fails after setting it would let later
        /// tests ride through obstacles; clearing it here covers that case.
        /// </summary>
        public void Dispose() => ConsoleParameters.IsImmortal = false;

        /// <summary>A fresh scene with no gems or speed-ups unless the test asks for them.</summary>
        private GameScene Load(Action<DifficultyConfig> configure = null, bool keepSaved = false)
        {
            // The file holds saved values such as Difficulty and Tutorial, so deleting it keeps
            // one test's progress out of the next. G13 passes keepSaved to carry difficulty into a
            // second run.
            if (!keepSaved && File.Exists(EngineHost.PrefsPath))
                File.Delete(EngineHost.PrefsPath);
            // The caller's configure runs after the two zeroed chances, so it can override them;
            // G8, for example, sets gemChance back to 100.
            return game = GameScene.Load(config =>
            {
                GameScene.Set(config, "gemChance", 0f);
                GameScene.Set(config, "speedUpPowerupChance", 0f);
                configure?.Invoke(config);
            });
        }

        /// <summary>
        /// Converts the position into the player's local space and returns its z, so a positive
        /// value means in front along the current heading, even after a turn.
        /// </summary>
        private float Ahead(Component c) => game.Player.transform.InverseTransformPoint(c.transform.position).z;

        /// <summary>
        /// Steps at most seconds × 60 frames (600 by default) and stops as soon as done holds. The
        /// final assert fails the test if the condition never came true within that limit.
        /// </summary>
        private void RunUntil(Func<bool> done, float seconds = 10)
        {
            for (int frame = 0; frame < seconds * 60 && !done(); frame++)
                game.Step();
            Assert.True(done());
        }

        /// <summary>Taps when the next obstacle is half a jump ahead, so the jump clears it.</summary>
        private void JumpOverNext()
        {
            // Waits until some obstacle lies in front within half a jump length, then taps, so the
            // obstacle falls near the middle of the jump; the 0.6 s wait covers the landing.
            RunUntil(() => Object.FindObjectsOfType<Obstacle>().Any(o => Ahead(o) > 0 && Ahead(o) <= GameMaster.Difficulty.JumpLength / 2));
            game.Tap();
            game.Wait(0.6f);
        }

        /// <summary>
        /// Compares the two rotations by the angle between them, so different Euler triples for the
        /// same rotation still pass, such as -45 and 315 for yaw. On failure the message shows the
        /// actual angles.
        /// </summary>
        private static void AssertRotation(Vector3 euler, Transform transform) =>
            Assert.True(Quaternion.Angle(Quaternion.Euler(euler), transform.rotation) < 0.5f, transform.eulerAngles.ToString());

        /// <summary>
        /// Ball height inside the player. G3 shows 0.5 as the resting value and more than 1.5
        /// partway through a jump.
        /// </summary>
        private Vector3 BallLocal => game.BallRenderer.transform.localPosition;

        /// <summary>
        /// Name of the last sound effect HApi.Gameplay recorded, or null when none has played.
        /// </summary>
        private string Sfx => HApi.Gameplay.LastSfx?.name;

        /// <summary>
        /// With immortality off, the first tap starts the ride and the ball runs into an obstacle.
        /// The extra 1.1 s matches the delay G5 shows before the loss is reported.
        /// </summary>
        private void Lose()
        {
            game.Tap();
            RunUntil(() => !game.GameMaster.IsInGameplay);
            game.Wait(1.1f);
        }

        /// <summary>
        /// Before the first tap, three stages are loaded and the player stays at the origin. After
        /// the tap, the ball is still at resting height 0.5, so the starting tap does not jump.
        /// Immortality keeps the one-second ride from ending early, and the camera is checked to
        /// trail 9 to 15 units behind.
        /// </summary>
        [Fact]
        public void G1_StartRound_ShowsHintThenFirstTapStartsAndCameraFollows()
        {
            Load();
            Assert.Equal(3, GameScene.CountActive<Stage>());
            Assert.Equal("TAP ANYWHERE TO START", game.TutorialText.text);
            Assert.False(game.GameMaster.IsInGameplay);
            game.Wait(1);
            Assert.Equal(Vector3.zero, game.Player.transform.position);

            ConsoleParameters.IsImmortal = true;
            game.Tap();
            Assert.True(game.GameMaster.IsInGameplay);
            Assert.True(HApi.Gameplay.IsPlaying);
            Assert.Equal(0.5f, BallLocal.y, 2);
            game.Wait(1);
            Assert.True(game.Player.transform.position.z > 5);
            Assert.True(game.CameraFollow.transform.position.z > -6);
            Assert.InRange(game.CameraFollow.transform.position.z - game.Player.transform.position.z, -15, -9);
        }

        /// <summary>
        /// Within a second of starting, a fourth stage is added, difficulty 1 is saved, the level
        /// colour shifts and obstacles appear. The faster ride shows up as a smaller MoveVelocity.
        /// </summary>
        [Fact]
        public void G2_Ride_FollowsTurnsAddsStagesRaisesDifficultyAndSpeedAndBlendsColour()
        {
            Load();
            ConsoleParameters.IsImmortal = true;
            var startColour = game.LevelMaterial.color;
            float startVelocity = game.Player.MoveVelocity;
            game.Tap();
            game.Wait(1);
            Assert.Equal(4, GameScene.CountActive<Stage>());
            Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
            Assert.True(game.Player.MoveVelocity < startVelocity);
            Assert.NotEqual(startColour, game.LevelMaterial.color);
            Assert.True(GameScene.CountActive<ObstacleController>() > 0);

            // Waits up to 40 s for a turn to yaw 90 or 270. It then waits for the heading to
            // return to yaw 0 with the player more than 3 units to the side, which shows the ball
            // followed the bend. Height stays at ground level, and difficulty has reached 3 by
            // then.
            RunUntil(() => Mathf.Abs(game.Player.transform.eulerAngles.y - 90) < 1 || Mathf.Abs(game.Player.transform.eulerAngles.y - 270) < 1, 40);
            RunUntil(() => game.Player.transform.eulerAngles.y < 1 && Mathf.Abs(game.Player.transform.position.x) > 3, 10);
            Assert.Equal(0, Mathf.Round(game.Player.transform.position.y));
            Assert.Equal(3, PlayerPrefs.GetInt("Difficulty"));
        }

        /// <summary>
        /// The first tap only starts the ride; the tap after 0.2 s jumps. Five steps later the ball
        /// is above 1.5 and Jump1 has played. A tap in mid-air leaves the last sound unchanged.
        /// After landing at 0.5, the next jump plays Jump2, following the clip cycle
        /// SoundData_OrderedCyclesAndRandomNeverRepeats shows.
        /// </summary>
        [Fact]
        public void G3_Jump_TapJumpsWithSoundAndMidAirTapsAreIgnored()
        {
            Load();
            game.Tap();
            game.Wait(0.2f);
            game.Tap();
            game.Step(5);
            Assert.True(BallLocal.y > 1.5f);
            Assert.Equal("Jump1", Sfx);
            game.Tap();
            Assert.Equal("Jump1", Sfx);
            game.Wait(0.5f);
            Assert.Equal(0.5f, BallLocal.y, 3);
            game.Tap();
            Assert.Equal("Jump2", Sfx);
        }

        /// <summary>
        /// The marker stays hidden because Load deleted the save, leaving a best of zero, and the
        /// next test shows a zero best is never "beaten".
        /// </summary>
        [Fact]
        public void G4_Score_PassingAnObstacleScoresAPoint()
        {
            Load();
            game.Tap();
            JumpOverNext();
            Assert.True(game.GameMaster.IsInGameplay);
            Assert.Equal(1, HApi.Gameplay.CurrentScore);
            Assert.False(game.HighScoreMarker.gameObject.activeSelf);
        }

        /// <summary>
        /// With no saved best, scoring 5 shows no marker, and LoseGame then records 5 as the best.
        /// Score(0) does not beat it; Score(1) does, and shows the marker with the HighScore sound.
        /// After hiding the marker and playing Jump, one more point leaves both the marker and the
        /// last sound unchanged, so the marker appears only once.
        /// </summary>
        [Fact]
        public void Score_MarkerOnlyWhenABestAboveZeroIsBeatenAndOnlyOnce()
        {
            Load();
            game.GameMaster.Score(5);
            Assert.False(game.HighScoreMarker.gameObject.activeSelf);
            HApi.Gameplay.LoseGame(null);
            Assert.Equal(5, HApi.Gameplay.GetBestScore());

            game.GameMaster.Score(0);
            Assert.False(game.HighScoreMarker.gameObject.activeSelf);
            game.GameMaster.Score(1);
            Assert.True(game.HighScoreMarker.gameObject.activeSelf);
            Assert.Equal("HighScore", Sfx);
            game.HighScoreMarker.Hide();
            game.Sound.PlaySound(SoundType.Jump);
            game.GameMaster.Score(1);
            Assert.False(game.HighScoreMarker.gameObject.activeSelf);
            Assert.Equal("Jump1", Sfx);
        }

        /// <summary>
        /// Right after the hit, the Hit sound plays, the ball hides, the obstacle body switches off
        /// and its particles switch on, but the loss is not yet reported and time still runs. Taps
        /// in this delay add no ripple. After 1.1 s the loss is reported, time is frozen, the
        /// obstacle is gone, and the looping music is stopped at volume 0. The obstacle nearest the
        /// player, by absolute Ahead distance, is taken as the one hit.
        /// </summary>
        [Fact]
        public void G5_Hit_EndsTheRoundAfterTheDelayFreezesTimeAndShattersTheObstacle()
        {
            Load();
            game.Tap();
            RunUntil(() => !game.GameMaster.IsInGameplay);
            var hit = Object.FindObjectsOfType<ObstacleController>().OrderBy(o => Mathf.Abs(Ahead(o))).First();
            Assert.Equal("Hit", Sfx);
            Assert.False(game.BallRenderer.enabled);
            Assert.False(HApi.Gameplay.IsLost);
            Assert.Equal(1, Time.timeScale);
            Assert.False(hit.GetComponentsInChildren<Obstacle>(true)[0].gameObject.activeSelf);
            Assert.True(hit.GetComponentsInChildren<ParticleSystem>()[0].gameObject.activeSelf);

            int ripples = GameScene.CountActive<TapEffect>();
            game.Tap();
            Assert.Equal(ripples, GameScene.CountActive<TapEffect>());

            game.Wait(1.1f);
            Assert.True(HApi.Gameplay.IsLost);
            Assert.Equal(0, Time.timeScale);
            Assert.False(hit.gameObject.activeSelf);
            var music = Object.FindObjectsOfType<AudioSource>().First(s => s.loop);
            Assert.False(music.isPlaying);
            Assert.Equal(0, music.volume, 2);
        }

        /// <summary>
        /// A continue respawns the player with z on a multiple of PLATFORM_SIZE, shows the start
        /// hint again, and keeps the player still until a tap.
        /// </summary>
        [Fact]
        public void G6_Continue_RespawnsOnTheWaypointAndTheNextTapMovesWithoutJumping()
        {
            Load();
            Lose();
            Assert.True(HApi.Gameplay.ContinueGame());
            game.Step();
            Assert.Equal(1, Time.timeScale);
            Assert.True(game.BallRenderer.enabled);
            Assert.Equal("TAP ANYWHERE TO START", game.TutorialText.text);
            Assert.True(game.TutorialMarker.gameObject.activeSelf);
            var spawn = game.Player.transform.position;
            Assert.Equal(0, spawn.z % GameScene.PLATFORM_SIZE, 2);
            game.Wait(0.5f);
            Assert.Equal(spawn, game.Player.transform.position);

            game.Tap();
            game.Step(5);
            Assert.Equal(0.5f, BallLocal.y, 2);
            // The last sound is still Hit from the loss, so the tap after respawn played no jump
            // sound.
            Assert.Equal("Hit", Sfx);
            game.Wait(0.3f);
            Assert.True(game.Player.transform.position.z > spawn.z + 1);
            // A second continue in the same run is refused.
            Assert.False(HApi.Gameplay.ContinueGame());
        }

        /// <summary>
        /// Pausing before the first tap leaves time running. During gameplay, pausing sets time
        /// scale to 0, stops the music and holds the player in place. Unpausing restores time,
        /// music at volume 0.5, and forward movement.
        /// </summary>
        [Fact]
        public void G7_Pause_FreezesGameplayAndFadesMusicThenResumeRestoresBoth()
        {
            Load();
            HApi.Gameplay.Pause(true);
            game.Step();
            Assert.Equal(1, Time.timeScale);

            HApi.Gameplay.Pause(false);
            ConsoleParameters.IsImmortal = true;
            game.Tap();
            game.Wait(0.6f);
            HApi.Gameplay.Pause(true);
            game.Wait(1);
            var position = game.Player.transform.position;
            var music = Object.FindObjectsOfType<AudioSource>().First(s => s.loop);
            Assert.Equal(0, Time.timeScale);
            Assert.True(game.GameMaster.IsPaused);
            Assert.False(music.isPlaying);
            game.Wait(1);
            Assert.Equal(position, game.Player.transform.position);

            HApi.Gameplay.Pause(false);
            game.Wait(1);
            Assert.Equal(1, Time.timeScale);
            Assert.True(music.isPlaying);
            Assert.Equal(0.5f, music.volume, 2);
            Assert.True(game.Player.transform.position.z > position.z);
        }

        /// <summary>
        /// With gemChance at 100, a gem is met within 2 s; it pays 1 soft currency and plays a
        /// sound whose name starts with Gem. The collected gem's model shrinks over about 1.3 s,
        /// after which the gem is inactive with scale 0. Spawning again returns the same pooled
        /// object, and its model grows back to scale 1 within 1.1 s.
        /// </summary>
        [Fact]
        public void G8_Gems_TouchingAGemPaysOneAndItShrinksBackToThePool()
        {
            Load(config => GameScene.Set(config, "gemChance", 100f));
            game.Tap();
            RunUntil(() => HApi.Economy.SoftCurrency == 1, 2);
            Assert.StartsWith("Gem", Sfx);
            var gem = Object.FindObjectsOfType<Gem>().OrderBy(g => Mathf.Abs(Ahead(g))).First();
            var model = (Transform)GameScene.Get(gem, "gemTransform");
            Assert.False(model.gameObject.activeSelf);
            // Touching the collected gem again pays nothing more.
            gem.transform.position += Vector3.up * 100;
            game.Step();
            gem.transform.position = game.Player.transform.position;
            game.Step();
            Assert.Equal(1, HApi.Economy.SoftCurrency);
            game.Wait(0.7f);
            Assert.True(model.localScale.x < 0.9f);
            game.Wait(0.6f);
            Assert.False(gem.gameObject.activeSelf);
            Assert.Equal(0, model.localScale.x, 2);

            Assert.Same(gem.gameObject, game.LevelGenerator.SpawnGem());
            Assert.True(model.gameObject.activeSelf);
            game.Wait(1.1f);
            Assert.Equal(1, model.localScale.x, 2);
        }

        /// <summary>
        /// With the speed-up chance at 100, the player becomes immortal within a second.
        /// MoveVelocity is then half of TurnVelocity, and the ball's spin changes every frame.
        /// During the speed-up a Hit sound plays without ending the round or hiding the ball. Once
        /// a fifth stage is active, immortality ends and TurnVelocity is below the value taken at
        /// the start.
        /// </summary>
        [Fact]
        public void G9_SpeedUp_MakesThePlayerImmortalAndFasterUntilTheNextGenerator()
        {
            Load(config => GameScene.Set(config, "speedUpPowerupChance", 100f));
            game.Tap();
            float normal = game.Player.TurnVelocity;
            RunUntil(() => game.Player.IsImmortal, 1);
            game.Step();
            Assert.Equal(game.Player.TurnVelocity / 2, game.Player.MoveVelocity, 4);
            var spin = game.BallRenderer.transform.localRotation;
            game.Step();
            Assert.NotEqual(spin, game.BallRenderer.transform.localRotation);
            RunUntil(() => Object.FindObjectsOfType<Obstacle>().Any(o => o.GetComponent<BoxCollider>().size == new Vector3(2, 2, 2)), 1);

            RunUntil(() => Sfx == "Hit", 3);
            Assert.True(game.GameMaster.IsInGameplay);
            Assert.True(game.BallRenderer.enabled);
            RunUntil(() => GameScene.CountActive<Stage>() == 5, 3);
            Assert.False(game.Player.IsImmortal);
            Assert.True(normal > game.Player.TurnVelocity);
        }

        /// <summary>
        /// The ball's material follows the active item in the Balls category; an id with no
        /// matching material, gold here, falls back to BallDefault.
        /// </summary>
        [Fact]
        public void G10_Skins_ActiveItemPicksTheMaterialAndUnknownIdsGiveTheDefault()
        {
            Load();
            HApi.Economy.ActivateCustomizationItem("Balls", "ball_blue");
            Assert.Equal("BallBlue", game.BallRenderer.material.name);
            HApi.Economy.ActivateCustomizationItem("Balls", "ball_red");
            Assert.Equal("BallRed", game.BallRenderer.material.name);
            HApi.Economy.ActivateCustomizationItem("Balls", "gold");
            Assert.Equal("BallDefault", game.BallRenderer.material.name);
        }

        /// <summary>
        /// A tap at screen point (100, 200) puts one ripple exactly there. With time scale 0, a
        /// text label shows at its anchored position at half scale, and both still go inactive
        /// within 1.1 s, so their timers do not depend on time scale. A second tap reuses the same
        /// pooled ripple at the new point, with the wave's alpha back at 1.
        /// </summary>
        [Fact]
        public void G11_PopUps_TapRippleAndLabelsGoBackToThePoolAlsoWhilePaused()
        {
            Load();
            game.Tap(100, 200);
            var ripple = Object.FindObjectsOfType<TapEffect>().Single();
            Assert.Equal(new Vector3(100, 200, 0), ripple.transform.position);
            Time.timeScale = 0;
            game.Popups.ShowText("Nice!", new Vector3(10, 20, 0));
            var label = Object.FindObjectsOfType<Text>().Single(t => t.text == "Nice!");
            Assert.Equal(new Vector2(10, 20), label.rectTransform.anchoredPosition);
            Assert.Equal(Vector3.one * 0.5f, label.transform.localScale);
            game.Wait(1.1f);
            Assert.False(ripple.gameObject.activeSelf);
            Assert.False(label.gameObject.activeSelf);
            Time.timeScale = 1;

            game.Tap(300, 400);
            Assert.Same(ripple, Object.FindObjectsOfType<TapEffect>().Single());
            Assert.Equal(new Vector3(300, 400, 0), ripple.transform.position);
            Assert.Equal(1, ((Image)GameScene.Get(ripple, "wave")).color.a, 1);
        }

        /// <summary>
        /// A sound delayed by 0.5 s is silent at 0.4 s and plays by 0.6 s, at a pitch between 0.8
        /// and 1.2.
        /// </summary>
        [Fact]
        public void G12_Sound_PlaysWithRandomPitchAfterADelayAndNothingWhenOff()
        {
            Load();
            game.Sound.PlaySoundWithDelay(SoundType.Hit, 0.5f);
            game.Wait(0.4f);
            Assert.Null(Sfx);
            game.Wait(0.2f);
            Assert.Equal("Hit", Sfx);
            var source = Object.FindObjectsOfType<AudioSource>().First(s => !s.loop);
            Assert.InRange(source.pitch, 0.8f, 1.2f);

            // Once the controller is gone, the end of gameplay no longer fades the music.
            var music = Object.FindObjectsOfType<AudioSource>().First(s => s.loop);
            // With the sound controller destroyed, GameOver leaves the music playing at volume
            // 0.5.
            Object.Destroy(game.Sound.gameObject);
            game.Wait(1);
            game.GameMaster.GameOver();
            game.Wait(1);
            Assert.True(music.isPlaying);
            Assert.Equal(0.5f, music.volume, 2);

            // A fresh scene with sounds off plays nothing, either at once or after a delay, and no
            // audio source is left playing.
            Load(config => GameScene.Set(config, "sounds", false));
            game.Sound.PlaySound(SoundType.Jump);
            game.Sound.PlaySoundWithDelay(SoundType.Hit, 0.1f);
            game.Wait(0.5f);
            Assert.Null(Sfx);
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
        }

        /// <summary>
        /// Jump clips play in order and wrap around: Jump1, Jump2, Jump1. CollectGem draws at
        /// random from three clips.
        /// </summary>
        [Fact]
        public void SoundData_OrderedCyclesAndRandomNeverRepeats()
        {
            Load();
            var sounds = (System.Collections.Generic.List<SoundData>)GameScene.Get(game.Sound, "sounds");
            var jump = sounds.Single(s => s.Type == SoundType.Jump);
            Assert.Equal(new[] { "Jump1", "Jump2", "Jump1" }, Enumerable.Range(0, 3).Select(_ => jump.GetNextClip().name));
            var gem = sounds.Single(s => s.Type == SoundType.CollectGem);
            var picks = Enumerable.Range(0, 60).Select(_ => gem.GetNextClip().name).ToList();
            Assert.Equal(3, picks.Distinct().Count());
            // Skip(1).Zip(picks) pairs each pick with the one before it, so no gem clip plays
            // twice in a row across the 60 draws.
            Assert.All(picks.Skip(1).Zip(picks), pair => Assert.NotEqual(pair.First, pair.Second));
        }

        /// <summary>
        /// With no save, every obstacle pick is ObstacleLow. After riding until difficulty 3 is
        /// saved, the run ends with EngineHost.Quit so that the reload with keepSaved starts from
        /// that difficulty, and 60 picks then yield three kinds. TutorialCompleted is static: it
        /// calls the current GameMaster's FinishTutorial callback and saves Tutorial as 1.
        /// </summary>
        [Fact]
        public void G13_SavedProgress_ReachedDifficultyWidensObstacleKindsInTheNextRun()
        {
            Load();
            Assert.All(Enumerable.Range(0, 30), _ => Assert.Equal("ObstacleLow", game.LevelGenerator.PickRandomObstacle(true).name));
            ConsoleParameters.IsImmortal = true;
            game.Tap();
            RunUntil(() => PlayerPrefs.GetInt("Difficulty") == 3, 20);
            EngineHost.Quit();

            Load(keepSaved: true);
            var kinds = Enumerable.Range(0, 60).Select(_ => game.LevelGenerator.PickRandomObstacle(true).name).Distinct();
            Assert.Equal(3, kinds.Count());

            bool finished = false;
            game.GameMaster.FinishTutorial = () => finished = true;
            GameMaster.TutorialCompleted();
            Assert.True(finished);
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        }

        /// <summary>
        /// Six increases push difficulty to the number of ObstacleType names, and no further. At
        /// that level ObstacleWide can be picked.
        /// </summary>
        [Fact]
        public void LevelGenerator_DifficultyStopsAtTheNumberOfObstacleKinds()
        {
            Load();
            for (int i = 0; i < 6; i++)
                game.LevelGenerator.IncreaseDifficulty();
            Assert.Equal(Enum.GetNames(typeof(ObstacleType)).Length, PlayerPrefs.GetInt("Difficulty"));
            Assert.Contains("ObstacleWide", Enumerable.Range(0, 60).Select(_ => game.LevelGenerator.PickRandomObstacle(true).name));
        }

        [Fact]
        public void LevelGenerator_NewColourSetIsNeverTheCurrentOne()
        {
            Load();
            // RandomizeLevelColor is private, so it is reached through reflection. For each
            // current index 0 to 2, 30 draws must all differ from it.
            var randomize = typeof(H.Games.BendyRoad.Levels.LevelGenerator).GetMethod("RandomizeLevelColor", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int current = 0; current < 3; current++)
            {
                GameScene.Set(game.LevelGenerator, "currentColorIndex", current);
                Assert.All(Enumerable.Range(0, 30), _ => Assert.NotEqual(current, (int)randomize.Invoke(game.LevelGenerator, null)));
            }
        }

        /// <summary>
        /// A jump length of 2.7 gives a gap of 3, and exactly 3 gives 4. Speeds of 1 and 100 give
        /// TurnVelocity 1/8 and 1/35, which shows speed held between 8 and 35 before it is
        /// inverted.
        /// </summary>
        [Fact]
        public void Rules_ObstaclesGapAndSpeedClamp()
        {
            Load(config => GameScene.Set(config, "jumpLength", 2.7f));
            Assert.Equal(3, GameMaster.Difficulty.ObstaclesGap);
            GameScene.Set(GameMaster.Difficulty, "jumpLength", 3f);
            Assert.Equal(4, GameMaster.Difficulty.ObstaclesGap);

            GameScene.Set(game.Player, "speed", 1f);
            Assert.Equal(1 / 8f, game.Player.TurnVelocity, 5);
            GameScene.Set(game.Player, "speed", 100f);
            Assert.Equal(1 / 35f, game.Player.TurnVelocity, 5);
        }

        /// <summary>
        /// Plus and KeypadPlus both move to the next camera setting, and Minus moves back. There
        /// are three settings, wrapping at both ends; setting 1 looks from yaw -45.
        /// </summary>
        [Fact]
        public void G14_Camera_CyclesSettingsTurnsZoomsAndTilts()
        {
            Load();
            var camera = game.CameraFollow.GetComponent<Camera>();
            game.Key(KeyCode.Plus);
            game.Wait(0.6f);
            Assert.Equal(1, game.CameraSetting);
            AssertRotation(new Vector3(45, -45, 0), game.CameraFollow.transform);
            // Two presses before waiting go 1 → 2 → 0.
            game.Key(KeyCode.KeypadPlus);
            game.Key(KeyCode.Plus);
            game.Wait(0.6f);
            Assert.Equal(0, game.CameraSetting);
            AssertRotation(new Vector3(45, 0, 0), game.CameraFollow.transform);
            // Minus from setting 0 wraps to 2.
            game.Key(KeyCode.Minus);
            Assert.Equal(2, game.CameraSetting);

            // Plus wraps 2 back to 0. Turning right then adds 90 to the yaw.
            game.Key(KeyCode.Plus);
            game.CameraFollow.TurnCamera(MovementDirection.Right);
            game.Wait(0.6f);
            AssertRotation(new Vector3(45, 90, 0), game.CameraFollow.transform);

            // Zooming still runs with time frozen: zoom in reaches size 4.25 and reset returns to
            // 5. Each zoom out adds 0.25, stopping at 5.5.
            Time.timeScale = 0;
            game.CameraFollow.ZoomIn();
            game.Wait(0.6f);
            Assert.Equal(4.25f, camera.orthographicSize, 2);
            game.CameraFollow.ResetZoom();
            game.Wait(0.6f);
            Assert.Equal(5, camera.orthographicSize, 2);
            Time.timeScale = 1;
            game.CameraFollow.ZoomOut();
            game.Wait(2.1f);
            Assert.Equal(5.25f, camera.orthographicSize, 2);
            game.CameraFollow.ZoomOut();
            game.Wait(2.1f);
            Assert.Equal(5.5f, camera.orthographicSize, 2);
            game.CameraFollow.ZoomOut();
            game.Wait(2.1f);
            Assert.Equal(5.5f, camera.orthographicSize, 2);

            var target = new GameObject("Target").transform;
            target.eulerAngles = new Vector3(0, 90, 0);
            // SetCameraRotation leaves the target's rotation as it was, and the camera settles at
            // the target's yaw with a 30 degree tilt.
            game.CameraFollow.GetComponent<CameraFollow>().SetCameraRotation(target);
            AssertRotation(new Vector3(0, 90, 0), target);
            game.Wait(0.3f);
            AssertRotation(new Vector3(30, 90, 0), game.CameraFollow.transform);
        }

        /// <summary>
        /// The wall starts on the Model layer. After one frame, it lies between camera and player,
        /// so its shared material becomes the transparent one and its layer becomes 0.
        /// </summary>
        [Fact]
        public void G15_HideObjects_ModelBetweenCameraAndPlayerTurnsTransparent()
        {
            Load();
            Assert.Equal(LayerConverter.GetLayerId(LayerType.Model), game.Wall.gameObject.layer);
            game.Step();
            Assert.Same(game.TransparentMaterial, game.Wall.sharedMaterial);
            Assert.Equal(0, game.Wall.gameObject.layer);
        }

        /// <summary>
        /// Key K writes exactly one new Screenshot_*.png in the working directory. The test checks
        /// its first four bytes against the PNG file signature, then deletes it.
        /// </summary>
        [Fact]
        public void G16_Screenshot_KeyKSavesAPng()
        {
            Load();
            var before = Directory.GetFiles(".", "Screenshot_*.png");
            game.Key(KeyCode.K);
            var shot = Directory.GetFiles(".", "Screenshot_*.png").Except(before).Single();
            var bytes = File.ReadAllBytes(shot);
            File.Delete(shot);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, bytes.Take(4));
        }

        /// <summary>
        /// A high-score marker shown by the pop-ups is still up at 1.5 s and gone by 2.6 s.
        /// </summary>
        [Fact]
        public void G17_Effects_DestructorsEndTheirObjectsAndThePoolReusesRefreshed()
        {
            Load();
            game.Popups.ShowHighScore();
            game.Wait(1.5f);
            Assert.True(game.HighScoreMarker.gameObject.activeSelf);
            game.Wait(1.1f);
            Assert.False(game.HighScoreMarker.gameObject.activeSelf);

            var pool = Object.FindObjectsOfType<ObjectPool>().Single();
            var prefab = game.Difficulty.ObstacleList[0].Prefab;
            // An obstacle is spawned away from the track and shown broken, with its body off and
            // its particles on. The particle destructor switches the particles off within 1.6 s,
            // and a despawn then spawn hands back the same object with its body active again.
            var obstacle = pool.Spawn(prefab);
            obstacle.transform.position = new Vector3(50, 0, 50);
            var body = obstacle.GetComponentsInChildren<Obstacle>().Single().gameObject;
            var particle = obstacle.GetComponentsInChildren<ParticleDestructor>(true).Single().gameObject;
            body.SetActive(false);
            particle.SetActive(true);
            game.Wait(1.6f);
            Assert.False(particle.activeSelf);
            pool.Despawn(obstacle);
            Assert.Same(obstacle, pool.Spawn(prefab));
            Assert.True(body.activeSelf);

            // A ParticleDestructor on an object outside the pool destroys the whole object, so the
            // Unity null check turns true.
            var sparks = new GameObject("Sparks");
            sparks.AddComponent<ParticleSystem>();
            sparks.AddComponent<ParticleDestructor>();
            game.Wait(1.6f);
            Assert.True(sparks == null);

            // After renaming, the pool hands out a different object, so a despawned object is
            // matched by its name.
            obstacle.name = "Renamed";
            pool.Despawn(obstacle);
            Assert.NotSame(obstacle, pool.Spawn(prefab));
        }

        /// <summary>
        /// The start hint shows before the first tap. After the tap, with time frozen, the text is
        /// part-faded at 0.3 s, reads the jump hint by 0.6 s and is fully visible by 1.2 s, so the
        /// fade runs on unscaled time. The next tap hides the hint, and later taps do not bring it
        /// back.
        /// </summary>
        [Fact]
        public void G18_TutorialHints_StartHintFadesToJumpHintOnUnscaledTimeAndTapsHideIt()
        {
            Load();
            Assert.True(game.TutorialMarker.gameObject.activeSelf);
            game.Tap();
            Time.timeScale = 0;
            game.Wait(0.3f);
            Assert.InRange(game.TutorialText.color.a, 0.01f, 0.99f);
            game.Wait(0.3f);
            Assert.Equal("TAP ANYWHERE TO JUMP", game.TutorialText.text);
            Assert.True(game.TutorialMarker.gameObject.activeSelf);
            game.Wait(0.6f);
            Assert.Equal(1, game.TutorialText.color.a, 2);

            Time.timeScale = 1;
            game.Tap();
            game.Wait(0.6f);
            Assert.False(game.TutorialMarker.gameObject.activeSelf);
            game.Tap();
            Assert.False(game.TutorialMarker.gameObject.activeSelf);
        }
    }
}
