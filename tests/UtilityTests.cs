/*
 * Unit tests for the game's helper code. Null predicates in the list and dictionary query
 * extensions count as no match, and ToStringFull has fixed formats. Each enumerates collections in
 * their own order, and GameObject activity switches. The tests also cover orthographic camera
 * bounds, the destroyed check, random ranges, IntVector, percent rolls, layer lookup, display
 * scale, and quaternion and rect maths. Tests that create scene objects reset EngineHost first,
 * and tests that roll dice seed Unity's generator so results repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine.Utility;
using DeviseDisplay;
using H.Games.BendyRoad.Enums;
using H.Games.BendyRoad.Extensions;
using H.Games.BendyRoad.Utilities;
using H.Games.BendyRoad.Utilities.MinMaxRange;
using UnityEngine;
using Xunit;

namespace BendyRoad.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Passes when the distance between the vectors is below the tolerance, 0.001 by default,
        /// and prints both on failure. GameTests does not use it, but it is internal so other tests
        /// can.
        /// </summary>
        internal static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
        }

        [Fact]
        public void ListExtensionsQueryAndPrint()
        {
            var list = new List<int> { 1, 2, 3 };
            Assert.Equal(2, list.Count(x => x > 1));
            // A null predicate makes Count return 0 and All and Any return false, even on a
            // non-empty list. With a real predicate, All on an empty list is true.
            Assert.Equal(0, list.Count(null));
            Assert.False(list.All(null));
            Assert.True(new List<int>().All(x => false));
            Assert.False(list.All(x => x > 1));
            Assert.True(list.Any(x => x == 3));
            Assert.False(list.Any(null));
            Assert.Equal(2, list.FirstOrDefault(x => x > 1));
            Assert.Equal(0, new List<int>().FirstOrDefault());
            // AddUnique returns the list, so calls chain; 3 is already present, so only 4 is added
            // and the count goes from 3 to 4.
            Assert.Equal(4, list.AddUnique(3).AddUnique(4).Count);
            // Formats: an empty list gives [], a null list gives null, and items are listed as [
            // 1, 2 ].
            Assert.Equal("[]", new List<int>().ToStringFull());
            Assert.Equal("null", ((List<int>)null).ToStringFull());
            Assert.Equal("[ 1, 2 ]", new List<int> { 1, 2 }.ToStringFull());
        }

        [Fact]
        public void DictionaryExtensionsQueryAndPrint()
        {
            var map = new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 };
            Assert.Equal(1, map.Count(p => p.Value > 1));
            Assert.Equal(0, map.Count(null));
            Assert.False(map.All(null));
            Assert.False(map.Any(null));
            Assert.True(map.All(p => p.Value > 0));
            Assert.True(map.Any(p => p.Key == "b"));
            Assert.Equal("b", map.FirstOrDefault(p => p.Value == 2).Key);
            // On an empty map, FirstOrDefault returns the default pair, whose string key is null.
            Assert.Null(new Dictionary<string, int>().FirstOrDefault().Key);
            Assert.Equal("{}", new Dictionary<string, int>().ToStringFull());
            Assert.Equal("null", ((Dictionary<string, int>)null).ToStringFull());
            Assert.Equal("{ a=1 }", new Dictionary<string, int> { ["a"] = 1 }.ToStringFull());
        }

        [Fact]
        public void EachVisitsEveryItemInTheCollectionsOrder()
        {
            var seen = new List<string>();
            foreach (var x in new List<int> { 1, 2 }.Each()) seen.Add("l" + x);
            foreach (var x in new Queue<int>(new[] { 3, 4 }).Each()) seen.Add("q" + x);
            // The sorted dictionary yields key 5 before 6 despite the insertion order, so a and b
            // come out in key order.
            foreach (var p in new SortedDictionary<int, string> { [6] = "b", [5] = "a" }.Each()) seen.Add(p.Value);
            foreach (var p in new Dictionary<int, string> { [7] = "c" }.Each()) seen.Add(p.Value);
            foreach (var x in new HashSet<int> { 8 }.Each()) seen.Add("h" + x);
            Assert.Equal(new[] { "l1", "l2", "q3", "q4", "a", "b", "c", "h8" }, seen);
        }

        /// <summary>
        /// Activate, Deactivate and ChangeActive set activeSelf. The test ends by calling
        /// ChangeActive on a null object, which must not throw.
        /// </summary>
        [Fact]
        public void GameObjectExtensionsSwitchActivity()
        {
            EngineHost.Reset();
            var go = new GameObject("x");
            go.Deactivate();
            Assert.False(go.activeSelf);
            go.Activate();
            Assert.True(go.activeSelf);
            go.ChangeActive(false);
            Assert.False(go.activeSelf);
            go.ChangeActive(true);
            Assert.True(go.activeSelf);
            ((GameObject)null).ChangeActive(true);
        }

        [Fact]
        public void OrthographicBoundsCoverTheView()
        {
            EngineHost.Reset();
            var camera = new GameObject("cam").AddComponent<Camera>();
            camera.transform.position = new Vector3(1, 2, 3);
            camera.orthographicSize = 5;
            camera.aspect = 0.5f;
            // Orthographic size 5 is half the view height, so the height is 10; aspect 0.5 makes
            // the width 5. The box is centred on the camera with zero depth.
            var bounds = camera.OrthographicBounds();
            Near(new Vector3(1, 2, 3), bounds.center);
            Near(new Vector3(5, 10, 0), bounds.size);
        }

        /// <summary>
        /// Destroyed stays false right after Destroy and turns true only after a 1/60 s engine
        /// step.
        /// </summary>
        [Fact]
        public void DestroyedAfterTheFrameEnds()
        {
            EngineHost.Reset();
            var go = new GameObject("x");
            var script = go.AddComponent<ConsoleManager>();
            Assert.False(script.Destroyed());
            UnityEngine.Object.Destroy(go);
            EngineHost.Step(1f / 60);
            Assert.True(script.Destroyed());
        }

        [Fact]
        public void MinMaxRangesDrawInsideTheirBounds()
        {
            UnityEngine.Random.InitState(7);
            // Integer draws include both ends: 200 draws from 1 to 3 yield exactly 1, 2 and 3.
            // Float draws stay within 0.5 to 1.5.
            var ints = new MinMaxInt { min = 1, max = 3 };
            var drawn = Enumerable.Range(0, 200).Select(_ => ints.GetRandomValue()).ToList();
            Assert.Equal(new[] { 1, 2, 3 }, drawn.Distinct().OrderBy(x => x));
            var floats = new MinMaxFloat(0.5f, 1.5f);
            Assert.All(Enumerable.Range(0, 50), _ => Assert.InRange(floats.GetRandomValue(), 0.5f, 1.5f));
            // The generic range from 4 to 9 returns 4, its lower bound.
            Assert.Equal(4, new MinMaxRange<int>(4, 9).GetRandomValue());
        }

        [Fact]
        public void IntVectorMapsYToWorldZ()
        {
            // Set overwrites the constructor's values, and the position keeps x, puts y on world z
            // and sets height 0, so (3, 5) becomes (3, 0, 5).
            var v = new IntVector(1, 1);
            v.Set(3, 5);
            Near(new Vector3(3, 0, 5), v.ToPositionVector());
        }

        [Fact]
        public void PercentRangeRolls()
        {
            UnityEngine.Random.InitState(3);
            var rolls = Enumerable.Range(0, 500).ToList();
            // Over 500 rolls, 0 percent never hits and 100 always hits. At 25 percent the hits
            // must fall between 75 and 175, around the expected 125.
            Assert.DoesNotContain(rolls, _ => Mathematics.IsInPercentRange(0));
            Assert.All(rolls, _ => Assert.True(Mathematics.IsInPercentRange(100)));
            int hits = rolls.Count(_ => Mathematics.IsInPercentRange(25));
            Assert.InRange(hits, 75, 175);
        }

        [Fact]
        public void LayerConverterFindsDeclaredLayers()
        {
            // Declares every LayerType name except the first, Default. Player then maps to layer
            // 8, Model to 15 and Obstacle to 9, whose mask is 1 << 9 = 512.
            EngineHost.DeclareLayers(Enum.GetNames(typeof(LayerType)).Skip(1).ToArray());
            Assert.Equal(0, LayerConverter.GetLayerId(LayerType.Default));
            Assert.Equal(8, LayerConverter.GetLayerId(LayerType.Player));
            Assert.Equal(15, LayerConverter.GetLayerId(LayerType.Model));
            Assert.Equal(1 << 9, LayerConverter.GetLayerMask(LayerType.Obstacle));
        }

        [Fact]
        public void ScaleFactorIsDpiOver160()
        {
            // Screen.dpi is static, so the finally block restores it for other tests; at 320 dpi
            // the scale factor is 320 / 160 = 2.
            float dpi = Screen.dpi;
            try
            {
                Screen.dpi = 320;
                Assert.Equal(2f, DeviceDisplay.ScaleFactor);
            }
            finally
            {
                Screen.dpi = dpi;
            }
        }

        [Fact]
        public void SlerpWithReferenceUpLerpsEulerAnglesOrFallsBack()
        {
            // Yaw 0..90 and pitch 0..60 meet at yaw 45, pitch 30, no roll.
            var q = UnityQuaternionExtensions.SlerpWithReferenceUp(Quaternion.identity, Quaternion.Euler(60, 90, 0), 0.5f, Vector3.up);
            // Forward at yaw 45 and pitch 30 (positive pitch looks down) is (cos30·sin45, -sin30,
            // cos30·cos45) = (0.6124, -0.5, 0.6124). A right vector with y 0 confirms there is no
            // roll.
            Near(new Vector3(0.6124f, -0.5f, 0.6124f), q * Vector3.forward);
            Assert.Equal(0, (q * Vector3.right).y, 3);
            // A looking straight up: plain slerp of (-0.707,0,0,0.707) and (0,0.707,0,0.707).
            q = UnityQuaternionExtensions.SlerpWithReferenceUp(Quaternion.Euler(-90, 0, 0), Quaternion.Euler(0, 90, 0), 0.5f, Vector3.up);
            Near(new Vector3(2f / 3, 2f / 3, 1f / 3), q * Vector3.forward);
        }

        [Fact]
        public void NormalizedScalesToUnitLength()
        {
            var q = new Quaternion(1, 1, 1, 1).Normalized();
            // The vector (1, 1, 1, 1) has length 2, so each component halves to 0.5.
            Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 0.5f }, new[] { q.x, q.y, q.z, q.w });
        }

        [Fact]
        public void CameraRotationToTargetAndBack()
        {
            // The look direction has horizontal length √0.5 split equally between x and z, and a
            // vertical part of -√0.5. That gives 45 degrees of yaw and 45 degrees of downward
            // pitch. Applying the returned angles reproduces the direction, and a zero target
            // gives zero rotation.
            var look = new Vector3(0.5f, -Mathf.Sqrt(0.5f), 0.5f);
            Vector2 rot = Quaternion.identity.GetCameraRotationToTarget(look, Vector3.up);
            Assert.Equal(45, rot.x, 2);
            Assert.Equal(45, rot.y, 2);
            Near(look, Quaternion.identity.ApplyCameraRotation(rot, Vector3.up) * Vector3.forward);
            Assert.Equal(Vector2.zero, Quaternion.identity.GetCameraRotationToTarget(Vector3.zero, Vector3.up));
        }

        [Fact]
        public void InflatedMovesEverySide()
        {
            // Each side moves out by the amount: (1, 1) shifts the origin to (-1, -1) and grows
            // the size to 12 × 6. A negative amount shrinks the rect, giving origin (1, 0.5) and
            // size 8 × 3.
            var r = new Rect(0, 0, 10, 4).Inflated(new Vector2(1, 1));
            Assert.Equal(new[] { -1f, -1f, 12f, 6f }, new[] { r.x, r.y, r.width, r.height });
            r = new Rect(0, 0, 10, 4).Inflated(new Vector2(-1, -0.5f));
            Assert.Equal(new[] { 1f, 0.5f, 8f, 3f }, new[] { r.x, r.y, r.width, r.height });
        }
    }
}
