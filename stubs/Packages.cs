// Stand-ins written for this project, not the makers' code, for Unity's SceneManagement, UI,
// EventSystems, Events and Video modules, TextMeshPro (TMPro), Cinemachine and DOTween
// (DG.Tweening): only the members that src/ and the start call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene of the build list loads at the start of the next frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit }

    // The pointer's enter and exit listeners of a UI object.
    public class EventTrigger : MonoBehaviour
    {
        public class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent callback = new();
        }

        public List<Entry> triggers = new();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Behaviour
    {
        private float fill = 1;

        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0, 1);
        }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }
}

namespace UnityEngine.Video
{
    // Counts its plays for the start to print.
    public class VideoPlayer : Behaviour
    {
        internal int plays;

        public void Play() => plays++;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    // Keeps its update methods; the camera's following is not rebuilt.
    public class CinemachineBrain : Behaviour
    {
        public enum UpdateMethod { FixedUpdate, LateUpdate }
        public enum BrainUpdateMethod { FixedUpdate, LateUpdate }
        public UpdateMethod m_UpdateMethod;
        public BrainUpdateMethod m_BlendUpdateMethod;
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InBounce }

    // Moves a value from where it was to its end over the duration, a step a frame, eased, and then
    // calls OnComplete once. It ends with its target's object.
    public class Tween
    {
        private static readonly List<Tween> running = new();
        private Component target;
        private float duration, elapsed;
        private Action<float> apply;
        private Ease ease;
        private TweenCallback onComplete;

        internal static Tween Run(Component target, float duration, Action<float> apply)
        {
            running.Add(new Tween { target = target, duration = duration, apply = apply });
            return running[^1];
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal static void Step()
        {
            running.RemoveAll(tween => !tween.target);
            foreach (Tween tween in running.ToArray())
            {
                float t = Math.Min((tween.elapsed += Time.deltaTime) / tween.duration, 1);
                tween.apply(tween.ease == Ease.InBounce ? 1 - OutBounce(1 - t) : t * (2 - t));
                if (t >= 1)
                {
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            return t < 1 / d ? n * t * t : t < 2 / d ? n * (t -= 1.5f / d) * t + 0.75f
                : t < 2.5f / d ? n * (t -= 2.25f / d) * t + 0.9375f : n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.position;
            return Tween.Run(target, duration, t => target.position = from + (endValue - from) * t);
        }

        public static Tween DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = target.fillAmount;
            return Tween.Run(target, duration, t => target.fillAmount = from + (endValue - from) * t);
        }
    }
}
