/*
 * Animates a grappling rope as a cubic Bezier curve from a launch point toward a spot near the
 * player or boss, then reels it back. ShootAtPlayer sets the curve's start, handles and end,
 * optionally moving the end to a raycast hit. It then spawns the hit effect and sets the stage to
 * Shooting. Each frame LateUpdate dispatches on _shotStage: AnimateShot advances the outgoing rope
 * until elapsed time reaches shotTime and switches to ReelBack, and ReelBack pulls the rope home
 * and returns to None. The curve fields, _points and _rope are shared by all these steps, and
 * _points must hold at least ropePointCount entries before any drawing.
 */
using PoolNames;
using UnityEngine;
using UnityEngine.Rendering;
using GameObject = UnityEngine.GameObject;
using LineRenderer = UnityEngine.LineRenderer;

public partial class GenericGrapplingHookEffect : MonoBehaviour
{
    public Transform startHandleDirection;
    /// <summary>
    /// Number of curve samples per draw: the first and last are pinned to the curve's ends and only
    /// the ones between are sampled, so 5 gives interior samples at t = 0.25, 0.5 and 0.75.
    /// </summary>
    public int ropePointCount = 5;
    public float shootSpeed = 10;
    public float ropeReelBackSpeed = 20;
    public bool adjustSpeedBasedOnDistance = true;
    /// <summary>
    /// Seconds the outgoing shot takes; AnimateShot overwrites it when adjustSpeedBasedOnDistance
    /// is set.
    /// </summary>
    public float shotTime = 1;
    public float reelTime = 0.8f;
    /// <summary>
    /// Given in percent: 40 places the start handle 40% of the way from the start toward
    /// startHandleDirection, and the end handle 40% of the start-to-target distance beyond the
    /// target.
    /// </summary>
    public float startHandlePercentage = 40f;
    public float endHandlePercentage = 40f;
    /// <summary>
    /// Seconds elapsed in the current shot stage; reset to 0 whenever a stage ends.
    /// </summary>
    public float _curShotTime = 0.0f;
    public float heightFromPlayerRoot = 1.6f;
    public Transform ropeStart;
    public PoolManagerObj onHitEffect;
    public PoolManagerObj warningEffect;
    public float aimRadius = 0.8f;
    public GameObject ropePrefab;
    public float ropeDestroyDelay = 0.0f;
    public bool performRaycast = false;
    public LayerMask hitLayers = 0;

    public enum ShotStage
    {
        None,
        Shooting,
        ReelBack
    }

    /// <summary>
    /// Current phase; LateUpdate picks the per-frame step from it, and ShootAtPlayer, AnimateShot
    /// and ReelBack move it along.
    /// </summary>
    public ShotStage _shotStage = ShotStage.None;
    public Vector3 _start = Vector3.zero;
    public Vector3 _startHandle = Vector3.zero;
    public Vector3 _endHandle = Vector3.zero;
    public Vector3 _end = Vector3.zero;
    /// <summary>
    /// Reused buffer of curve samples handed to the rope each time it is drawn.
    /// </summary>
    public Vector3[] _points;
    public float _hitDistance;
    public Ray _startRay;
    public float _reelingWalkerTime;
    public float _reelingCurDistance;
    public float _shootingWalkerTime;
    public float _shootingCurDistance;
    public GrapplingHookRope _rope;
    public float _textureAdjustment;

    public void ShootAtPlayer()
    {
        // Target priority: the boss's chest when a boss exists, else the parent camera controller,
        // else this object itself.
        TPCamera.ThirdPersonCameraController cr = GetComponentInParent<TPCamera.ThirdPersonCameraController>();
        Transform atPlayerTo = cr != null ? cr.transform : null;
        if (Player.Instance.boss != null)
            atPlayerTo = Player.Instance.boss.chest;

        if (atPlayerTo == null)
            atPlayerTo = transform;
        
        //We aim at the chect instead of player feet. So more accurate

        Vector2 onUnitCircle = Random.insideUnitCircle * aimRadius;
        //we scatter the order by using a circle around the player print.
        var xy = atPlayerTo.position + (new Vector3(onUnitCircle.x, Mathf.Lerp(0f, 0.1f, Random.value), onUnitCircle.y)) + Vector3.up * heightFromPlayerRoot;
        _start = ropeStart.position;
        var endHandleXyDifference = xy - _start;
        // Extends the end handle past the target along the shot line; e.g. start (0,0,0), target
        // (10,0,0) and 40% give (14,0,0).
        _endHandle = endHandleXyDifference * (endHandlePercentage * 0.01f) + xy; //if percentage is 0, it would be the same as 'xy'
        if (startHandleDirection != null)
        {
            var startHandleXyDifference = startHandleDirection.position - _start;
            _startHandle = startHandleXyDifference * (startHandlePercentage * 0.01f) + _start;
        }
        else
            _startHandle = ropeStart.position + ropeStart.forward;
        _shotStage = ShotStage.None;
        
        // Without a raycast the rope simply ends at the scattered target point.
        if (performRaycast == false)
        {
            _end = xy;
            _shotStage = ShotStage.Shooting;
            HookRope();
            return;
        }
        
        
        Ray r = new Ray(_start, xy - _start);
        // With a raycast the rope stops at the first hitLayers surface along the aim line at any
        // distance; on a miss it ends 100 units along that line.
        if (Physics.Raycast(r, out var hit, float.MaxValue, hitLayers))
        {
            Debug.DrawRay(r.origin, r.direction * hit.distance, Color.red, 2.5f);

            _end = hit.point ;
        }
        else
        {
            _end = r.origin + r.direction * 100f;
        }

        _shotStage = ShotStage.Shooting;
        HookRope();
    }

