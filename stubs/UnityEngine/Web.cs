// Stand-in for the Unity engine's screenshots, textures, RawImage and web requests. A request
// is a real HTTP GET, finished before SendWebRequest returns; the coroutine resumes next step.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class AsyncOperation { }

    public class Texture : Object
    {
        public int width, height;

        public override string ToString() => width + "x" + height;
    }

    public class Texture2D : Texture
    {
        // Reads the size from a PNG's header; anything else gives an empty texture.
        internal Texture2D(byte[] data)
        {
            if (data.Length < 24 || data[1] != 'P') return;
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
        }
    }

    // The renderer's part: writes a blank image under that name, as a phone does.
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename),
                Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
        public Texture texture;
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string url;
        public bool isNetworkError, isHttpError;
        internal byte[] data = new byte[0];

        public AsyncOperation SendWebRequest()
        {
            try
            {
                var response = http.GetAsync(url).Result;
                isHttpError = !response.IsSuccessStatusCode;
                data = response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception)
            {
                isNetworkError = true;
            }
            return new AsyncOperation();
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest { url = uri };
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www) => new Texture2D(www.data);
    }
}
