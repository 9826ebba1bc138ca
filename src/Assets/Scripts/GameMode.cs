/*
 * Base MonoBehaviour for game modes: subclasses such as MenuMode override the empty EnterMode and
 * ExitMode hooks to start and tear down their own state, and Mode names the two states, Menu and
 * InGame.
 */
using UnityEngine;
using TalneRex.Manager;
using TalneRex.Utility;
using TalneRex.Data;
using TPCamera;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using UnityEngine.Rendering;
using TalneRex;
using MotionDataStore = TalneRex.MotionDataStore;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;

public class GameMode : MonoBehaviour
{
    public enum Mode
    {
        Menu,
        InGame
    }
    
    /// <summary>
    /// Empty by default, so a mode with no setup needs no override.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void EnterMode() {
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void ExitMode() {
    }
}
