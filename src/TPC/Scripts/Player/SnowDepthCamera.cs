using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Experimental.Rendering;

public class SnowDepthCamera : MonoBehaviour {

    public static SnowDepthCamera _inst;

    public static SnowDepthCamera Inst { get { return _inst; } }

    public static bool Available {
        get {
            return _inst;
        }
    }

    public static List<ActorsInfo> _allActors = new List<ActorsInfo>();

    [Tooltip("Within this radius snow depth actors will render, snow depth actors with always render will ignore this.")]
    public float actorRenderRadius = 20f;
    [Tooltip("We want to put the camera under the player position a little bit, not just right under near clip planes")]
    public float m_UnderTerrain = 1f;

    public float m_MaxSnowDepth = 0.5f;

    [Tooltip("The radius around player to use Snow Terrain Tessellations. Bigger mean longer snow trails can keep, but use more memory")]
    public float useSnowRadius = 40;


    public Shader m_SnowDepthShader;
    public Shader m_SnowFilterShader;
    public Shader m_TerrainHeightShader;

    //  SnowTerrainList
    public List<SnowTerrain> _snowTerrains = new List<SnowTerrain>();

    public RenderTextureFormat _actorDepthRTFormat = RenderTextureFormat.R16;
    public RenderTextureFormat _originalHeightRTFormat = RenderTextureFormat.RHalf;
    public RenderTextureFormat _snowDisplacementRTFormat = RenderTextureFormat.RGHalf;

    public Camera m_camera;
    public CommandBuffer m_snowDepthCommand;
    public Material m_snowDepthMaterial;
    public Material m_filterMaterial;

    #region Singleton

    public RenderTextureFormat SnowDisplacementRTFormat {
        get {
            RenderTextureSupportComputeShader rTS = new RenderTextureSupportComputeShader();
            rTS.CheckHDRSupport();
            bool supportHDRRender = rTS.supportsHDRTextures;

            if (supportHDRRender) _snowDisplacementRTFormat = RenderTextureFormat.RGHalf;
            else _snowDisplacementRTFormat = RenderTextureFormat.DefaultHDR;

            return _snowDisplacementRTFormat;
        }
    }

    #endregion

    #region Initialization

    public void Awake() {
        _inst = this;

        CreateMaterials();
    }

    public RenderTexture CreateTerrainHeightRenderTexture(int inWidth, int inHeight) {
        RenderTexture newRenderTexture = new RenderTexture(
                inWidth,
                inHeight,
                0,
                _originalHeightRTFormat,
                RenderTextureReadWrite.sRGB) {
            anisoLevel = 0,
            antiAliasing = 1,
            autoGenerateMips = false,
            bindTextureMS = false,
            depthStencilFormat = GraphicsFormat.None, // render texture depth buffer format
            dimension = UnityEngine.Rendering.TextureDimension.Tex2D, // render texture dimensionality type
            enableRandomWrite = false, // render texture is read / write enabled
            filterMode = FilterMode.Bilinear,
            mipMapBias = 0f,
            name = "Snow Original Height RenderTexture",
            volumeDepth = 0,
            vrUsage = VRTextureUsage.TwoEyes,
            wrapMode = TextureWrapMode.Clamp,
            wrapModeU = TextureWrapMode.Clamp,
            wrapModeV = TextureWrapMode.Clamp,
            wrapModeW = TextureWrapMode.Clamp
        };

        return newRenderTexture;
    }

