using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
    public class SRQuest : StaticRecord
    {
        public const int MaxMarkerCount = 1;

        public SRMarker[] markers;
        public QuestBirdPriority birdMusicPriority = new QuestBirdPriority();
    }
}
