// Stand-in for UnityEngine.Timeline: TimelineAsset (duration fixed or from its tracks' ends) and TrackAsset outputs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode { BasedOnClips, FixedLength }
        readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public DurationMode durationMode { get; set; }
        public double fixedDuration { get; set; }
        public override double duration => durationMode == DurationMode.FixedLength ? fixedDuration : tracks.Select(t => t.end).DefaultIfEmpty(0d).Max();
        public override IEnumerable<PlayableBinding> outputs => GetOutputTracks().SelectMany(t => t.outputs);
        public int outputTrackCount => tracks.Count;
        public TrackAsset GetOutputTrack(int index) => tracks[index];
        public IEnumerable<TrackAsset> GetOutputTracks() => tracks.Where(t => !t.muted);

        public T CreateTrack<T>(string name) where T : TrackAsset, new() => CreateTrack<T>(null, name);
        /// <summary>
        /// The parent is ignored and the track is added at the top level. Unity nests it under the
        /// given parent.
        /// </summary>
        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
        {
            var t = CreateInstance<T>();
            t.name = name;
            tracks.Add(t);
            return t;
        }
    }

    public class TrackAsset : PlayableAsset
    {
        public bool muted { get; set; }
        // Stand-in only: where the track's content ends, in seconds (there are no clips).
        public double end { get; set; }
        public override double duration => end;
        public override IEnumerable<PlayableBinding> outputs { get { yield return new PlayableBinding { streamName = name, sourceObject = this, outputTargetType = typeof(Object) }; } }
    }
}