    public RenderTexture CreateSnowDisplacementRenderTexture(int inWidth, int inHeight) {
        RenderTexture newRenderTexture = new RenderTexture(
                inWidth,
                inHeight,
                0,
                SnowDisplacementRTFormat,
                RenderTextureReadWrite.sRGB) {
            anisoLevel = 0,
            antiAliasing = 1,
            autoGenerateMips = false,
            bindTextureMS = false,
            depthStencilFormat = GraphicsFormat.None, // render texture depth buffer format
            dimension = UnityEngine.Rendering.TextureDimension.Tex2D, // render texture dimensionality type
            enableRandomWrite = false, // render texture is read / write enabled
            filterMode = FilterMode.Bilinear,
            mipMapBias = 0f,
            name = "Snow Displacement RenderTexture",
            volumeDepth = 0,
            vrUsage = VRTextureUsage.TwoEyes,
            wrapMode = TextureWrapMode.Clamp,
            wrapModeU = TextureWrapMode.Clamp,
            wrapModeV = TextureWrapMode.Clamp,
            wrapModeW = TextureWrapMode.Clamp
        };

        return newRenderTexture;
    }

    public void OnDestroy() {
        for (int i = 0; i < _snowTerrains.Count; i++) {
            if (_snowTerrains[i].SnowDeformationMap)
                DestroyImmediate(_snowTerrains[i].SnowDeformationMap);
            if (_snowTerrains[i].SnowDeformationDisplacement)
                DestroyImmediate(_snowTerrains[i].SnowDeformationDisplacement);
            if (_snowTerrains[i].OriginalTerrainHeightMap)
                DestroyImmediate(_snowTerrains[i].OriginalTerrainHeightMap);
        }
    }

    // The snow of the terrains that the area at the position reaches (radius across, height up and down) goes back to untouched.
    public void RemoveSnowAtPosition(Vector3 inPosition, float inRadius, float inHeight) {
        Bounds area = new Bounds(inPosition, new Vector3(inRadius * 2f, inHeight * 2f, inRadius * 2f));
        foreach (SnowTerrain terrain in _snowTerrains) {
            if (terrain.TerrainBounds.Intersects(area))
                terrain.ResetSnow(m_filterMaterial);
        }
    }

    public void ResetAllSnow() {
        foreach (SnowTerrain terrain in _snowTerrains) {
            terrain.ResetSnow(m_filterMaterial);
        }
    }

    #endregion

    #region Update

    public void LateUpdate() {
        if (!UpdateSnowBound())
            return;

        _snowBound.extents = new Vector3(0.1f, 10f, 0.1f);

        //  Update
        UpdateSnowTerrainResource();
    }

    #endregion

    #region Register and Unregister Snow Terrain

    public void RegisterSnowTerrain(SnowTerrain inSnowTerrain) {
        _snowTerrains.Add(inSnowTerrain);
    }

    public void UnregisterSnowTerrain(SnowTerrain inSnowTerrain) {
        _snowTerrains.Remove(inSnowTerrain);
    }

    public static void RegisterSnowDepthActor(SnowDepthActor inActor) {
        bool found = false;
        for (int index = 0; index < _allActors.Count; index++) {
            if (inActor.m_SnowCameraSize == _allActors[index].m_SnowCameraSize
                && inActor.m_SnowDepthTextureSize == _allActors[index].m_SnowDepthTextureSize) {
                found = true;
                _allActors[index].m_SnowActors.Add(inActor);
                break;
            }
        }

        if (!found) {
            ActorsInfo newInfo = new ActorsInfo();
            newInfo.m_SnowActors = new List<SnowDepthActor>();
            newInfo.m_SnowActors.Add(inActor);
            newInfo.m_SnowCameraSize = inActor.m_SnowCameraSize;
            newInfo.m_SnowDepthTextureSize = inActor.m_SnowDepthTextureSize;
            _allActors.Add(newInfo);
        }
    }

    public static void UnregisterSnowDepthActor(SnowDepthActor inActor) {
        for (int index = 0; index < _allActors.Count; index++) {
            if (inActor.m_SnowCameraSize == _allActors[index].m_SnowCameraSize && inActor.m_SnowDepthTextureSize == _allActors[index].m_SnowDepthTextureSize) {
                _allActors[index].m_SnowActors.Remove(inActor);
                break;
            }
        }
    }

    public class ActorsInfo {
        public float m_SnowCameraSize;
        public int m_SnowDepthTextureSize;
        public List<SnowDepthActor> m_SnowActors;
    }

