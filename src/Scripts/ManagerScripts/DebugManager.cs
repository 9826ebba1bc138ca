/*
 * Records debug shapes into named groups inside DebugDrawFrame slots and replays them for
 * inspection. It also offers a few developer helpers, such as spawning test items in front of the
 * player. Every AddDebug* method writes into the slot at _debugDrawFrameRecordIndex, finding or
 * creating the named group there, and skips a shape that group already holds. The Draw* methods
 * read the slot at _debugDrawFrameRenderIndex and draw the group at _debugDrawGroupRenderIndex, or
 * every group. They step those cursors and wrap them through EnsureDebugDrawFrameIndex, and Init
 * must run before the instance is reachable through Inst and Available.
 */
using TalneRex.Data;
using TalneRex.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using TPCamera;
using UnityEngine;

public class DebugManager : AbstractGameManager
{
    public static DebugManager m_instance;
    public bool _available;

    public static DebugManager Inst => m_instance;

    /// <summary>
    /// True only once Init has stored the instance and set _available, so a placed but
    /// uninitialised DebugManager still reads as unavailable.
    /// </summary>
    public static bool Available => m_instance != null && m_instance._available;

    public const int StoreDebugDrawFrames = 10;
    public Transform hero;
    public bool useDebugKeys;
    public bool videoRecordingMode;
    public bool superGodMode = false;
    public bool hideHUD = false;
    public AdditiveScene _additiveScene;
    public ThirdPersonCamera tpc;

    [HideInInspector]
    public List<Transform> teleportLocations;
    public float pullswitchFinishDistance;

    [Header("Debug Spawn")]
    public StaticDataType spawnType;
    public string spawnID;
    public float spawnHeight;
    public float spawnRadius;
    [InspectorButton("Spawn", "Spawn", 200, false)] public int spawnAmount;

    [Header("Debug Thorw")]
    public float throwForward;
    public float throwUp;
    public float throwDrop;
    [Space]
    public StaticDataType bowType;
    public string bowID;

    [Header("Debug Draws")]
    public Color[] debugDrawColors;

    /// <summary>
    /// Describes the recording slot as its frameCount and then its group count; for example, frame
    /// 120 with 3 groups gives "120, 3". The slot and its groups list must already exist, or this
    /// throws.
    /// </summary>
    public string CurrentDebugDrawFrame => _debugDrawFrames[_debugDrawFrameRecordIndex].frameCount.ToString() + ", " + _debugDrawFrames[_debugDrawFrameRecordIndex].groups.Count.ToString();

    /// <summary>
    /// Describes the replay cursor as the frame slot and then the group index, e.g. "4, 0".
    /// </summary>
    public string CurrentDebugDrawGroup => string.Empty + _debugDrawFrameRenderIndex.ToString() + ", " + _debugDrawGroupRenderIndex.ToString();

    public Player _player;
    public GameMain _gameMain;
    public UIManager _uiManager;

    public int _debugDrawFrameRecordIndex;
    /// <summary>
    /// Replay cursor, made of a frame slot and a group inside that slot. The group index is shared
    /// across slots, so after a frame step EnsureDebugDrawFrameIndex may wrap it to fit the new
    /// slot's group count.
    /// </summary>
    public int _debugDrawFrameRenderIndex;
    public int _debugDrawGroupRenderIndex;
    public DebugDrawFrame[] _debugDrawFrames;

    /// <summary>
    /// Generates spawnAmount items of spawnType/spawnID scattered around a point 3 units in front
    /// of the player; an amount of zero or less spawns nothing.
    /// </summary>
    public void Spawn()
    {
        for (int i = 0; i < spawnAmount; i++)
        {
            Vector2 t = UnityEngine.Random.insideUnitCircle * spawnRadius;

            // Example: a player at the origin facing +Z with t = (1, -0.5) and spawnHeight 2 gives
            // (0,0,3) + (1,2,-0.5) = (1, 2, 2.5). The circle's y becomes the world Z offset.
            Vector3 pos = _player.transform.position + _player.transform.forward * 3f + new Vector3(t.x, spawnHeight, t.y);

            ItemData ret = ItemSystemManager.Inst.GenerateItem(spawnType, spawnID, pos);
        }
    }

