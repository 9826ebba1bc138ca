/*
 * A ScrollRect subclass that also receives move, pointer-click and scroll events, with public
 * speed, position and cached-rect fields that Unity serializes for the Inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveScrollRect : ScrollRect, IMoveHandler, IPointerClickHandler,
IScrollHandler
{
    [Tooltip("The maximum zoom in")] public float maxZoom;

    public const float speedMultiplier = 15;
    public float xSpeed;
    public float ySpeed;

    public float hPos;
    public float vPos;

    public RectTransform _cacheRect;
    public Vector2 _rectSizeDelta;

    protected override void Awake()
    {
       
    }
    void IMoveHandler.OnMove(AxisEventData e)
    {
       
    }

    public void Update()
    {

        
    }

    public void OnPointerClick(PointerEventData e)
    {
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        
    }

    /// <summary>
    /// With no base call here, ScrollRect's own wheel scrolling does not run.
    /// </summary>
    public override void OnScroll(PointerEventData inData)
    {
      
    }
}
