/*
 * Say and SayDuration queue lines, and Update shows them one at a time, each for its own duration,
 * then clears both texts once the queue is empty. Awake makes the most recently awakened manager
 * the static Instance. CallActionObject works apart from the queue and switches on listed objects
 * by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.Manager
{
    // The story's lines, said by its speakers one after another, and the objects that its events switch on by name.
    public class StoryManager : MonoBehaviour
    {
        public struct Line
        {
            public string speaker;
            public string text;
            public float duration;
        }

        public static StoryManager Instance;

        [Tooltip("The story's event objects; calling one by its name switches it on")]
        public GameObject[] actionObjects = new GameObject[0];
        [Tooltip("How long a line stays when no time is given")]
        public float lineDuration = 3f;
        public Text speakerText;
        public Text lineText;

        public Queue<Line> _lines = new Queue<Line>();
        public float _lineEndTime;

        public void Awake()
        {
            Instance = this;
        }

        public void Say(string inSpeaker, string inText)
        {
            SayDuration(inSpeaker, inText, lineDuration);
        }

        public void SayDuration(string inSpeaker, string inText, float inDuration)
        {
            _lines.Enqueue(new Line { speaker = inSpeaker, text = inText, duration = inDuration });
        }

        /// <summary>
        /// Every listed object with a matching name is switched on, so duplicates of a name all
        /// activate. Null entries are skipped, and an unknown name does nothing.
        /// </summary>
        public void CallActionObject(string inName)
        {
            foreach (GameObject actionObject in actionObjects)
                if (actionObject != null && actionObject.name == inName)
                    actionObject.SetActive(true);
        }

        // Shows the next line once the one on screen has had its time, and clears the text when none is left.
        public void Update()
        {
            // A line of duration 3 shown at time 10 holds until 13. _lineEndTime starts at 0, so
            // the first frame goes straight to the queue.
            if (Time.time < _lineEndTime)
                return;
            if (_lines.Count == 0)
            {
                // With nothing queued, the texts are cleared again on every frame, not only once.
                SetText(string.Empty, string.Empty);
                return;
            }
            Line line = _lines.Dequeue();
            _lineEndTime = Time.time + line.duration;
            SetText(line.speaker, line.text);
            Debug.Log(line.speaker + ": " + line.text);
        }

        public void SetText(string inSpeaker, string inText)
        {
            if (speakerText != null)
                speakerText.text = inSpeaker;
            if (lineText != null)
                lineText.text = inText;
        }
    }
}