    /// <summary>
    /// Named bucket of shapes; Draw renders them in the order they were added.
    /// </summary>
    public class DebugDrawGroup
    {
        public string name;
        public List<DebugDraw> draws;

        public void Draw()
        {
            foreach (DebugDraw dd in draws)
            {
                dd.Draw();
            }
        }
    }

    public class DebugDrawFrame
    {
        public int frameCount;
        public List<DebugDrawGroup> groups;

        /// <summary>
        /// Returns the group called inGroupName, or creates and appends one when none matches, so
        /// the result can be added to directly.
        /// </summary>
        public DebugDrawGroup FindOrAdd(string inGroupName)
        {
            // A fresh list skips the empty-name shortcut below, so the first empty-name lookup
            // creates a group with that name. Later empty-name lookups return the first group,
            // whatever its name.
            if(groups == null)
            {
                groups = new List<DebugDrawGroup>();
            }
            else if(inGroupName == string.Empty)
            {
                return groups[0];
            }

            foreach (DebugDrawGroup ddg in groups)
            {
                if (ddg.name == inGroupName)
                {
                    return ddg;
                }
            }

            DebugDrawGroup newDdg = new DebugDrawGroup();
            newDdg.name = inGroupName;
            newDdg.draws = new List<DebugDraw>();

            groups.Add(newDdg);

            return newDdg;
        }
    }

    /// <summary>
    /// Publishes the singleton and flags it available before subscribing, then finishes at once;
    /// OnDestroy removes the same SceneLoaded subscription.
    /// </summary>
    public override IEnumerator Init()
    {
        m_instance = this;
        _available = true;

        SubscribeEvent<GameScene>(SceneLoaded);

        yield break;
    }

    public void OnDestroy()
    {
        UnsubscribeEvent<GameScene>(SceneLoaded);
    }

    public void SceneLoaded(GameScene obj)
    {
    }

    /// <summary>
    /// Closes the InGameObjectSprite on the given object if it has one; objects without that
    /// component are left alone.
    /// </summary>
    public void HideInGameTutorialPrompts(GameObject inGameObject)
    {
        InGameObjectSprite tObj = inGameObject.GetComponent<InGameObjectSprite>();

        if (tObj != null)
        {
            tObj.Close();
        }
    }

    /// <summary>
    /// Draws the cursor's current group without moving or wrapping the cursor, so it relies on the
    /// last step having left both indices in range. An empty slot draws nothing.
    /// </summary>
    public void DrawCurrentDebugDrawFrame()
    {
        DebugDrawFrame ddf = _debugDrawFrames[_debugDrawFrameRenderIndex];

        if (ddf == null)
        {
            return;
        }

        ddf.groups[_debugDrawGroupRenderIndex].Draw();
    }

    /// <summary>
    /// Steps the frame cursor back one slot (0 wraps to 9), refits the group cursor to that slot,
    /// then draws that one group.
    /// </summary>
    public void DrawPreviousDebugDrawFrame()
    {
        _debugDrawFrameRenderIndex--;

        EnsureDebugDrawFrameIndex();

        DebugDrawFrame ddf = _debugDrawFrames[_debugDrawFrameRenderIndex];

        if (ddf == null)
        {
            return;
        }

        ddf.groups[_debugDrawGroupRenderIndex].Draw();
    }

    /// <summary>
    /// Forward counterpart of the previous-frame step, with 9 wrapping to 0.
    /// </summary>
    public void DrawNextDebugDrawFrame()
    {
        _debugDrawFrameRenderIndex++;

        EnsureDebugDrawFrameIndex();

        DebugDrawFrame ddf = _debugDrawFrames[_debugDrawFrameRenderIndex];

        if (ddf == null)
        {
            return;
        }

        ddf.groups[_debugDrawGroupRenderIndex].Draw();
    }