    private void HookRope()
    {
        // The hit effect is placed at the end point as soon as the shot is fired, not when the
        // rope head arrives.
        onHitEffect.Spawn(_end);
    }

    public void SetLineTextureScale()
    {
        // Maps the handle percentages to texture tiling: startHandlePercentage 40 gives x = 2 and
        // endHandlePercentage 40 gives y = 1 - 2 = -1.
        v4Texture.x = startHandlePercentage * 0.05f;
        v4Texture.y = 1f - (endHandlePercentage * 0.05f);
        v4Texture.z = 1f;
        v4Texture.w = 0f;


       // Writes to the shared material, so every renderer using it receives the same scale.
       shootLine.sharedMaterial.SetVector("_Texture_ST", v4Texture);
    }
    public void DrawRopeLineRenderer()
    {
        // Draws the whole static curve: the rope's Range matches the sample count and interior
        // samples are spaced evenly in t between the pinned ends.
        _rope.Range = ropePointCount;
        Vector3 p0 = _start;
        Vector3 p1 = _startHandle;
        Vector3 p2 = _curShootPosition;
        Vector3 p3 = _curShootPosition;

        // With no end handle the last two control points coincide at the head position.
        if (endHandlePercentage > 0)
            p2 = _endHandle;


        _points[0] = p0;

        for (int i = 1; i < ropePointCount-1; i++)
        {
            float t = i / (float)(ropePointCount-1);
            _points[i] = CalculateBezierPoint(t, p0, p1, p2, p3);
        }

        _points[ropePointCount - 1] = p3;

        _rope.RopeDraw(_points);
    }
    
    public void UpdateStartHandle()
    {
        if (startHandleDirection != null)
        {
            var startHandleXyDifference = startHandleDirection.position - _start;
            _startHandle = startHandleXyDifference * (startHandlePercentage * 0.01f) + _start;
        }
        else
            _startHandle = ropeStart.position + ropeStart.forward;
    }

    public void AnimateShot()
    {
        // Runs once per LateUpdate while Shooting; the walker fields are reset on every call, so
        // progress is carried only by _curShotTime.
        _reelingWalkerTime = 0;

        // Shorter shots take proportionally less time, capped at 1 second: a 6-unit shot lasts 0.4
        // s and anything beyond 15 units lasts 1 s.
        if (adjustSpeedBasedOnDistance == true)
        {
            var distance = Vector3.Distance(_start, _end);
            if (distance > 15f) // limitation to 15max
            {
                shotTime = 1;
            }
            else
            {
                shotTime =  distance / 15f;
            }
        }

        _shootingWalkerTime = 0;
        _shootingCurDistance = 0;

        // The rope component is fetched or re-added each frame, so a rope destroyed at the end of
        // an earlier reel is recreated for the next shot.
        _rope = this.gameObject.GetComponent<GrapplingHookRope>();

        if (_rope == null)
            _rope = this.gameObject.AddComponent<GrapplingHookRope>();

        //it holds multiple points and in it we find which bezier path to take, using distance
        Vector3 p0 = _start;
        Vector3 p1 = _startHandle;
        Vector3 p2 = _curShootPosition;
        Vector3 p3 = _curShootPosition;

        if (endHandlePercentage > 0)
            p2 = _endHandle;


        while (_shootingWalkerTime < 1)
        {
            // Shot progress is elapsed time over shotTime; reaching 1 ends the outgoing stage.
            _shootingWalkerTime = _curShotTime / shotTime;

            //when the walker time is small, the distance should go by smaller amounts
            _shootingCurDistance = 1 - _shootingWalkerTime;

            highlightPoint.position = CalculateBezierPoint(_shootingWalkerTime, p0, p1, p2, p3);

            _points[0] = p0;

            for (int i = 1; i < ropePointCount - 1; i++)
            {
                var lerpT = i / (float)(ropePointCount - 1);
                var walkerPlusLerp = 1f;
                // Interior samples lead the walker by their own spacing: at walker 0.5 with 5
                // points they take t = 0.75, 1.0 and 1.25; from 0.95 on they all collapse to t =
                // 1.
                if (_shootingWalkerTime < 0.95f)
                    walkerPlusLerp = _shootingWalkerTime + lerpT;

                _points[i] = CalculateBezierPoint(walkerPlusLerp, p0, p1, p2, p3);
            }

            _points[ropePointCount - 1] = p3;

            _rope.RopeDraw(_points);

            // Zero remaining distance means elapsed time reached shotTime; the timer is cleared so
            // ReelBack starts its own timing.
            if (_shootingCurDistance <= 0.0f)
            {
                _shootingCurDistance = 0.0f;
                _curShotTime = 0;
                _shotStage = ShotStage.ReelBack;
                break;
            }
            else
            {
                _shootingCurDistance += Time.deltaTime * this.shootSpeed;
            }

            _curShotTime += Time.deltaTime;

            // Leaving after one pass makes the loop a single per-frame step; LateUpdate calls
            // again next frame.
            break;
        }
    }

