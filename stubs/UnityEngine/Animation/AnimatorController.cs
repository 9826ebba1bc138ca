// Stand-in for UnityEngine: RuntimeAnimatorController (built in code), StateMachineBehaviour.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Stand-in only API for building a controller in code:
    //   var c = new RuntimeAnimatorController();
    //   c.AddLayer("Base Layer").AddState(0, "Idle", 1f, true).AddState(0, "Jump", 0.5f, false, "Air", ScriptableObject.CreateInstance<MyBehaviour>())
    //    .AddParameter("Jump", AnimatorControllerParameterType.Trigger)
    //    .AddTransition(0, "Idle", "Jump", "Jump").AddTransition(0, "Jump", "Idle", exitTime: 1f);
    // State names may carry a sub-state-machine path ("Climb.Start"); AddStateMachine(layer, "Climb", behaviours) gives that
    // machine behaviours that get its states' callbacks and OnStateMachineEnter/Exit. The first state of a layer is its default.
    public class RuntimeAnimatorController : Object
    {
        internal sealed class Layer { public string name; public float weight; public bool ikPass; public State defaultState; public List<State> states = new List<State>(); public List<Transition> transitions = new List<Transition>(); public Dictionary<string, StateMachineBehaviour[]> machines = new Dictionary<string, StateMachineBehaviour[]>(); }
        internal sealed class State { public string name, shortName, tag, machine; public int fullHash, shortHash, tagHash; public float length, speed = 1f; public bool loop; public AnimationClip clip; public StateMachineBehaviour[] behaviours; }
        internal sealed class Transition { public State from, to; public string param; public int hash; public AnimatorConditionMode mode; public float threshold, duration, exitTime; }

        internal readonly List<Layer> layers = new List<Layer>();
        internal readonly List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();

        public AnimationClip[] animationClips => layers.SelectMany(l => l.states).Select(s => s.clip).Distinct().ToArray();

        public RuntimeAnimatorController AddLayer(string name, float weight = 1f, bool ikPass = false)
        {
            layers.Add(new Layer { name = name, weight = layers.Count == 0 ? 1f : weight, ikPass = ikPass });
            return this;
        }

        public RuntimeAnimatorController AddState(int layer, string name, float length = 1f, bool loop = false, string tag = null, params StateMachineBehaviour[] behaviours)
            => AddState(layer, name, new AnimationClip { name = name.Substring(name.LastIndexOf('.') + 1), length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once }, tag, behaviours);

        public RuntimeAnimatorController AddState(int layer, string name, AnimationClip clip, string tag = null, params StateMachineBehaviour[] behaviours)
        {
            var L = layers[layer];
            int dot = name.LastIndexOf('.');
            var s = new State { name = name, shortName = name.Substring(dot + 1), machine = dot < 0 ? null : name.Substring(0, dot), tag = tag ?? "", clip = clip,
                length = clip != null && clip.length > 0 ? clip.length : 1f, loop = clip != null && clip.isLooping, behaviours = behaviours ?? new StateMachineBehaviour[0] };
            s.fullHash = Animator.StringToHash(L.name + "." + name); s.shortHash = Animator.StringToHash(s.shortName); s.tagHash = Animator.StringToHash(s.tag);
            L.states.Add(s);
            if (L.defaultState == null) L.defaultState = s;
            return this;
        }

        public RuntimeAnimatorController AddStateMachine(int layer, string path, params StateMachineBehaviour[] behaviours)
        {
            layers[layer].machines[path] = behaviours;
            return this;
        }

        public RuntimeAnimatorController SetDefaultState(int layer, string name)
        {
            layers[layer].defaultState = Find(layers[layer], name);
            return this;
        }

        public RuntimeAnimatorController SetStateSpeed(int layer, string name, float speed)
        {
            Find(layers[layer], name).speed = speed;
            return this;
        }

        public RuntimeAnimatorController AddParameter(string name, AnimatorControllerParameterType type, float defaultValue = 0f)
        {
            parameters.Add(new AnimatorControllerParameter { name = name, type = type, defaultFloat = defaultValue, defaultInt = (int)defaultValue, defaultBool = defaultValue != 0f });
            return this;
        }

        // from null = any state. With no parameter the transition leaves at exitTime (normalized; 1 when not given).
        // duration is in seconds. A trigger parameter is consumed when its transition fires.
        public RuntimeAnimatorController AddTransition(int layer, string from, string to, string parameter = null,
            AnimatorConditionMode mode = AnimatorConditionMode.If, float threshold = 0f, float duration = 0f, float exitTime = -1f)
        {
            var L = layers[layer];
            if (parameter == null && exitTime < 0f) exitTime = 1f;
            L.transitions.Add(new Transition { from = from == null ? null : Find(L, from), to = Find(L, to), param = parameter, hash = parameter == null ? 0 : Animator.StringToHash(parameter), mode = mode, threshold = threshold, duration = duration, exitTime = exitTime });
            return this;
        }

        internal static State Find(Layer L, string name)
            => L.states.FirstOrDefault(s => s.name == name) ?? L.states.FirstOrDefault(s => s.shortName == name) ?? throw new System.ArgumentException("No state " + name + " in layer " + L.name);
    }

    /// <summary>
    /// Only the callbacks that take an Animator are declared here, whereas Unity also has overloads
    /// of them with an extra AnimatorControllerPlayable argument, so overriding one of those would
    /// not compile against this stub.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}