    /// <summary>
    /// Draws every group of the cursor's slot and ignores the group cursor.
    /// </summary>
    public void DrawAllDebugDrawGroup()
    {
        DebugDrawFrame ddf = _debugDrawFrames[_debugDrawFrameRenderIndex];

        if (ddf == null)
        {
            return;
        }

        foreach (DebugDrawGroup ddg in ddf.groups)
        {
            ddg.Draw();
        }
    }

    /// <summary>
    /// Steps the group cursor back within the current slot, wrapping from 0 to the last group; the
    /// frame cursor only changes if it was already out of range.
    /// </summary>
    public void DrawPreviousDebugDrawGroup()
    {
        _debugDrawGroupRenderIndex--;

        EnsureDebugDrawFrameIndex();

        DebugDrawFrame ddf = _debugDrawFrames[_debugDrawFrameRenderIndex];

        if (ddf == null)
        {
            return;
        }

        ddf.groups[_debugDrawGroupRenderIndex].Draw();
    }

    /// <summary>
    /// Steps the group cursor forward; stepping past the last group wraps back to 0.
    /// </summary>
    public void DrawNextDebugDrawGroup()
    {
        _debugDrawGroupRenderIndex++;

        EnsureDebugDrawFrameIndex();

        DebugDrawFrame ddf = _debugDrawFrames[_debugDrawFrameRenderIndex];

        if (ddf == null)
        {
            return;
        }

        ddf.groups[_debugDrawGroupRenderIndex].Draw();
    }

    /// <summary>
    /// Wraps both replay cursors into range: first the frame index cycles over slots 0 to 9, then
    /// the group index cycles over that slot's groups.
    /// </summary>
    public void EnsureDebugDrawFrameIndex()
    {
        if (_debugDrawFrameRenderIndex < 0)
        {
            _debugDrawFrameRenderIndex = 9;
        }
        else if (_debugDrawFrameRenderIndex > 9)
        {
            _debugDrawFrameRenderIndex = 0;
        }

        // An empty slot leaves the group index unchecked, so it may stay out of range until a
        // populated slot is reached.
        DebugDrawFrame ddf = _debugDrawFrames[_debugDrawFrameRenderIndex];

        if (ddf == null)
        {
            return;
        }

        // Example: in a slot with 3 groups, -1 becomes 2 and 3 becomes 0, while indices from 0 to
        // 2 are kept.
        if (_debugDrawGroupRenderIndex < 0)
        {
            _debugDrawGroupRenderIndex = ddf.groups.Count - 1;
        }
        else if (_debugDrawGroupRenderIndex > ddf.groups.Count - 1)
        {
            _debugDrawGroupRenderIndex = 0;
        }
    }

    public void AddDebugArrow(string inGroupName, Vector3 inStart, Vector3 inDirection, bool inDebugBreak)
    {
        AddDebugArrow(inGroupName, inStart, inDirection, Color.white, inDebugBreak);
    }

    /// <summary>
    /// Adds an arrow from inStart along inDirection to the recording slot's group, unless an arrow
    /// with the same start and direction is already there.
    /// </summary>
    public void AddDebugArrow(string inGroupName, Vector3 inStart, Vector3 inDirection, Color inColor, bool inDebugBreak)
    {
        // Colour and debugBreak are not compared, so repeating an arrow with a new colour keeps
        // the first arrow's colour. Vector3 == treats very close vectors as equal.
        if (!_debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Exists(o => o.start == inStart && o.vector == inDirection && o.type == DebugDraw.Type.Arrow)) //Exist check
        {
            DebugDraw newDebugDraw = new DebugDraw();
            newDebugDraw.type = DebugDraw.Type.Arrow;
            newDebugDraw.start = inStart;
            newDebugDraw.vector = inDirection;
            newDebugDraw.color = inColor;
            newDebugDraw.debugBreak = inDebugBreak;

            // This second lookup returns the group that the check above found or created, so no
            // duplicate group is made.
            _debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Add(newDebugDraw);
        }
    }
    public void AddDebugBox(string inGroupName, Vector3 inCenter, Vector3 inRotation, Vector3 inSize, bool inDebugBreak)
    {
        AddDebugBox(inGroupName, inCenter, inRotation, inSize, Color.white, inDebugBreak);
    }

