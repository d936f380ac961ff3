// Stand-in for the Unity engine's value types, animation, rendering and audio components: they keep
// what is set on them, as the engine would, and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }

        public static float InverseLerp(float a, float b, float value)
        {
            return a == b ? 0 : Math.Clamp((value - a) / (b - a), 0, 1);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0, 1);
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        List<Keyframe> list = new List<Keyframe>();

        public Keyframe[] keys
        {
            get { return list.ToArray(); }
            set { list = new List<Keyframe>(value); }
        }

        public void AddKey(Keyframe key)
        {
            // Inserts a key even at a time another key already has, where Unity's AddKey adds
            // nothing and returns -1. No index is returned here.
            int i = list.FindIndex(k => k.time > key.time);
            list.Insert(i < 0 ? list.Count : i, key);
        }

        // Cubic Hermite between the neighbouring keys; the end keys hold outside them.
        public float Evaluate(float time)
        {
            if (list.Count == 0)
                return 0;
            if (time <= list[0].time)
                return list[0].value;
            for (int i = 1; i < list.Count; i++)
            {
                Keyframe a = list[i - 1], b = list[i];
                if (time > b.time)
                    continue;
                float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                    + (3 * t2 - 2 * t3) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return list[list.Count - 1].value;
        }
    }

    /// <summary>
    /// Keeps its parameters; a trigger stays true until reset, as when no transition has used it.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>
        /// Any parameter name is accepted here, whereas Unity's animator only has the parameters
        /// declared in its controller.
        /// </summary>
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetTrigger(string name)
        {
            parameters[name] = 1;
        }

        public void ResetTrigger(string name)
        {
            parameters[name] = 0;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out float value) ? value : 0;
        }

        public int GetInteger(string name)
        {
            return (int)GetFloat(name);
        }

        public bool GetBool(string name)
        {
            return GetFloat(name) != 0;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;

        // The engine fills this from its state machine; here the host names the state.
        public AnimatorStateInfo(string name)
        {
            this.name = name;
        }

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class StateMachineBehaviour
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class BoxCollider : Component
    {
        public Vector3 size;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        /// <summary>
        /// A plain field that stays true until Stop, whereas Unity's isPlaying is read-only and
        /// turns false by itself when the clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Sprite
    {
    }

    public class Texture
    {
        public int width, height;
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Mesh
    {
        Vector2[] uvs = new Vector2[0];

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = (Vector2[])value.Clone(); }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }
}
