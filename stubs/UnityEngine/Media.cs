// Stand-in for the UnityEngine engine API (Unity 4.x): textures, materials, shaders, meshes, drawing,
// audio and WWW. Nothing is drawn or played: textures keep their size (read from the PNG header) and
// pixels, audio sources keep their state and finish after the clip's length (read from the Ogg/WAV
// header) in game time, and WWW reads file:// URLs from disk and http(s) URLs through HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Bilinear = 1 }
    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public int anisoLevel { get; set; } = 1;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;
        /// <summary>
        /// The mipmap flag is dropped and no mip levels are kept, whereas the engine builds a mip
        /// chain when the flag is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
        public TextureFormat format { get; private set; }
        public Color[] GetPixels() { return pixels != null ? (Color[])pixels.Clone() : new Color[width * height]; }
        /// <summary>
        /// An array of any length is kept and handed back unchanged by GetPixels. The engine
        /// rejects an array shorter than width*height.
        /// </summary>
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        /// <summary>Sends the pixels to the graphics card in the engine; there is none here.</summary>
        public void Apply() { }

        // A PNG gives a texture of its size; anything else gives the engine's 8x8 "no image" texture.
        internal static Texture2D FromImage(byte[] data)
        {
            return Png.ReadSize(data, out int w, out int h) ? new Texture2D(w, h, TextureFormat.ARGB32, false) : new Texture2D(8, 8, TextureFormat.ARGB32, false);
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            // An unknown name creates a new shader here, whereas the engine's Shader.Find returns
            // null for a shader it cannot find.
            if (!loaded.TryGetValue(name, out Shader s)) loaded[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader == null ? "" : shader.name; }
        public Texture mainTexture { get; set; }
        /// <summary>
        /// This always returns true, whereas the engine returns false when the pass should not be
        /// rendered.
        /// </summary>
        public bool SetPass(int pass) { return true; }
        public int renderQueue { get; set; }
        // Shader parameters only matter to a renderer; nothing reads them back.
        public void SetFloat(string propertyName, float value) { }
    }

    public sealed class MaterialPropertyBlock
    {
        public void Clear() { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        /// <summary>
        /// The getters return the stored arrays themselves, so editing a returned array changes the
        /// mesh. The engine's getters return copies, and its setters check triangle indices and
        /// array lengths against the vertices; no such check is made here.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
        // Graphics-card preparation in the engine; nothing to prepare here.
        public void Optimize() { }
        /// <summary>
        /// No bounds are kept, so this does nothing, whereas the engine recomputes the mesh's
        /// bounding box from its vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public static class Graphics
    {
        // Nothing is drawn.
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }

    public class AudioClip : Object
    {
        internal AudioClip(byte[] data) { length = ReadLength(data ?? new byte[0]); }
        /// <summary>Seconds, from the Ogg Vorbis or WAV header (0 for other data).</summary>
        public float length { get; private set; }
        /// <summary>
        /// This is always true, even for a streamed clip; the engine reports false until enough of
        /// the clip has loaded.
        /// </summary>
        public bool isReadyToPlay { get { return true; } }

        /// <summary>
        /// Data that is neither Ogg Vorbis nor WAV, such as MP3, gives a length of 0 here, so an
        /// AudioSource playing it stops at once. The engine reports the decoded length. For Ogg, a
        /// last page granule of 441000 at 44100 Hz gives 10 s.
        /// </summary>
        private static float ReadLength(byte[] d)
        {
            int vorbis = IndexOf(d, Encoding.ASCII.GetBytes("\u0001vorbis"), 0);
            if (vorbis >= 0 && vorbis + 16 <= d.Length)
            {
                int rate = BitConverter.ToInt32(d, vorbis + 12);
                for (int p = d.Length - 14; p >= 0; p--)
                    if (d[p] == 'O' && d[p + 1] == 'g' && d[p + 2] == 'g' && d[p + 3] == 'S')
                        return rate > 0 ? (float)(BitConverter.ToInt64(d, p + 6) / (double)rate) : 0f;
            }
            if (d.Length >= 12 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF" && Encoding.ASCII.GetString(d, 8, 4) == "WAVE")
            {
                int byteRate = 0;
                for (int p = 12; p + 8 <= d.Length; p += 8 + BitConverter.ToInt32(d, p + 4))
                {
                    string id = Encoding.ASCII.GetString(d, p, 4);
                    if (id == "fmt " && p + 20 <= d.Length) byteRate = BitConverter.ToInt32(d, p + 16);
                    if (id == "data") return byteRate > 0 ? BitConverter.ToInt32(d, p + 4) / (float)byteRate : 0f;
                }
            }
            return 0f;
        }
        private static int IndexOf(byte[] d, byte[] what, int from)
        {
            for (int i = from; i + what.Length <= d.Length; i++)
            {
                int k = 0;
                while (k < what.Length && d[i + k] == what[k]) k++;
                if (k == what.Length) return i;
            }
            return -1;
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing, paused;
        private float playedBefore, startedAt; // seconds of the clip played before the current run, and when it began (Time.time)

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float panLevel { get; set; } = 1f;
        public int priority { get; set; } = 128;
        /// <summary>True from Play until Pause/Stop or, unless looping, until the clip's length has passed.</summary>
        public bool isPlaying { get { return playing && clip != null && (loop || playedBefore + Time.time - startedAt < clip.length); } }

        /// <summary>Starts the clip, or carries on from where Pause left it.</summary>
        public void Play()
        {
            if (!paused) playedBefore = 0f;
            paused = false;
            playing = true;
            startedAt = Time.time;
        }
        public void Pause()
        {
            if (!isPlaying) return;
            playedBefore += Time.time - startedAt;
            playing = false;
            paused = true;
        }
        public void Stop() { playing = paused = false; playedBefore = 0f; }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task request;
        private byte[] data = new byte[0];
        private string errorText;

        /// <summary>file:// reads the file now; http(s):// starts a GET.</summary>
        public WWW(string url) : this(url, null, null, null) { }
        /// <summary>POSTs the form's fields, URL-encoded.</summary>
        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields), null, null) { }
        /// <summary>POSTs the bytes with the given headers.</summary>
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, null, postData, headers) { }

        private WWW(string url, HttpContent content, byte[] postData, Hashtable headers)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                HttpRequestMessage msg = new HttpRequestMessage(content == null && postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                msg.Content = content ?? (postData == null ? null : new ByteArrayContent(postData));
                if (headers != null)
                    foreach (DictionaryEntry h in headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString()) && msg.Content != null)
                        {
                            msg.Content.Headers.Remove(h.Key.ToString());
                            msg.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
                        }
                request = Send(msg);
            }
            else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(7);
                if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
                try { data = File.ReadAllBytes(path); }
                catch (Exception) { errorText = "Couldn't open file " + path; }
            }
            else errorText = "Unsupported URL: " + url;
        }

        private async Task Send(HttpRequestMessage msg)
        {
            try
            {
                using (HttpResponseMessage r = await http.SendAsync(msg, cancel.Token).ConfigureAwait(false))
                {
                    data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!r.IsSuccessStatusCode) errorText = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { errorText = e.Message; }
        }

        public bool isDone { get { return request == null || request.IsCompleted; } }
        /// <summary>
        /// Reading error, bytes, text, texture or a clip before the request ends blocks here until
        /// it finishes. The engine throws an exception instead of waiting.
        /// </summary>
        private void Finish() { if (!isDone) request.Wait(); }

        public string error { get { Finish(); return errorText; } }
        public byte[] bytes { get { Finish(); return data; } }
        public string text
        {
            get
            {
                Finish();
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        /// <summary>
        /// Only a PNG's size is read, so the texture's pixels stay unset and GetPixels gives
        /// all-zero colours. A JPEG, which the engine decodes, comes out 8x8 here.
        /// </summary>
        public Texture2D texture { get { Finish(); return Texture2D.FromImage(data); } }
        public AudioClip GetAudioClip(bool threeD) { Finish(); return new AudioClip(data); }
        /// <summary>
        /// The stream flag is ignored, and so is threeD, which in the engine decides whether the
        /// clip plays as 3D sound.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD); }
        public ThreadPriority threadPriority { get; set; }
        public void Dispose() { cancel.Cancel(); }
    }

    // PNG reading (size only) and writing (a blank image), for textures and screenshots.
    internal static class Png
    {
        private static readonly byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        private static uint[] crcTable;

        internal static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (d[i] != signature[i]) return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        /// <summary>A transparent w x h RGBA PNG.</summary>
        internal static byte[] Blank(int w, int h)
        {
            w = Math.Max(1, w); h = Math.Max(1, h);
            MemoryStream png = new MemoryStream();
            png.Write(signature, 0, 8);
            byte[] header = new byte[13];
            PutBE(header, 0, (uint)w); PutBE(header, 4, (uint)h);
            header[8] = 8; header[9] = 6; // 8 bits a channel, RGBA
            Chunk(png, "IHDR", header);
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 4]; // filter byte 0, then zero pixels
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] buf = new byte[12 + data.Length];
            PutBE(buf, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            Array.Copy(data, 0, buf, 8, data.Length);
            PutBE(buf, 8 + data.Length, Crc(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        private static uint Crc(byte[] b, int start, int count)
        {
            if (crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        private static void PutBE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
    }
}
