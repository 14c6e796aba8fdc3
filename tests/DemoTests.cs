/*
 * Drives the demo scripts frame by frame through EngineHost.Step and checks where their transforms
 * are at chosen times, then checks how the Cinemachine track labels its clips and sizes its mixer
 * against a small reference table. Each test first calls EngineHost.Reset, which destroys every
 * object and restarts time, so nothing carries over from an earlier test.
 */
using Cinemachine;
using Cinemachine.Timeline;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;
using static BendyRoad.Tests.UtilityTests;

namespace BendyRoad.Tests
{
    public class DemoTests
    {
        /// <summary>
        /// Steps at a fixed 60 frames per second, rounding to whole frames: 0.5 s gives 30 steps of
        /// 1/60 s, and 1 s gives 60.
        /// </summary>
        private static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
                EngineHost.Step(1f / 60);
        }

        [Fact]
        public void BasicsMovesBothCubesAndBack()
        {
            EngineHost.Reset();
            var basics = new GameObject("Basics").AddComponent<Basics>();
            // Both cube fields are assigned before any frame is stepped, and Start is sent from
            // EngineHost.Step.
            basics.cubeA = new GameObject("CubeA").transform;
            basics.cubeB = new GameObject("CubeB").transform;
            Run(0.5f);
            Near(basics.cubeA.position, basics.cubeB.position, 1e-4f);
            Assert.InRange(basics.cubeA.position.y, 0.5f, 1.9f);
            Run(0.5f);
            Near(new Vector3(-2, 2, 0), basics.cubeA.position);
            Near(new Vector3(-2, 2, 0), basics.cubeB.position);
            Run(1);
            Near(Vector3.zero, basics.cubeA.position);
            Near(Vector3.zero, basics.cubeB.position);
        }

        [Fact]
        public void SequencesPlaysItsStepsAndYoyos()
        {
            EngineHost.Reset();
            var demo = new GameObject("Sequences").AddComponent<Sequences>();
            var target = demo.target = new GameObject("Target").transform;
            Run(1);
            Assert.Equal(2, target.position.y, 2);
            Assert.Equal(135, target.eulerAngles.y, 1);
            // X moves by 4 over 2 s with the default OutQuad ease: 3 at half time.
            Assert.Equal(3, target.position.x, 1);
            Assert.Equal(1, target.localScale.y, 2);
            Run(1);
            Near(new Vector3(4, 2, 0), target.position);
            Assert.Equal(0.2f, target.localScale.y, 2);
            Run(2);
            Near(Vector3.zero, target.position);
            Near(Vector3.one, target.localScale);
            Assert.Equal(0, Quaternion.Angle(Quaternion.identity, target.rotation), 1);
        }

        /// <summary>
        /// Stands in for the director's reference table. An id found in the dictionary is valid,
        /// and any other id gives idValid false with a null value, so ExposedReference.Resolve
        /// falls back to its default.
        /// </summary>
        private sealed class Cameras : Dictionary<string, Object>, IExposedPropertyTable
        {
            public Object GetReferenceValue(string id, out bool idValid)
            {
                idValid = TryGetValue(id, out var value);
                return value;
            }
        }

        [Fact]
        public void TrackLabelsResolvedClipsAndSizesTheMixer()
        {
            EngineHost.Reset();
            var track = ScriptableObject.CreateInstance<CinemachineTrack>();
            var cameras = new Cameras { ["wide"] = new GameObject("WideCam").AddComponent<CinemachineVirtualCameraBase>() };
            foreach (var name in new[] { "wide", "missing" })
            {
                var shot = ScriptableObject.CreateInstance<CinemachineShot>();
                shot.VirtualCamera.exposedName = name;
                track.CreateClip(shot).displayName = "Shot";
            }
            var mixer = track.CreateTrackMixer(PlayableGraph.Create(cameras), null, 3);
            // "wide" resolves to the WideCam camera, whose name labels its clip, while "missing"
            // is not in the table, so that clip keeps the "Shot" label set above; the mixer gets
            // the 3 inputs asked for.
            Assert.Equal(new[] { "WideCam", "Shot" }, track.GetClips().Select(c => c.displayName));
            Assert.Equal(3, mixer.GetInputCount());
        }
    }
}
