// A plain stand-in of the Unity engine, written for this project from the scripts' calls:
// Resources, read from the Resources folder copied next to the build output (from src/Resources),
// and the assets it gives: TextAsset, and blank Sprite and AudioClip placeholders named after their file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    public sealed class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        readonly float seconds;
        internal AudioClip(string name, float length) { this.name = name; seconds = length; }
        public float length => seconds;

        // The length a sound file gives: a WAV header's data size over its byte rate; other formats 0.
        internal static float LengthOf(byte[] file)
        {
            if (file.Length < 12 || Encoding.ASCII.GetString(file, 0, 4) != "RIFF") return 0f;
            int byteRate = 0;
            for (int at = 12; at + 8 <= file.Length;)
            {
                string id = Encoding.ASCII.GetString(file, at, 4);
                int size = BitConverter.ToInt32(file, at + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(file, at + 16);
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0f;
                at += 8 + size + (size & 1);
            }
            return 0f;
        }
    }

    public static class Resources
    {
        static readonly string[] texts = { ".txt", ".json", ".csv", ".bytes" };
        static readonly string[] images = { ".png", ".jpg", ".jpeg" };
        static readonly string[] sounds = { ".wav", ".mp3", ".ogg" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static Object Asset(string file)
        {
            if (loaded.TryGetValue(file, out var asset)) return asset;
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            if (texts.Contains(ext)) asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
            else if (images.Contains(ext)) asset = new Sprite(name);
            else if (sounds.Contains(ext)) asset = new AudioClip(name, AudioClip.LengthOf(File.ReadAllBytes(file)));
            return loaded[file] = asset;
        }

        // The assets of the files at path (any extension), in file name order.
        static IEnumerable<Object> At(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)).Select(Asset).Where(a => a != null);
        }

        public static Object Load(string path) => At(path).FirstOrDefault();
        public static T Load<T>(string path) where T : Object => At(path).OfType<T>().FirstOrDefault();

        // A folder gives all its assets; a file its own.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return At(path).OfType<T>().ToArray();
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(Asset).OfType<T>().ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };

        internal static void Reset() => loaded.Clear();
    }
}
