/*
 * Component that holds the settings for delaying a game object and a script: frames to wait and
 * frames to hold back other such range checks. Its only exposed state is _awakeFrame, read through
 * the get-only AwakeFrame. Awake and OnDestroy are the Unity lifecycle hooks it defines.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Streaming
{
    public class DelayActivate : MonoBehaviour
    {
        [Description("Usage", "Use this script to delay activate game object and script after this script enable. This will work when we are in open world and streaming.", 2)]
        [Tooltip("Which game object we want to delay")]
        public GameObject delayGameObject;
        [Tooltip("Which script we want to delay")]
        public MonoBehaviour delayScript;
        [Tooltip("How many frames we want to delay")]
        public int delayFrames;
        [Tooltip("How many frame we want to block other DelayActivate or MasterAI objects range check.")]
        public int blockFrames;

        public int _awakeFrame;

        #region Set/Get
        public int AwakeFrame { [MethodImpl(MethodImplOptions.NoInlining)]get {
            return _awakeFrame;
        }}
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Awake() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDestroy() { }
        #endregion
    }
}
