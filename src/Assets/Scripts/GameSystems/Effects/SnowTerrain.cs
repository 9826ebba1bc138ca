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
    public bool _rtCreated;

    public RenderTexture _originalHeightRT;
    public RenderTexture _displacementPing;
    public Bounds _terrainBounds;

    public Terrain m_terrain;

    public Bounds TerrainBounds { [MethodImpl(MethodImplOptions.NoInlining)]
    get { return _terrainBounds; } }

    public Terrain Terrain { [MethodImpl(MethodImplOptions.NoInlining)]
    get { return m_terrain; } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Use this for initialization
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateOriginalHeight(Shader inHeightShader, Camera inSnowCamera, RenderTexture inTarget)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool EnsureRenderTexture(SnowDepthCamera inSnowDepthCamera, Camera inSnowCamera, Shader inTerrainHeightShader, Dictionary<int, RenderTexture> ioExtraBuffer)
    {
        bool willSetReadyFalse = false;

        return willSetReadyFalse;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DestroyRenderTextures()
    {
        _rtCreated = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateDisplacementMap(CommandBuffer inCommandBuffer, Bounds inActorBounds, Vector3 inActorSnowPos, Camera inSnowCamera, float inUnderTerrain, Material inFilterMaterial, Dictionary<int, RenderTexture> ioExtraBuffer)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetSnow(Material inFilterMaterial)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetSnow(Vector3 worldPos, Action<AsyncGPUReadbackRequest> inCallback)
    {
        return;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        if (_originalHeightRT)
        {
            _originalHeightRT.Destroy();
        }
        if (_displacementPing)
        {
            _displacementPing.Destroy();
        }
    }
}
