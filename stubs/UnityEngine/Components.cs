// Stand-in for the Unity engine (UnityEngine): cameras, rendering (values kept, nothing drawn),
// the animator, audio (no sound made) and 2D physics (not simulated: contacts come from the host).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                return Engine.ActiveObjects().Where(g => g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>
        /// The screen maps one-to-one onto the world's x and y; the point keeps the camera's depth.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x, position.y, transform.position.z + position.z);
        }
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        [NonSerialized] Material mMaterial;

        /// <summary>
        /// Each renderer has a material of its own, made when first asked for.
        /// </summary>
        public Material material
        {
            get { return mMaterial ?? (mMaterial = new Material()); }
            set { mMaterial = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class GUIText : Behaviour
    {
        public string text;
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        public float normalizedTime { get; internal set; }

        public bool IsName(string stateName)
        {
            return name == stateName;
        }
    }

    /// <summary>
    /// Plays clips that the host gives it (a state's length, events and linear keys); time runs by
    /// scaled time times speed while enabled, each event is sent with SendMessage when its time
    /// passes, and each key sets its object's local position or scale as the clip plays. As in Unity,
    /// the animator updates after every script's Update, and a Play takes effect there.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string state;
            public float length;
            public List<float> times = new List<float>();
            public List<string> methods = new List<string>();
            public List<Key> keys = new List<Key>();

            /// <summary>
            /// The local position (or scale) of the object at path ("" for the animator's own) goes
            /// from one value at one time to another value at a later time.
            /// </summary>
            public Clip Key(string path, bool scale, float from, Vector3 fromValue, float to, Vector3 toValue)
            {
                keys.Add(new Key { path = path, scale = scale, from = from, fromValue = fromValue, to = to, toValue = toValue });
                return this;
            }
        }

        [Serializable]
        public class Key
        {
            public string path;
            public bool scale;
            public float from, to;
            public Vector3 fromValue, toValue;
        }

        public float speed = 1f;
        /// <summary>
        /// The state played whenever the animator is enabled.
        /// </summary>
        public string defaultState;
        public List<Clip> clips = new List<Clip>();

        [NonSerialized] string mState;
        [NonSerialized] float mTime;
        [NonSerialized] string mNextState;
        [NonSerialized] float mNextTime;
        [NonSerialized] readonly HashSet<string> mTriggers = new HashSet<string>();

        public Clip AddClip(string state, float length, params (float time, string method)[] events)
        {
            var clip = new Clip { state = state, length = length };
            foreach (var e in events)
            {
                clip.times.Add(e.time);
                clip.methods.Add(e.method);
            }
            clips.Add(clip);
            return clip;
        }

        Clip Current
        {
            get { return clips.FirstOrDefault(c => c.state == mState); }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            mNextState = stateName;
            mNextTime = normalizedTime;
        }

        public void SetTrigger(string name)
        {
            mTriggers.Add(name);
        }

        /// <summary>
        /// A state with no clip is over at once.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            var clip = Current;
            return new AnimatorStateInfo
            {
                name = mState,
                normalizedTime = clip == null || clip.length <= 0 ? 1f : mTime / clip.length
            };
        }

        void OnEnable()
        {
            if (defaultState != null)
            {
                mState = defaultState;
                mTime = 0f;
                mNextState = null;
            }
        }

        /// <summary>
        /// The animator's update, run by the engine after every script's Update.
        /// </summary>
        internal void Step()
        {
            if (mNextState != null)
            {
                mState = mNextState;
                mNextState = null;
                mTime = Current == null ? 0f : mNextTime * Current.length;
            }
            var clip = Current;
            if (clip == null)
            {
                return;
            }
            float from = mTime;
            mTime += Time.deltaTime * speed;
            foreach (var key in clip.keys.Where(k => mTime >= k.from && from <= k.to))
            {
                var target = key.path == "" ? transform : transform.Find(key.path);
                var value = Vector3.Lerp(key.fromValue, key.toValue, (mTime - key.from) / (key.to - key.from));
                if (key.scale)
                {
                    target.localScale = value;
                }
                else
                {
                    target.localPosition = value;
                }
            }
            for (int i = 0; i < clip.times.Count && mNextState == null; i++)
            {
                if (clip.times[i] >= from && clip.times[i] < mTime)
                {
                    SendMessage(clip.methods[i], null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays a clip for its length, or loops it; makes no sound.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] bool mPlaying;
        [NonSerialized] bool mPaused;
        [NonSerialized] float mTime;

        public bool isPlaying
        {
            get { return mPlaying && !mPaused; }
        }

        public void Play()
        {
            mPlaying = clip != null;
            mPaused = false;
            mTime = 0f;
        }

        public void Pause()
        {
            mPaused = true;
        }

        public void UnPause()
        {
            mPaused = false;
        }

        public void Stop()
        {
            mPlaying = mPaused = false;
        }

        void Update()
        {
            if (isPlaying)
            {
                mTime += Time.unscaledDeltaTime;
                if (!loop && mTime >= clip.length)
                {
                    mPlaying = false;
                }
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>
    /// Keeps what scripts set; bodies do not move by themselves.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;

        public void AddForce(Vector2 force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddTorque(float torque)
        {
            angularVelocity += torque / mass * Time.fixedDeltaTime;
        }

        public void Sleep()
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public sealed class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        internal sealed class Contact
        {
            internal GameObject a, b;
            internal bool entered, ended;
        }

        internal static readonly List<Contact> contacts = new List<Contact>();

        /// <summary>
        /// The enabled colliders whose box meets the area.
        /// </summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            float minX = Math.Min(pointA.x, pointB.x), maxX = Math.Max(pointA.x, pointB.x);
            float minY = Math.Min(pointA.y, pointB.y), maxY = Math.Max(pointA.y, pointB.y);
            return Engine.ActiveObjects().SelectMany(g => g.GetComponents<Collider2D>()).Where(c =>
            {
                Vector3 scale = c.transform.lossyScale;
                Vector2 size = c is BoxCollider2D box ? box.size : Vector2.zero;
                Vector3 center = c.transform.TransformPoint(c.offset);
                float halfX = Math.Abs(size.x * scale.x) / 2, halfY = Math.Abs(size.y * scale.y) / 2;
                return c.enabled && center.x - halfX <= maxX && center.x + halfX >= minX &&
                    center.y - halfY <= maxY && center.y + halfY >= minY;
            }).ToArray();
        }

        internal static void Begin(GameObject a, GameObject b)
        {
            if (!contacts.Any(c => c.a == a && c.b == b && !c.ended))
            {
                contacts.Add(new Contact { a = a, b = b });
            }
        }

        internal static void End(GameObject a, GameObject b)
        {
            foreach (var c in contacts.Where(c => (c.a == a && c.b == b) || (c.a == b && c.b == a)))
            {
                c.ended = true;
            }
        }

        static bool Touching(GameObject g)
        {
            var collider = g == null ? null : g.GetComponent<Collider2D>();
            return g != null && g.activeInHierarchy && collider != null && collider.enabled;
        }

        /// <summary>
        /// Each fixed step: Enter once, then Stay while both are active with their own colliders
        /// enabled, then Exit once; trigger messages when either collider is a trigger.
        /// </summary>
        internal static void Step()
        {
            foreach (var contact in contacts.ToArray())
            {
                bool touching = !contact.ended && Touching(contact.a) && Touching(contact.b);
                string phase = touching ? (contact.entered ? "Stay" : "Enter") : contact.entered ? "Exit" : null;
                if (phase != null)
                {
                    contact.entered = touching;
                    Send(contact.a, contact.b, phase);
                    Send(contact.b, contact.a, phase);
                }
                if (contact.ended)
                {
                    contacts.Remove(contact);
                }
            }
        }

        static void Send(GameObject to, GameObject other, string phase)
        {
            if (to == null || other == null)
            {
                return;
            }
            var mine = to.GetComponent<Collider2D>();
            var theirs = other.GetComponent<Collider2D>();
            if (mine == null || theirs == null)
            {
                return;
            }
            if (mine.isTrigger || theirs.isTrigger)
            {
                to.SendMessage("OnTrigger" + phase + "2D", theirs, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                to.SendMessage("OnCollision" + phase + "2D", new Collision2D { gameObject = other },
                    SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
