/*
 * Scrolls a texture offset on one material of this object's renderer at a fixed rate per unscaled
 * second, and writes it only while the renderer is enabled.
 */
using UnityEngine;

public class AnimateUVs : MonoBehaviour
{
    public int materialIndex;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    public Renderer _renderer;
    public Vector2 uvOffset = Vector2.zero;

    public void Start()
    {
        if (GetComponent<Renderer>() != null)
            _renderer = GetComponent<Renderer>();
        else
            _renderer = GetComponent<MeshRenderer>();
    }

    public void LateUpdate()
    {
        // The offset keeps accumulating even while the renderer is disabled.
        uvOffset += (uvAnimationRate * Time.unscaledDeltaTime);

        if (_renderer.enabled)
        {
            _renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
