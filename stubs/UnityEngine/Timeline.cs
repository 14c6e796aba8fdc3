// Stand-in for Unity's Playables and Timeline modules, written for this project: the graph's
// resolver, exposed references, script playables with their input count, and tracks holding clips.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        /// <summary>The resolver's object for exposedName, else the default value.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                var value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid)
                    return value as T;
            }
            return defaultValue as T;
        }
    }

    public struct PlayableGraph
    {
        private IExposedPropertyTable resolver;

        /// <summary>
        /// Takes the resolver directly, whereas Unity's PlayableGraph.Create takes a name and the
        /// resolver is set with SetResolver.
        /// </summary>
        public static PlayableGraph Create(IExposedPropertyTable resolver) => new PlayableGraph { resolver = resolver };

        public IExposedPropertyTable GetResolver() => resolver;
    }

    public class PlayableBehaviour { }

    public class PlayableAsset : ScriptableObject { }

    public struct Playable
    {
        internal int inputCount;

        public int GetInputCount() => inputCount;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private Playable playable;

        /// <summary>
        /// The graph is ignored and no playable is added to it, unlike Unity, which creates the
        /// playable inside the graph.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T> { playable = new Playable { inputCount = inputCount } };

        public void SetInputCount(int value) => playable.inputCount = value;

        public static implicit operator Playable(ScriptPlayable<T> scriptPlayable) => scriptPlayable.playable;
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    public class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
    }

    public class TimelineAsset : ScriptableObject
    {
        public enum MediaType { Animation, Audio, Texture, Video, Script, Hybrid, Group }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;

        public TimelineClip CreateClip(PlayableAsset asset)
        {
            var clip = new TimelineClip { asset = asset, displayName = asset.GetType().Name };
            clips.Add(clip);
            return clip;
        }

        /// <summary>
        /// Gives an empty playable with no inputs, whereas Unity's base class builds a mixer with
        /// inputCount inputs.
        /// </summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => default;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaTypeAttribute : Attribute
    {
        public TrackMediaTypeAttribute(TimelineAsset.MediaType mediaType) { }
    }
}
