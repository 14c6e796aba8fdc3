/*
 * Defines a Timeline track that binds to a CinemachineBrain and holds CinemachineShot clips. When
 * Timeline builds the graph, the track labels each clip with the name of the camera it resolves
 * to, then returns a CinemachineMixer playable.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    /// <summary>Timeline clip to control the Cinemachine Virtual Camera behaviour</summary>
    [TrackClipType(typeof(CinemachineShot))]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackColor(0.53f, 0, 0.08f)]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    [Serializable]
    public class CinemachineTrack : UnityEngine.Timeline.TrackAsset
    {
        /// <summary>Overridden to set up the display name based on the resolved VirtualCamera</summary>
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var clips = GetClips();
            // The cast assumes every clip on this track carries a CinemachineShot asset. A clip
            // with any other asset type throws here.
            foreach (var clip in clips)
            {
                var playableAsset = (CinemachineShot)clip.asset;
                // The exposed reference is resolved through the graph's resolver. If it resolves
                // to null, the clip keeps its current display name.
                var vcam = playableAsset.VirtualCamera.Resolve(graph.GetResolver());
                if (vcam != null)
                    clip.displayName = vcam.Name;
            }
            // The mixer is created with zero inputs and then resized to the inputCount that
            // Timeline passes in.
            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
    
    
    internal sealed class CinemachineShotPlayable : PlayableBehaviour
    {
        /// <summary>Properties of a VirtualCamera</summary>
        public CinemachineVirtualCameraBase VirtualCamera;
    }
}