    #endregion

    #region Materials

    public void CreateMaterials() {
        m_snowDepthCommand = new CommandBuffer();
        m_snowDepthCommand.name = "Snow Depth";

        m_camera = gameObject.AddComponentIfDoesntExist<Camera>();
        m_camera.clearFlags = CameraClearFlags.SolidColor;
        m_camera.backgroundColor = Color.black;
        m_camera.orthographic = true;
        m_camera.cullingMask = 1 << gameObject.layer;
        m_camera.useOcclusionCulling = false;
        m_camera.enabled = false;

        if (m_SnowDepthShader != null) {
            m_snowDepthMaterial = new Material(m_SnowDepthShader);
            m_snowDepthMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        if (m_SnowFilterShader != null) {
            m_filterMaterial = new Material(m_SnowFilterShader);
            m_filterMaterial.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    #endregion

    #region Rendering

    // What are we rendering to?
    public Bounds _snowBound;

    public bool UpdateSnowBound() {
        bool snowAvailable = false;

        if (TPCamera.ThirdPersonCameraController.inst == null)
            return snowAvailable;

        _snowBound.center = TPCamera.ThirdPersonCameraController.inst.transform.position;

        float underTerrain = m_UnderTerrain;
        float farClipPlaneDistance = m_MaxSnowDepth + underTerrain;
        float boundZSize = farClipPlaneDistance;
        float farPlaneSize = 1;

        // Create a big bounds to cover all terrains
        foreach (SnowTerrain terrain in _snowTerrains) {
            farPlaneSize = Mathf.Max(farPlaneSize, terrain._resolution);

            Rect terrainRect = terrain.RectZX;

            //  Multi-Terrains support, make sure the texture always in the rect
            _snowBound.SetMinMax(
                new Vector3(
                    Mathf.Min(terrainRect.xMin, _snowBound.min.x),
                    Mathf.Min(terrain.transform.position.y - underTerrain, _snowBound.min.y),
                    Mathf.Min(terrainRect.yMin, _snowBound.min.z)
                ),
                new Vector3(
                    Mathf.Max(terrainRect.xMax, _snowBound.max.x),
                    Mathf.Max(terrain.transform.position.y + terrain.terrainHeight + m_MaxSnowDepth, _snowBound.max.y),
                    Mathf.Max(terrainRect.yMax, _snowBound.max.z)
                ));

            snowAvailable = true;
        }

        //  Limit snow terrain size, only render snow terrains around player
        if (TPCamera.ThirdPersonCameraController.inst != null) {
            Vector3 planeTarget = TPCamera.ThirdPersonCameraController.inst.FollowTarget.position;
            Vector3 limitMin = new Vector3(planeTarget.x - useSnowRadius, Mathf.Min(_snowBound.min.y, planeTarget.y - m_UnderTerrain), planeTarget.z - useSnowRadius);
            Vector3 limitMax = new Vector3(planeTarget.x + useSnowRadius, Mathf.Max(_snowBound.max.y, planeTarget.y + m_MaxSnowDepth), planeTarget.z + useSnowRadius);

            if (limitMin.x > _snowBound.max.x
                || limitMax.x < _snowBound.min.x
                || limitMin.z > _snowBound.max.z
                || limitMax.z < _snowBound.min.z) {
                snowAvailable = false;
            }
            else {
                _snowBound.SetMinMax(
                    new Vector3(
                        Mathf.Clamp(_snowBound.min.x, limitMin.x, limitMax.x),
                        Mathf.Clamp(_snowBound.min.y, limitMin.y, limitMax.y),
                        Mathf.Clamp(_snowBound.min.z, limitMin.z, limitMax.z)
                    ), new Vector3(Mathf.Clamp(_snowBound.max.x, limitMin.x, limitMax.x),
                    Mathf.Clamp(_snowBound.max.y, limitMin.y, limitMax.y),
                       Mathf.Clamp(_snowBound.max.z, limitMin.z, limitMax.z)
                    )
                    );
            }
        }

        m_camera.orthographicSize = Mathf.Max(_snowBound.extents.z, _snowBound.extents.x);

        m_camera.nearClipPlane = 0f;
        m_camera.farClipPlane = farClipPlaneDistance * 1.25f;

        transform.position = _snowBound.center + Vector3.up * farClipPlaneDistance;

        transform.rotation = Quaternion.Euler(90f, 0f, 0f);

        return snowAvailable;
    }

    #endregion

    #region Update Snow Terrain Resources

    public void UpdateSnowTerrainResource() {
        //  Fill the command buffer
        m_snowDepthCommand.Clear();

        //Reset to default material engineer expected
        Shader.SetGlobalMatrix("_CameraProjMatrix", m_camera.projectionMatrix);
        Shader.SetGlobalMatrix("_CameraWorldMatrix", m_camera.transform.localToWorldMatrix);
        Shader.SetGlobalVector("_CameraSnowDepthRange", new Vector4(0.1f, m_MaxSnowDepth, 0, 0));

        for (int i = 0; i < _snowTerrains.Count; i++) {
            if (_snowTerrains[i] == null || !_snowTerrains[i].isActiveAndEnabled) {
                _needRemove.Add(i);
                continue;
            }

            //  To limit the displacement only affecting around player
            Rect planeRect = _snowTerrains[i].RectZX;

            if (planeRect.xMin - TPCamera.ThirdPersonCameraController.inst.FollowTarget.position.x > useSnowRadius
                || planeRect.xMax - TPCamera.ThirdPersonCameraController.inst.FollowTarget.position.x < -useSnowRadius
                || planeRect.yMin - TPCamera.ThirdPersonCameraController.inst.FollowTarget.position.z > useSnowRadius
                || planeRect.yMax - TPCamera.ThirdPersonCameraController.inst.FollowTarget.position.z < -useSnowRadius) {
                continue;
            }

            //Snow deformation existed in front of user
            m_snowDepthCommand.SetRenderTarget(_snowTerrains[i].SnowDisplacementDestinationRT);
            m_snowDepthCommand.Blit(_snowTerrains[i].SnowDeformationDisplacement, _snowTerrains[i].SnowDisplacementDestinationRT);

            //  Combine the whole snow terrain, render them into terrain
            Vector4 plane = new Vector4();
            plane[0] = (_snowTerrains[i].transform.position.x);
            plane[1] = (_snowTerrains[i].transform.position.z);
            plane[2] = (_snowTerrains[i].terrainWidth);
            plane[3] = (_snowTerrains[i].terrainLength);

            m_snowDepthCommand.SetGlobalVector("_Plane", plane);
            m_snowDepthCommand.SetGlobalVector("_SnowHeightChange", _snowTerrains[i].snowHeightChange);
            m_snowDepthCommand.SetRenderTarget(_snowTerrains[i].SnowDeformationMap);
            m_snowDepthCommand.Blit(_snowTerrains[i].SnowDisplacementDestinationRT, _snowTerrains[i].SnowDeformationMap, m_snowDepthMaterial, 1);
        }

        Graphics.ExecuteCommandBuffer(m_snowDepthCommand);

        //  Free the unused memory
        for (int i = _needRemove.Count - 1; i >= 0; i--) {
            if (_snowTerrains[_needRemove[i]] != null)
                _snowTerrains[_needRemove[i]].SnowDestroy();
            _snowTerrains.RemoveAt(_needRemove[i]);
        }
        _needRemove.Clear();

#if UNITY_EDITOR
        foreach (SnowTerrain terrain in _snowTerrains) {
            terrain.MaterialUpdate();
        }
#endif
    }

    //  Temporary buffer
    public List<SnowTerrain> _temp = new List<SnowTerrain>();
    public List<int> _needRemove = new List<int>();
    public Dictionary<int, RenderTexture> _extraBuffer = new Dictionary<int, RenderTexture>();


    #endregion

}
