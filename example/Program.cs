using System;
using System.Globalization;

using Cinemachine;
using Cinemachine.Timeline;

using HFramework.API;

using UnityEngine;
using UnityEngine.Playables;

namespace BendyRoad.Example
{
    /// <summary>
    /// The start: `dotnet run --project example -- game|basics|sequences|timeline`. The game reads
    /// one command a line from standard input and prints a status line after each.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string scene = args.Length > 0 ? args[0] : "game";
            switch (scene)
            {
                case "game":
                    RunGame();
                    return 0;
                case "basics":
                    RunDemo(new GameObject("Basics").AddComponent<Basics>());
                    return 0;
                case "sequences":
                    RunDemo(new GameObject("Sequences").AddComponent<Sequences>());
                    return 0;
                case "timeline":
                    RunTimeline();
                    return 0;
                default:
                    Console.Error.WriteLine("unknown scene: " + scene + " (game, basics, sequences, timeline)");
                    return 1;
            }
        }

        private static void RunGame()
        {
            var game = GameScene.Load();
            Console.WriteLine("commands: tap [x y], wait SECONDS, key NAME, pause, resume, continue, skin ID, quit");
            Console.WriteLine(game.Status());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    if (!Run(game, words))
                        return;
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + line + " (" + e.Message + ")");
                    continue;
                }
                Console.WriteLine(game.Status());
            }
        }

        /// <summary>Runs one command; false once the game quits.</summary>
        private static bool Run(GameScene game, string[] words)
        {
            switch (words[0])
            {
                case "tap":
                    if (words.Length > 1)
                        game.Tap(float.Parse(words[1]), float.Parse(words[2]));
                    else
                        game.Tap();
                    break;
                case "wait":
                    game.Wait(float.Parse(words[1]));
                    break;
                case "key":
                    game.Key(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "pause":
                case "resume":
                    if (!HApi.Gameplay.Pause(words[0] == "pause"))
                        Console.WriteLine("already " + (words[0] == "pause" ? "paused" : "running"));
                    game.Step();
                    break;
                case "continue":
                    if (!HApi.Gameplay.ContinueGame())
                        Console.WriteLine("no lost round to continue");
                    game.Step();
                    break;
                case "skin":
                    HApi.Economy.ActivateCustomizationItem("Balls", words[1]);
                    game.Step();
                    break;
                case "quit":
                    EngineHost.Quit();
                    Console.WriteLine("saved; bye");
                    return false;
                default:
                    throw new ArgumentException("unknown command");
            }
            return true;
        }

        /// <summary>The demo objects with their fields set; prints the moved transforms for 2 s.</summary>
        private static void RunDemo(MonoBehaviour demo)
        {
            var transforms = new Transform[demo is Basics ? 2 : 1];
            for (int i = 0; i < transforms.Length; i++)
                transforms[i] = new GameObject("Cube" + (char)('A' + i)).transform;
            if (demo is Basics basics)
            {
                basics.cubeA = transforms[0];
                basics.cubeB = transforms[1];
            }
            else
            {
                ((Sequences)demo).target = transforms[0];
            }
            for (int frame = 0; frame <= 120; frame++)
            {
                if (frame % 15 == 0)
                {
                    Console.Write($"t={frame * GameScene.FRAME:0.00}");
                    foreach (var t in transforms)
                        Console.Write($"  {t.name} pos={t.position} rot={t.eulerAngles} scale={t.localScale}");
                    Console.WriteLine();
                }
                EngineHost.Step(GameScene.FRAME);
            }
        }

        /// <summary>A track with two shots whose cameras the graph's resolver holds.</summary>
        private static void RunTimeline()
        {
            var cameras = new CameraTable();
            var track = ScriptableObject.CreateInstance<CinemachineTrack>();
            foreach (var name in new[] { "CloseUp", "Wide" })
            {
                var camera = new GameObject(name + "Camera").AddComponent<CinemachineVirtualCameraBase>();
                cameras.Add(name, camera);
                var shot = ScriptableObject.CreateInstance<CinemachineShot>();
                shot.VirtualCamera.exposedName = name;
                track.CreateClip(shot);
            }
            var mixer = track.CreateTrackMixer(PlayableGraph.Create(cameras), null, 2);
            foreach (var clip in track.GetClips())
                Console.WriteLine("clip: " + clip.displayName);
            Console.WriteLine("mixer inputs: " + mixer.GetInputCount());
        }

        private sealed class CameraTable : System.Collections.Generic.Dictionary<string, UnityEngine.Object>, IExposedPropertyTable
        {
            public UnityEngine.Object GetReferenceValue(string id, out bool idValid)
            {
                UnityEngine.Object value = null;
                idValid = id != null && TryGetValue(id, out value);
                return value;
            }
        }
    }
}
