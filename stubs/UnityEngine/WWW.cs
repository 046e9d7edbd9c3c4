// Stand-in for the engine's WWW download: a request started at construction (the same real request
// as UnityWebRequest's), waited on by yielding it in a coroutine, and WWW.EscapeURL.
using System;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly WebDownload download;
        private Texture2D loadedTexture;

        public WWW(string url)
        {
            download = new WebDownload(url);
        }

        public override bool keepWaiting
        {
            get { return !download.isDone; }
        }

        /// <summary>
        /// Null while running and after a success; the failure, or the HTTP error status, otherwise.
        /// </summary>
        public string error
        {
            get
            {
                if (!download.isDone)
                {
                    return null;
                }
                if (download.error == null && download.statusCode >= 400)
                {
                    return download.statusCode + " " + download.reasonPhrase;
                }
                return download.error;
            }
        }

        /// <summary>
        /// The downloaded image as a texture once done, null before or after an error. The image is
        /// not decoded: the texture takes the size of a PNG's header, 8x8 for anything else.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (!download.isDone || error != null)
                {
                    return null;
                }
                if (loadedTexture == null)
                {
                    byte[] data = download.bytes;
                    bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                    loadedTexture = png ? new Texture2D(ReadInt(data, 16), ReadInt(data, 20)) : new Texture2D(8, 8);
                }
                return loadedTexture;
            }
        }

        /// <summary>
        /// Nothing native to release; a download still running finishes on its own.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Escapes a string for a URL: ASCII letters, digits and "-_." are kept, a space becomes '+',
        /// every other UTF-8 byte becomes %xx (lowercase hex, as the engine writes it).
        /// </summary>
        public static string EscapeURL(string s)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.')
                {
                    escaped.Append(c);
                }
                else if (c == ' ')
                {
                    escaped.Append('+');
                }
                else
                {
                    escaped.Append('%').Append(b.ToString("x2"));
                }
            }
            return escaped.ToString();
        }

        private static int ReadInt(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
