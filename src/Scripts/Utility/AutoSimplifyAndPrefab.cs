using System;
using System.IO;
using UnityEngine;
using Utility.MeshSimplifier;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class AutoSimplifyAndPrefab : MonoBehaviour
{
    public bool compute;
    public string prefabPath;
    public static int s_nLastProgress = 0;
    public static string s_strLastTitle = "";
    public static string s_strLastMessage = "";

    public void Update()
    {
        if (compute)
        {
            compute = false;
            SaveMeshAssets();
        }
    }

    public void SaveMeshAssets()
    {
        int nProgressElementsCounter = 0;
        SaveMeshAssetsRecursive(gameObject, gameObject, prefabPath + "/", true, false, ref nProgressElementsCounter);
    }

    public bool SaveMeshAssetsRecursive(GameObject root, GameObject gameObject, string strFile, bool bRecurseIntoChildren, bool bAssetAlreadyCreated, ref int nProgressElementsCounter)
    {
        Progress("Simplifying Meshes", "", nProgressElementsCounter / 10 % 10 / 10.0f);

        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter != null && meshFilter.sharedMesh != null)
        {
            Mesh originalMesh = meshFilter.sharedMesh;
            var dstVertexCount = Mathf.Clamp(originalMesh.vertexCount / 100, 2, 999);
            Debug.Log("dstVertexCount: " + dstVertexCount);

            if (false == System.IO.Directory.Exists(strFile))
            {
                System.IO.Directory.CreateDirectory(strFile);
            }

            // fast Quadric Mesh Simplification
            UnityMeshSimplifier meshSimplifier = new UnityMeshSimplifier(meshFilter);
            meshSimplifier.SimplifyMeshComplexity(dstVertexCount);

            Mesh simplifiedMesh = meshSimplifier.ToMesh();

#if UNITY_EDITOR
            AssetDatabase.CreateAsset(simplifiedMesh, strFile + meshFilter.sharedMesh.name + "_Simplified_From_" + originalMesh.vertexCount + "_To_" + simplifiedMesh.vertexCount + ".asset");
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
#endif
        }

        if (bRecurseIntoChildren)
        {
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                SaveMeshAssetsRecursive(root, gameObject.transform.GetChild(i).gameObject, strFile, bRecurseIntoChildren, bAssetAlreadyCreated, ref nProgressElementsCounter);
            }
        }

        return true;
    }

    public void Progress(string strTitle, string strMessage, float fT)
    {
        if (strTitle != s_strLastTitle)
        {
            s_strLastTitle = strTitle;
        }

        if (strMessage != s_strLastMessage)
        {
            s_strLastMessage = strMessage;
        }

        // to save ticks every not every progress step gets displayed
        int nProgress = (int)(fT * 1000);

        if (nProgress != s_nLastProgress)
        {
            s_nLastProgress = nProgress;

#if UNITY_EDITOR
            EditorUtility.DisplayProgressBar(s_strLastTitle, s_strLastMessage, fT);
#endif
        }
    }
}