    public void ReelBack()
    {
        //0 means the rope has reeled in
        _reelingWalkerTime = Mathf.Clamp(_reelingCurDistance / shotTime, 0f, 1f);
        // The reel target is recomputed each frame half a unit ahead of ropeStart, and _start
        // follows ropeStart too, so the curve tracks a moving launcher.
        _end = ropeStart.position + ropeStart.forward * 0.5f;
        _endHandle = Vector3.zero;
        var xy = _end;
        _start = ropeStart.position;
        var endHandleXyDifference = xy - _start;

        _endHandle = endHandleXyDifference * (endHandlePercentage * 0.01f) + xy; //if percentage is 0, it would be the same as 'xy'
        UpdateStartHandle();

        _rope = this.gameObject.GetComponent<GrapplingHookRope>();

        if (_rope == null)
            _rope = this.gameObject.AddComponent<GrapplingHookRope>();

        //it holds multiple points and in it we find which Bezier path to take, using distance
        Vector3 p0 = _start + Vector3.down * 0.45f;
        Vector3 p1 = _startHandle;
        Vector3 p2 = _curShootPosition;
        Vector3 p3 = _curShootPosition;

        if (endHandlePercentage > 0)
            p2 = _endHandle;

        highlightPoint.position = p2;

        // Reeling goes on while _reelingCurDistance / shotTime, clamped to 0..1, stays above 0.
        while (_reelingWalkerTime > 0)
        {
            _reelingWalkerTime = Mathf.Clamp(_reelingCurDistance / shotTime, 0f, 1f);
            highlightPoint.position = CalculateBezierPoint(_reelingWalkerTime, p0, p1, p2, p3);

            _points[0] = p0;

            for (int i = 1; i < ropePointCount - 1; i++)
            {
                var lerpT = i / (float)(ropePointCount - 1);
                // Interior samples trail behind the walker toward the start: at walker 0.5 with 5
                // points they take t = 0.25, 0 and -0.25.
                var walkerPlusLerp = _reelingWalkerTime - lerpT;


                _points[i] = CalculateBezierPoint(walkerPlusLerp, p0, p1, p2, p3);
            }

            // The last sample is pinned to the reel target rather than to the head position.
            _points[ropePointCount - 1] = ropeStart.position + ropeStart.forward * 0.5f;

            _rope.RopeDraw(_points);

            if (_reelingWalkerTime <= 0.0f)
            {
                _reelingWalkerTime = 0.0f;
                _shotStage = ShotStage.None;
                _curShotTime = 0;

                // With a positive ropeDestroyDelay the rope component is kept here; otherwise it
                // is removed, and AnimateShot adds a new one on the next shot.
                if (_rope != null && ropeDestroyDelay <= 0f)
                    Destroy(_rope);

                break;
            }
            else
            {
                // Each second removes 3 × reelTime from the distance: with reelTime 0.8 and
                // shotTime 1, a full walker of 1 reaches 0 in about 0.42 s.
                _reelingCurDistance -=  Time.deltaTime * this.reelTime * 3;
            }

            _curShotTime += Time.deltaTime;

            break;
        }
    }

    public void LateUpdate()
    {
        // Spawns the warning marker at the current end point whenever none is alive.
        if (warningEffect.transform && warningEffect.SpawnCount == 0)
        {
            warningEffect.Spawn(_end);
        }

        switch (_shotStage)
        {
            // Shooting and ReelBack both move the head object to _curShootPosition, then advance
            // their own stage by one frame.
            case ShotStage.Shooting:
                headObj.transform.position = _curShootPosition;
                AnimateShot();

                break;

            case ShotStage.ReelBack:
                headObj.transform.position = _curShootPosition;
                ReelBack();

                break;

            // In the idle stage any live warning markers are removed.
            case ShotStage.None:
                if (warningEffect.transform && warningEffect.SpawnCount > 0)
                {
                    warningEffect.KillAll();
                }

                break;
        }


    }
}
