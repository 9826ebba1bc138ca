/*
 * Owns the snow render textures for one terrain. Awake derives the terrain's world bounds from its
 * terrainData and registers with SnowDepthCamera.Inst. EnsureRenderTexture creates four textures
 * through that camera the first time it is called and copies the baked original height into one of
 * them. GenerateDisplacementMap records a filtered blit from the deformation map into the
 * displacement texture when an actor's bounds overlap the terrain. ResetSnow refills the
 * displacement textures from the original height. DestroyRenderTextures frees all four and clears
 * the created flag, so a later EnsureRenderTexture call builds them again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Rendering;
using System;

public class SnowTerrain : MonoBehaviour
{
    [Tooltip("The texture size to store original terrain height. This should be around 3 times of terrain width")]
    public int m_OriginalHeightMapSize;
    [Tooltip("The original terrain height we generated in world build tool")]
    public Texture2D terrainOriginalHeight;
    [Tooltip("The texture size to store displacement map. This should be the same or double of Original Height Map Size")]
    public int displacementTextureSize;
    [Tooltip("We use snow bound center and radius to know if this snow terrain is still close enough and want to keep the snow. True means we want to ignore the test and keep the snow talnerex where it is. Usually scave will be true.")]
    public bool ignoreSnowBound;

    public bool _failedNewRT;
    /// <summary>
    /// Set by EnsureRenderTexture when the textures are built, and cleared by
    /// DestroyRenderTextures.
    /// </summary>
    public bool _rtCreated;

    public RenderTexture _originalHeightRT;
    public RenderTexture _displacementPing;
    public Bounds _terrainBounds;

    public Terrain m_terrain;

    [Tooltip("How much the snow height changes where actors press it: x down, y up, z/w unused")]
    public Vector4 snowHeightChange = new Vector4(1f, 0f, 0f, 0f);
    public float _resolution;
    public RenderTexture SnowDeformationMap;
    public RenderTexture SnowDisplacementDestinationRT;

    public RenderTexture SnowDeformationDisplacement { get { return _displacementPing; } }
    public RenderTexture OriginalTerrainHeightMap { get { return _originalHeightRT; } }
    public float terrainWidth { get { return _terrainBounds.size.x; } }
    public float terrainLength { get { return _terrainBounds.size.z; } }
    public float terrainHeight { get { return _terrainBounds.size.y; } }
    /// <summary>
    /// World X becomes the rect's x and world Z its y. Bounds with min (100,0,200) and size
    /// (500,300,400) give Rect(100,200,500,400).
    /// </summary>
    public Rect RectZX { get { return new Rect(_terrainBounds.min.x, _terrainBounds.min.z, _terrainBounds.size.x, _terrainBounds.size.z); } }

    public Bounds TerrainBounds { [MethodImpl(MethodImplOptions.NoInlining)]
    get { return _terrainBounds; } }

    public Terrain Terrain { [MethodImpl(MethodImplOptions.NoInlining)]
    get { return m_terrain; } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Use this for initialization
    public void Awake()
    {
        if (m_terrain == null)
            m_terrain = GetComponent<Terrain>();
        // Without a Terrain or terrainData, the size is zero, which gives empty bounds at the
        // transform position and a _resolution of 0.
        Vector3 size = m_terrain != null && m_terrain.terrainData != null ? m_terrain.terrainData.size : Vector3.zero;
        // The terrain's position is its minimum corner, so the centre is offset by half the size.
        // Position (0,0,0) with size (1000,600,800) gives centre (500,300,400).
        _terrainBounds = new Bounds(transform.position + size * 0.5f, size);
        // This takes the larger horizontal side, so a 1000 by 800 terrain gives 1000.
        _resolution = Mathf.Max(size.x, size.z);
        // Registration happens only if the singleton already exists at Awake time. OnDestroy
        // undoes it.
        if (SnowDepthCamera.Inst != null)
            SnowDepthCamera.Inst.RegisterSnowTerrain(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateOriginalHeight(Shader inHeightShader, Camera inSnowCamera, RenderTexture inTarget)
    {
        // The height target is filled by a plain Graphics.Blit of the baked texture. If no texture
        // is assigned, the target is left as created.
        if (terrainOriginalHeight != null)
            Graphics.Blit(terrainOriginalHeight, inTarget);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool EnsureRenderTexture(SnowDepthCamera inSnowDepthCamera, Camera inSnowCamera, Shader inTerrainHeightShader, Dictionary<int, RenderTexture> ioExtraBuffer)
    {
        // Returns true only on the call that creates the textures. Later calls return false until
        // DestroyRenderTextures clears _rtCreated.
        bool willSetReadyFalse = false;

        if (!_rtCreated)
        {
            // The original height map is m_OriginalHeightMapSize square, and the three
            // displacement-format textures share displacementTextureSize.
            _originalHeightRT = inSnowDepthCamera.CreateTerrainHeightRenderTexture(m_OriginalHeightMapSize, m_OriginalHeightMapSize);
            _displacementPing = inSnowDepthCamera.CreateSnowDisplacementRenderTexture(displacementTextureSize, displacementTextureSize);
            SnowDisplacementDestinationRT = inSnowDepthCamera.CreateSnowDisplacementRenderTexture(displacementTextureSize, displacementTextureSize);
            SnowDeformationMap = inSnowDepthCamera.CreateSnowDisplacementRenderTexture(displacementTextureSize, displacementTextureSize);
            // The height map is filled right after creation, so it is ready by the time the flag
            // is set.
            GenerateOriginalHeight(inTerrainHeightShader, inSnowCamera, _originalHeightRT);
            _rtCreated = true;
            willSetReadyFalse = true;
        }

        return willSetReadyFalse;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DestroyRenderTextures()
    {
        // Fields that are null are skipped, so this is harmless when nothing was created.
        foreach (RenderTexture rt in new[] { _originalHeightRT, _displacementPing, SnowDisplacementDestinationRT, SnowDeformationMap })
            if (rt != null)
                Destroy(rt);
        // Clearing the fields and the flag lets the next EnsureRenderTexture rebuild all four
        // textures.
        _originalHeightRT = _displacementPing = SnowDisplacementDestinationRT = SnowDeformationMap = null;
        _rtCreated = false;
    }

    // No longer near the player: its snow textures are freed.
    public void SnowDestroy()
    {
        DestroyRenderTextures();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateDisplacementMap(CommandBuffer inCommandBuffer, Bounds inActorBounds, Vector3 inActorSnowPos, Camera inSnowCamera, float inUnderTerrain, Material inFilterMaterial, Dictionary<int, RenderTexture> ioExtraBuffer)
    {
        // Nothing is recorded if the textures don't exist yet or the actor's axis-aligned bounds
        // miss the terrain's bounds.
        if (!_rtCreated || !_terrainBounds.Intersects(inActorBounds))
            return;
        inCommandBuffer.SetRenderTarget(_displacementPing);
        // This is only recorded into the command buffer. It reads SnowDeformationMap through the
        // filter material into _displacementPing when the buffer executes.
        inCommandBuffer.Blit(SnowDeformationMap, _displacementPing, inFilterMaterial);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetSnow(Material inFilterMaterial)
    {
        // _originalHeightRT is the source and is not itself reset. Only the three displacement
        // textures are overwritten.
        foreach (RenderTexture rt in new[] { _displacementPing, SnowDisplacementDestinationRT, SnowDeformationMap })
            if (rt != null)
                Graphics.Blit(_originalHeightRT, rt, inFilterMaterial);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetSnow(Vector3 worldPos, Action<AsyncGPUReadbackRequest> inCallback)
    {
        return;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        if (SnowDepthCamera.Inst != null)
            SnowDepthCamera.Inst.UnregisterSnowTerrain(this);
        // The implicit bool test on a Unity object is false for null or already destroyed
        // textures, so textures that DestroyRenderTextures already freed are skipped.
        if (_originalHeightRT)
        {
            Destroy(_originalHeightRT);
        }
        if (_displacementPing)
        {
            Destroy(_displacementPing);
        }
        if (SnowDeformationMap)
        {
            Destroy(SnowDeformationMap);
        }
        if (SnowDisplacementDestinationRT)
        {
            Destroy(SnowDisplacementDestinationRT);
        }
    }
}
