// A plain stand-in of the Unity engine so that the game's scripts run headless: camera,
// animator, audio and renderers, with no drawing and no sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A perspective camera looking along +z; its rotation is ignored.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * MathF.Tan(fieldOfView * MathF.PI / 360f);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 viewport = ScreenToViewportPoint(position);
            return transform.position + new Vector3((viewport.x * 2 - 1) * halfWidth, (viewport.y * 2 - 1) * halfHeight, position.z);
        }
    }

    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>
    /// Plays the states of a table that the scene fills as the controller asset would: each
    /// state's length, the state that follows it (itself to loop, none to hold at its end) and
    /// an optional animation event, sent to the object's scripts when the state ends.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, (float length, string next, string animationEvent)> states = new();
        string current;
        float time;
        public float speed = 1f;

        public void AddState(string name, float length, string next = null, string animationEvent = null)
        {
            states[name] = (length, next, animationEvent);
            current ??= name;
        }

        public void Play(string stateName)
        {
            if (stateName == current) return;
            current = stateName;
            time = 0;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => new[] { new AnimatorClipInfo { clip = new AnimationClip { name = current } } };

        void Update()
        {
            if (current == null || !states.TryGetValue(current, out var state) || time >= state.length) return;
            time += Time.deltaTime * speed;
            if (time < state.length) return;
            if (state.animationEvent != null) Engine.SendToScripts(gameObject, state.animationEvent);
            if (state.next != null)
            {
                current = state.next;
                time = 0;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip given to PlayOneShot.</summary>
        public AudioClip oneShotClip { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShotClip = clip;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = Array.Empty<Vector3>();

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class SpriteRenderer : Component { }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
