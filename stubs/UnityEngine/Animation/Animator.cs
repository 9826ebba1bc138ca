// Stand-in for UnityEngine: Animator (parameters, per-layer state machine with behaviours, root motion and IK values).
using System;
using System.Collections.Generic;
using System.Linq;
using C = UnityEngine.RuntimeAnimatorController;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        sealed class Param { public AnimatorControllerParameterType type; public double v; }
        sealed class Layer
        {
            public C.Layer def; public float weight;
            public C.State cur, next, pend; public float curT, nextT, pendT, pendFade, transT, transSec, transRaw;
            public bool hasPend, pendFixed, any;
        }
        sealed class Rt
        {
            public int owner; public C ctrl; public Layer[] layers;   // owner is an id: a cloned animator must rebind
            public readonly Dictionary<int, Param> ps = new Dictionary<int, Param>();
            public readonly Dictionary<C.State, StateMachineBehaviour[]> behs = new Dictionary<C.State, StateMachineBehaviour[]>();
            public readonly Dictionary<string, StateMachineBehaviour[]> machines = new Dictionary<string, StateMachineBehaviour[]>();
            public readonly List<StateMachineBehaviour> all = new List<StateMachineBehaviour>();
        }

        static readonly List<Animator> live = new List<Animator>();
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();

        static Animator()
        {
            EngineLoop.AddSystem(LoopPhase.Animation, () => UpdateAll(false));
            EngineLoop.AddSystem(LoopPhase.FixedUpdate, () => UpdateAll(true));
            EngineLoop.AddReset(live.Clear);
        }

        public Animator() { live.Add(this); }

        Rt rt;
        bool wasOn;
        float lastDt;
        C _ctrl;
        readonly Vector3[] ikPos = new Vector3[4];
        readonly Quaternion[] ikRot = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
        readonly float[] ikPosW = new float[4], ikRotW = new float[4];
        sealed class Bone { public HumanBodyBones b; public Transform t; }
        readonly List<Bone> bones = new List<Bone>();   // a list of engine objects, so that Instantiate remaps it to the clone's transforms

        public RuntimeAnimatorController runtimeAnimatorController { get => _ctrl; set => _ctrl = value; }
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorUpdateMode updateMode;
        /// <summary>
        /// Stored only: the loop never reads it, so animators keep updating when off screen, unlike
        /// Unity's CullCompletely mode.
        /// </summary>
        public AnimatorCullingMode cullingMode;
        public bool keepAnimatorControllerStateOnDisable;
        public bool fireEvents = true;
        /// <summary>
        /// Fixed at false; Unity reports true when playables are bound to the animator.
        /// </summary>
        public bool hasBoundPlayables => false;
        public bool isInitialized => isActiveAndEnabled && _ctrl != null;
        /// <summary>
        /// Settable here and never derived from clips, so root motion and velocity come only from
        /// what a caller puts here; in Unity deltaPosition is read-only and filled by the animation
        /// each update.
        /// </summary>
        public Vector3 deltaPosition { get; set; }
        public Quaternion deltaRotation { get; set; } = Quaternion.identity;
        public Vector3 velocity => lastDt > 0f ? deltaPosition / lastDt : Vector3.zero;
        public Vector3 rootPosition { get; set; }
        public Quaternion rootRotation { get; set; } = Quaternion.identity;
        public Vector3 bodyPosition { get; set; }
        public Quaternion bodyRotation { get; set; } = Quaternion.identity;
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        public static int StringToHash(string name)
        {
            if (name != null && hashes.TryGetValue(name, out int h)) return h;
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            h = (int)~crc;
            if (name != null) hashes[name] = h;
            return h;
        }

        // ---- parameters ----
        Rt R => rt != null && rt.owner == GetInstanceID() && ReferenceEquals(rt.ctrl, _ctrl) ? rt : Bind();
        Param P(int id, AnimatorControllerParameterType type)
        {
            if (!R.ps.TryGetValue(id, out var p)) rt.ps[id] = p = new Param { type = type };
            return p;
        }
        double V(int id) => R.ps.TryGetValue(id, out var p) ? p.v : 0;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => P(id, AnimatorControllerParameterType.Float).v = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime);
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            var p = P(id, AnimatorControllerParameterType.Float);
            p.v = dampTime <= 0f ? value : p.v + (value - p.v) * (1 - Math.Exp(-deltaTime / dampTime));
        }
        public float GetFloat(string name) => (float)V(StringToHash(name));
        public float GetFloat(int id) => (float)V(id);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => P(id, AnimatorControllerParameterType.Int).v = value;
        public int GetInteger(string name) => (int)V(StringToHash(name));
        public int GetInteger(int id) => (int)V(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => P(id, AnimatorControllerParameterType.Bool).v = value ? 1 : 0;
        public bool GetBool(string name) => V(StringToHash(name)) != 0;
        public bool GetBool(int id) => V(id) != 0;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => P(id, AnimatorControllerParameterType.Trigger).v = 1;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => P(id, AnimatorControllerParameterType.Trigger).v = 0;

        public AnimatorControllerParameter[] parameters => _ctrl?.parameters.ToArray() ?? new AnimatorControllerParameter[0];
        public int parameterCount => _ctrl?.parameters.Count ?? 0;

        // ---- layers and states ----
        public int layerCount => R.layers.Length;
        public string GetLayerName(int layer) => L(layer)?.def.name;
        public int GetLayerIndex(string name) => Array.FindIndex(R.layers, l => l.def.name == name);
        public float GetLayerWeight(int layer) => L(layer)?.weight ?? 0f;
        public void SetLayerWeight(int layer, float weight) { var l = L(layer); if (l != null) l.weight = weight; }
        Layer L(int i) => i >= 0 && i < R.layers.Length ? rt.layers[i] : null;

        static AnimatorStateInfo Info(C.State s, float t) => s == null ? default : new AnimatorStateInfo(s.fullHash, s.shortHash, s.tagHash, t, s.length, s.speed, s.loop);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { var l = L(layer); return l == null ? default : Info(l.cur, l.curT); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { var l = L(layer); return l == null ? default : Info(l.next, l.nextT); }
        public bool IsInTransition(int layer) => L(layer)?.next != null;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer)
        {
            var l = L(layer);
            if (l?.next == null) return default;
            return new AnimatorTransitionInfo { _duration = l.transRaw, _time = l.transSec > 0 ? l.transT / l.transSec : 1f, _any = l.any,
                _name = StringToHash(l.cur?.shortName + " -> " + l.next.shortName), _full = StringToHash(l.def.name + "." + l.cur?.name + " -> " + l.def.name + "." + l.next.name) };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Request(stateNameHash, layer, normalizedTime, 0f, false, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
            => CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
            => Request(stateHashName, layer, normalizedTimeOffset, normalizedTransitionDuration, false, normalizedTransitionTime);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
            => CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, layer, fixedTimeOffset, normalizedTransitionTime);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
        {
            var (l, s) = FindState(stateHashName, layer);
            if (s != null) Request(stateHashName, Array.IndexOf(rt.layers, l), fixedTimeOffset / s.length, fixedTransitionDuration, true, normalizedTransitionTime);
        }

        (Layer, C.State) FindState(int hash, int layer)
        {
            var r = R;
            for (int i = 0; i < r.layers.Length; i++)
            {
                if (layer >= 0 && i != layer) continue;
                var s = r.layers[i].def.states.FirstOrDefault(x => x.fullHash == hash || x.shortHash == hash);
                if (s != null) return (r.layers[i], s);
            }
            if (_ctrl != null) Debug.LogWarning("Animator.GotoState: State could not be found");
            return (null, null);
        }

        // Play/CrossFade take effect at the animator's next update.
        void Request(int hash, int layer, float time, float fade, bool fixedDur, float transStart)
        {
            var (l, s) = FindState(hash, layer);
            if (s == null) return;
            if (float.IsNegativeInfinity(time))
            {
                if (s == (l.hasPend ? l.pend : l.next ?? l.cur)) return;
                time = 0f;
            }
            l.pend = s; l.pendT = time; l.hasPend = true; l.pendFixed = fixedDur;
            l.pendFade = fade; l.transRaw = transStart;
        }

        public void Rebind() { rt = null; }
        public void Update(float deltaTime) => Step(deltaTime);

        public T GetBehaviour<T>() where T : StateMachineBehaviour => R.all.OfType<T>().FirstOrDefault();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => R.all.OfType<T>().ToArray();

        // ---- IK and bones (values are stored; there is no skeleton) ----
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPos[(int)goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPos[(int)goal];
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRot[(int)goal] = goalRotation;
        public Quaternion GetIKRotation(AvatarIKGoal goal) => ikRot[(int)goal];
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPosW[(int)goal] = value;
        public float GetIKPositionWeight(AvatarIKGoal goal) => ikPosW[(int)goal];
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotW[(int)goal] = value;
        public float GetIKRotationWeight(AvatarIKGoal goal) => ikRotW[(int)goal];
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
        /// <summary>
        /// Keeps only the overall weight; the body, head, eyes and clamp weights are ignored,
        /// whereas Unity applies them to the look-at pose.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) => lookAtWeight = weight;

        // Stand-in only: which transform stands for a humanoid bone (GetBoneTransform returns null for unmapped bones).
        public void SetBoneTransform(HumanBodyBones bone, Transform t) { bones.RemoveAll(x => x.b == bone); bones.Add(new Bone { b = bone, t = t }); }
        public Transform GetBoneTransform(HumanBodyBones bone) => bones.FirstOrDefault(x => x.b == bone)?.t;

        // ---- the loop ----
        static void UpdateAll(bool fixedStep)
        {
            foreach (var a in live.ToArray())
            {
                if (a == null) { live.Remove(a); continue; }
                if (!a.isActiveAndEnabled)
                {
                    if (a.wasOn && !a.keepAnimatorControllerStateOnDisable) a.rt = null;
                    a.wasOn = false;
                    continue;
                }
                a.wasOn = true;
                if ((a.updateMode == AnimatorUpdateMode.AnimatePhysics) != fixedStep) continue;
                a.Step(fixedStep ? Time.fixedDeltaTime : a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        Rt Bind()
        {
            rt = new Rt { owner = GetInstanceID(), ctrl = _ctrl };
            if (_ctrl is null) { rt.layers = new Layer[0]; return rt; }
            foreach (var p in _ctrl.parameters)
                rt.ps[p.nameHash] = new Param { type = p.type,
                    v = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1 : 0 };
            rt.layers = _ctrl.layers.Select(d => new Layer { def = d, weight = d.weight, pend = d.defaultState, hasPend = d.defaultState != null }).ToArray();
            foreach (var d in _ctrl.layers)
            {
                foreach (var m in d.machines) rt.machines[d.name + "." + m.Key] = Clones(m.Value);
                foreach (var s in d.states)
                    rt.behs[s] = Machines(s).SelectMany(m => rt.machines.TryGetValue(d.name + "." + m, out var b) ? b : new StateMachineBehaviour[0]).Concat(Clones(s.behaviours)).ToArray();
            }
            return rt;
        }

        static IEnumerable<string> Machines(C.State s)
        {
            if (s?.machine == null) yield break;
            var parts = s.machine.Split('.');
            for (int i = 1; i <= parts.Length; i++) yield return string.Join(".", parts, 0, i);
        }

        // Each animator gets its own copies of the controller's behaviours, as Unity does.
        StateMachineBehaviour[] Clones(StateMachineBehaviour[] src)
        {
            var res = src.Select(o => Instantiate(o)).ToArray();
            rt.all.AddRange(res);
            return res;
        }

        void Call(C.State s, Action<StateMachineBehaviour> f)
        {
            if (s == null || rt == null || !rt.behs.TryGetValue(s, out var bs)) return;
            foreach (var b in bs)
                try { f(b); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Advances state times, transitions and behaviour callbacks but evaluates no clip curves,
        /// so no bone or child transform moves; Unity writes the animated pose each update.
        /// </summary>
        void Step(float dt)
        {
            var r = R;
            lastDt = dt;
            rootPosition = transform.position + deltaPosition;
            rootRotation = deltaRotation * transform.rotation;
            bodyPosition = transform.position; bodyRotation = transform.rotation;
            for (int i = 0; i < r.layers.Length && rt == r; i++) StepLayer(r, i, r.layers[i], dt * speed);
            if (rt != r) return;

            if (HasMover()) gameObject.SendMessage("OnAnimatorMove", SendMessageOptions.DontRequireReceiver);
            else if (applyRootMotion) { transform.position = rootPosition; transform.rotation = rootRotation; }
            for (int i = 0; i < r.layers.Length; i++)
            {
                var l = r.layers[i]; int li = i;
                Call(l.cur, b => b.OnStateMove(this, Info(l.cur, l.curT), li));
                if (l.next != null) Call(l.next, b => b.OnStateMove(this, Info(l.next, l.nextT), li));
                if (!l.def.ikPass) continue;
                gameObject.SendMessage("OnAnimatorIK", i, SendMessageOptions.DontRequireReceiver);
                Call(l.cur, b => b.OnStateIK(this, Info(l.cur, l.curT), li));
            }
        }

        bool HasMover() => GetComponents<MonoBehaviour>().Any(m => Messages.Has(m.GetType(), "OnAnimatorMove"));

        void StepLayer(Rt r, int li, Layer l, float dt)
        {
            if (l.hasPend)
            {
                l.hasPend = false;
                float sec = l.pendFixed ? l.pendFade : l.pendFade * (l.cur?.length ?? 0f);
                Go(li, l, l.pend, l.pendT, sec, l.pendFade, false, l.transRaw);
            }
            else if (l.cur != null)
            {
                l.curT += dt * l.cur.speed / l.cur.length;
                if (l.next != null)
                {
                    l.nextT += dt * l.next.speed / l.next.length;
                    l.transT += dt;
                    if (l.transT >= l.transSec) Finish(li, l);
                }
                else
                    foreach (var t in l.def.transitions)
                    {
                        if (t.from != null ? t.from != l.cur || (t.exitTime >= 0f && l.curT < t.exitTime) : t.to == l.cur) continue;
                        Param p = null;
                        if (t.param != null && !(r.ps.TryGetValue(t.hash, out p) && Holds(t, p.v))) continue;
                        if (p != null && p.type == AnimatorControllerParameterType.Trigger) p.v = 0;
                        Go(li, l, t.to, 0f, t.duration, t.duration, t.from == null, 0f);
                        break;
                    }
            }
            if (rt != r) return;
            var c = l.cur; var n = l.next;
            Call(c, b => b.OnStateUpdate(this, Info(c, l.curT), li));
            if (n != null) Call(n, b => b.OnStateUpdate(this, Info(n, l.nextT), li));
        }

        static bool Holds(C.Transition t, double v) => t.mode switch
        {
            AnimatorConditionMode.If => v != 0,
            AnimatorConditionMode.IfNot => v == 0,
            AnimatorConditionMode.Greater => v > t.threshold,
            AnimatorConditionMode.Less => v < t.threshold,
            AnimatorConditionMode.Equals => v == t.threshold,
            _ => v != t.threshold,
        };

        void Go(int li, Layer l, C.State s, float time, float seconds, float raw, bool any, float transStart)
        {
            if (l.cur == null || seconds <= 0f)
            {
                var old = l.next ?? l.cur;
                if (l.next != null) { var n = l.next; Call(n, b => b.OnStateExit(this, Info(n, l.nextT), li)); l.next = null; }
                if (l.cur != null) { var c = l.cur; Call(c, b => b.OnStateExit(this, Info(c, l.curT), li)); }
                MachineSwitch(l, old, s);
                l.cur = s; l.curT = time;
                Call(s, b => b.OnStateEnter(this, Info(s, time), li));
                return;
            }
            if (l.next != null) Finish(li, l);
            MachineSwitch(l, l.cur, s);
            l.next = s; l.nextT = time; l.transSec = seconds; l.transT = transStart * seconds; l.transRaw = raw; l.any = any;
            Call(s, b => b.OnStateEnter(this, Info(s, time), li));
        }

        void Finish(int li, Layer l)
        {
            var c = l.cur;
            Call(c, b => b.OnStateExit(this, Info(c, l.curT), li));
            l.cur = l.next; l.curT = l.nextT; l.next = null;
        }

        void MachineSwitch(Layer l, C.State from, C.State to)
        {
            var a = Machines(from).ToList(); var b = Machines(to).ToList();
            foreach (var m in a.Where(m => !b.Contains(m)).Reverse()) Machine(l, m, false);
            foreach (var m in b.Where(m => !a.Contains(m))) Machine(l, m, true);
        }

        void Machine(Layer l, string path, bool enter)
        {
            if (rt == null || !rt.machines.TryGetValue(l.def.name + "." + path, out var bs)) return;
            int h = StringToHash(l.def.name + "." + path);
            foreach (var b in bs)
                try { if (enter) b.OnStateMachineEnter(this, h); else b.OnStateMachineExit(this, h); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
