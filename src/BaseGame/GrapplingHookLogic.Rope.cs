using DarkTonic.MasterAudio;
using UnityEngine;

// The stages' own steps: the pull's start and end, the rope drawn between hand and hook, the blur of speed.
public partial class GrapplingHookLogic
{
    // Distance to what stands along the direction, 0 when nothing does.
    public float Check(Vector3 inPosition, Vector3 inDirection)
    {
        RaycastHit hit;
        return Physics.Raycast(inPosition, inDirection, out hit, Mathf.Infinity, obstructionHitLayers) ? hit.distance : 0f;
    }

    // The hook has latched on: it starts moving the player, with the pull camera and the rope's loop.
    public void StartPull()
    {
        if (_grapplingHook == null || _grapplingHook._grapplingHookState == GrapplingHook.State.Moving)
            return;
        _grapplingHook._grapplingHookState = GrapplingHook.State.Moving;
        _player.SetJustShotGrapplingHook(true);
        ChangeCamera(CameraType.Pull);
        _ropePullLoop = MasterAudio.PlaySound3DFollowTransform(hookShotRopeLoop.ToString(), transform);
    }

    // The grapple is over: the hook goes idle, the camera back, and the player stops counting as just shot after a while.
    public void EndGrapple()
    {
        if (_grapplingHook != null)
        {
            _grapplingHook.CancelTowards();
            _grapplingHook.CancelMove();
        }
        ChangeCamera(CameraType.None);
        StartCoroutine(SetJustShotOff());
    }

    // The blur grows toward its strength while the player is pulled, and fades otherwise.
    public void AdjustRadialBlur()
    {
        float goal = _shotStage == ShotStage.PullPlayer ? radialBlurStrength : 0f;
        float current = _cameraEffectsMgr.radialBlur.Strength.value;
        _cameraEffectsMgr.radialBlur.Strength.Override(Mathf.MoveTowards(current, goal, radialBlurSpeed * Time.deltaTime));
    }

    // The rope's points run evenly from the rope start to the hook; reeling back draws the end in.
    public void DrawRopeLineRenderer()
    {
        if (_rope == null || _grapplingHook == null || _grapplingHook.ropeStart == null)
            return;
        Vector3 from = _grapplingHook.ropeStart.position;
        Vector3 to = _hitGrapplingHookSpot != null ? _hitGrapplingHookSpot.position : _end;
        if (_shotStage == ShotStage.ReelBack)
            to = Vector3.Lerp(to, from, _reelingWalkerTime);
        int count = Mathf.Max(2, _grapplingHook.ropePointCount);
        if (_points == null || _points.Length != count)
            _points = new Vector3[count];
        for (int i = 0; i < count; i++)
            _points[i] = Vector3.Lerp(from, to, i / (float)(count - 1));
        _rope.SetPositions(_points, to);
    }

    // The held item model is taken up or put away.
    public void SetEquip(GameObject inItem, bool inEquip)
    {
        _grabParent = inItem;
        _equip = inEquip;
        if (inEquip)
            DoEquip();
        else
            DoUnequip();
    }
}
