// Stand-in for Unity's rendering, audio and animation components (Sprite, SpriteRenderer, AudioClip,
// AudioSource, Animation, Animator and its controller): not Unity. Nothing is drawn or heard; sounds
// print, and the Animator runs its states' behaviours on game time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Blank art: a named placeholder.</summary>
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool enabled = true;
    }

    /// <summary>Blank sound: a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        [NonSerialized] private float _playingUntil = -1;

        public bool isPlaying => Time.time < _playingUntil;

        /// <summary>The device's part: prints the clip and pitch, and plays for the clip's length.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log($"sound: {clip.name} pitch {pitch:0.00}");
            _playingUntil = Time.time + clip.length;
        }
    }

    public class AnimationClip : Object
    {
        public float length;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    /// <summary>Legacy animation: clips by name; nothing moves.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => _states.TryGetValue(name, out var s) ? s : _states[name] = new AnimationState();

        public bool Play() => true;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>Host side: maps each trigger to a state with a clip and the behaviours it runs.</summary>
    public class RuntimeAnimatorController : Object
    {
        public readonly List<(string Trigger, AnimationClip Clip, Type[] Behaviours)> States = new List<(string, AnimationClip, Type[])>();

        public RuntimeAnimatorController AddState(string trigger, AnimationClip clip, params Type[] behaviours)
        {
            States.Add((trigger, clip, behaviours));
            return this;
        }
    }

    /// <summary>
    /// Starts in an idle state; a trigger enters its state and calls OnStateEnter with the clip's
    /// length, then OnStateExit once the clip has played, and the animator is idle again.
    /// Behaviour instances belong to this Animator.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] private readonly Dictionary<string, StateMachineBehaviour[]> _behaviours = new Dictionary<string, StateMachineBehaviour[]>();
        [NonSerialized] private string _state;
        [NonSerialized] private float _stateTime;

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.States.All(s => s.Trigger != name))
                return;
            ExitState();
            _state = name;
            _stateTime = 0;
            foreach (var behaviour in Behaviours(name))
                behaviour.OnStateEnter(this, Info(), 0);
        }

        private StateMachineBehaviour[] Behaviours(string trigger)
        {
            if (!_behaviours.TryGetValue(trigger, out var list))
            {
                var types = runtimeAnimatorController.States.First(s => s.Trigger == trigger).Behaviours;
                _behaviours[trigger] = list = types.Select(t => (StateMachineBehaviour)Activator.CreateInstance(t)).ToArray();
            }
            return list;
        }

        private AnimatorStateInfo Info() =>
            new AnimatorStateInfo { length = runtimeAnimatorController.States.First(s => s.Trigger == _state).Clip.length };

        private void ExitState()
        {
            if (_state == null)
                return;
            var info = Info();
            var behaviours = Behaviours(_state);
            _state = null;
            foreach (var behaviour in behaviours)
                behaviour.OnStateExit(this, info, 0);
        }

        private void Update()
        {
            if (_state == null)
                return;
            _stateTime += Time.deltaTime;
            if (_stateTime >= Info().length)
                ExitState();
        }
    }
}
