// Stand-in for the engine's media and scene-component types: Texture, Texture2D (with a real PNG
// encoder), Sprite, Material, Camera, ParticleSystem, Animator, AnimationCurve/Keyframe and Collider.
// Nothing is drawn or simulated; each keeps the state its callers set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // RGBA, 4 bytes a pixel, bottom row first as the engine keeps them; white by default.
        private byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
            Array.Fill(pixels, (byte)255);
        }

        /// <summary>
        /// The texture's pixels as a PNG file (8-bit RGBA, not interlaced).
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });

            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;  // bits per channel
            header[9] = 6;  // colour type: RGBA
            WriteChunk(png, "IHDR", header);

            MemoryStream data = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                int rowLength = width * 4;
                for (int row = height - 1; row >= 0; row--)
                {
                    zlib.WriteByte(0);  // filter: none
                    zlib.Write(pixels, row * rowLength, rowLength);
                }
            }
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] content)
        {
            byte[] length = new byte[4];
            WriteInt(length, 0, content.Length);
            byte[] typeAndContent = new byte[4 + content.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typeAndContent, 0);
            content.CopyTo(typeAndContent, 4);
            byte[] crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(typeAndContent));

            png.Write(length);
            png.Write(typeAndContent);
            png.Write(crc);
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The enabled cameras of active objects, in the order they were created.
        /// </summary>
        public static Camera[] allCameras
        {
            get { return FindLive<Camera>().Where(camera => camera.isActiveAndEnabled).ToArray(); }
        }
    }

    /// <summary>
    /// A particle effect: it only knows whether it is playing.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] private float durationSeconds = 1f;

        [NonSerialized] private bool playing;

        public float duration
        {
            get { return durationSeconds; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>
    /// An animation controller: it keeps its bool parameters and the last state it was told to play.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<string, bool> bools;
        [NonSerialized] private string state;

        internal string CurrentState
        {
            get { return state; }
        }

        public void SetBool(string name, bool value)
        {
            if (bools == null)
            {
                bools = new Dictionary<string, bool>();
            }
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools != null && bools.TryGetValue(name, out value) && value;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }

        public float value { get; set; }
    }

    /// <summary>
    /// A curve through its keys: linear between them, flat before the first and after the last.
    /// </summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys.OrderBy(key => key.time).ToArray();
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe from = keys[i - 1];
                    Keyframe to = keys[i];
                    return from.value + (to.value - from.value) * (time - from.time) / (to.time - from.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>
    /// A physics shape of an object; the host delivers the trigger messages.
    /// </summary>
    public class Collider : Component
    {
    }
}
