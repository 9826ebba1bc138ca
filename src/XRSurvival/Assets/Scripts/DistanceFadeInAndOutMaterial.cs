/*
 * Sets the renderer's material alpha each frame from the player's distance. Awake takes a
 * per-renderer copy of the material and its starting color. Update needs both, plus a live Player,
 * and OnDestroy frees the copy.
 */
using UnityEngine;

// Fades its renderer's material in as the player comes within fadeInDistance and out beyond fadeOutDistance.
public class DistanceFadeInAndOutMaterial : MonoBehaviour
{
    public Renderer render;
    public string colorProperty = "_Color";
    [Tooltip("Fully visible when the player is closer than this")]
    public float fadeInDistance = 10f;
    [Tooltip("Invisible when the player is farther than this")]
    public float fadeOutDistance = 30f;
    [Range(0f, 1f)]
    public float maxAlpha = 1f;

    public Material _material;
    public Color _color;

    public float Alpha { get { return _color.a; } }

    public void Awake()
    {
        if (render == null)
            render = GetComponentInChildren<Renderer>();
        if (render != null)
        {
            // Reading Renderer.material instantiates a material owned by this renderer, which is
            // why OnDestroy destroys it.
            _material = render.material;
            _color = _material.HasProperty(colorProperty) ? _material.GetColor(colorProperty) : Color.white;
        }
    }

    public void Update()
    {
        if (_material == null || Player.Instance == null)
            return;
        float distance = Vector3.Distance(transform.position, Player.Instance.transform.position);
        // With the defaults, a distance of 20 gives InverseLerp 0.5 and alpha 0.5 × maxAlpha.
        // Distances under 10 clamp to maxAlpha, and distances over 30 clamp to zero.
        _color.a = maxAlpha * (1f - Mathf.InverseLerp(fadeInDistance, fadeOutDistance, distance));
        _material.SetColor(colorProperty, _color);
    }

    public void OnDestroy()
    {
        if (_material != null)
            Destroy(_material);
    }
}