    public void AddDebugBox(string inGroupName, Vector3 inCenter, Vector3 inRotation, Vector3 inSize, Color inColor, bool inDebugBreak)
    {
        // For boxes, start holds the centre, vector the rotation and vector2 the size; all three
        // must match for a box to count as a duplicate.
        if (!_debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Exists(o => o.start == inCenter && o.vector == inRotation && o.vector2 == inSize && o.type == DebugDraw.Type.Box)) //Exist check
        {
            DebugDraw newDebugDraw = new DebugDraw();
            newDebugDraw.type = DebugDraw.Type.Box;
            newDebugDraw.start = inCenter;
            newDebugDraw.vector = inRotation;
            newDebugDraw.vector2 = inSize;
            newDebugDraw.color = inColor;
            newDebugDraw.debugBreak = inDebugBreak;

            _debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Add(newDebugDraw);
        }
    }

    public void AddDebugCloseSegments(string inGroupName, Vector3[] inPoints, bool inDebugBreak)
    {
        AddDebugCloseSegments(inGroupName, inPoints, Color.white, inDebugBreak);
    }

    public void AddDebugCloseSegments(string inGroupName, Vector3[] inPoints, Color inColor, bool inDebugBreak)
    {
        // Arrays compare by reference here, so only the same Vector3[] instance counts as a
        // duplicate; a new array holding equal points is added again.
        if (!_debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Exists(o => o.points == inPoints && o.type == DebugDraw.Type.CloseSegments)) //Exist check
        {
            DebugDraw newDebugDraw = new DebugDraw();
            newDebugDraw.type = DebugDraw.Type.CloseSegments;
            newDebugDraw.points = inPoints;
            newDebugDraw.color = inColor;
            newDebugDraw.debugBreak = inDebugBreak;

            _debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Add(newDebugDraw);
        }
    }

    public void AddDebugSphere(string inGroupName, Vector3 inCenter, float inRadisu, bool inDebugBreak)
    {
        AddDebugSphere(inGroupName, inCenter, inRadisu, Color.white, inDebugBreak);
    }

    public void AddDebugSphere(string inGroupName, Vector3 inCenter, float inRadisu, Color inColor, bool inDebugBreak)
    {
        // Spheres match on centre and radius, and the radius uses exact float equality.
        if (!_debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Exists(o => o.start == inCenter &&  o.radius == inRadisu && o.type == DebugDraw.Type.Sphere)) //Exist check
        {
            DebugDraw newDebugDraw = new DebugDraw();
            newDebugDraw.type = DebugDraw.Type.Sphere;
            newDebugDraw.start = inCenter;
            newDebugDraw.radius = inRadisu;
            newDebugDraw.color = inColor;
            newDebugDraw.debugBreak = inDebugBreak;

            _debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Add(newDebugDraw);
        }
    }

    public void AddDebugCapsule(string inGroupName, Vector3 inStart, Vector3 inEnd, float inRadisu, bool inDebugBreak)
    {
        AddDebugCapsule(inGroupName, inStart, inEnd, inRadisu, Color.white, inDebugBreak);
    }

    public void AddDebugCapsule(string inGroupName, Vector3 inStart, Vector3 inEnd, float inRadisu, Color inColor, bool inDebugBreak)
    {
        if (!_debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Exists(o => o.start == inStart && o.end == inEnd && o.radius == inRadisu && o.type == DebugDraw.Type.Capsule)) //Exist check
        {
            DebugDraw newDebugDraw = new DebugDraw();
            newDebugDraw.type = DebugDraw.Type.Capsule;
            newDebugDraw.start = inStart;
            newDebugDraw.end = inEnd;
            newDebugDraw.radius = inRadisu;
            newDebugDraw.color = inColor;
            newDebugDraw.debugBreak = inDebugBreak;

            _debugDrawFrames[_debugDrawFrameRecordIndex].FindOrAdd(inGroupName).draws.Add(newDebugDraw);
        }
    }

    public void OnDrawGizmos()
    {
        
    }
}
