// Stand-in for Unity's Resources.Load and WWW: files under <dataPath>/**/Resources and local files (BookBuddy runs outside Unity; see README)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] TextExt = { ".txt", ".json", ".bytes" };
		static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };
		static readonly string[] AudioExt = { ".wav", ".ogg", ".mp3" };
		// lower-case "path/without/extension" -> files, for every folder named Resources under dataPath
		static Dictionary<string, List<string>> index;

		internal static void Reset() { index = null; }

		static void BuildIndex()
		{
			index = new Dictionary<string, List<string>>();
			if (!Directory.Exists(Engine.dataPath)) return;
			foreach (string dir in Directory.GetDirectories(Engine.dataPath, "Resources", SearchOption.AllDirectories)) {
				string rel = Path.GetRelativePath(Engine.dataPath, dir).Replace('\\', '/');
				if (rel.StartsWith("bin/") || rel.StartsWith("obj/")) continue;
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) {
					string r = Path.GetRelativePath(dir, file).Replace('\\', '/');
					string key = (Path.GetDirectoryName(r).Replace('\\', '/') + "/" + Path.GetFileNameWithoutExtension(r)).TrimStart('/').ToLowerInvariant();
					List<string> list;
					if (!index.TryGetValue(key, out list)) index[key] = list = new List<string>();
					list.Add(file);
				}
			}
		}

		public static Object Load(string path)
		{
			if (index == null) BuildIndex();
			List<string> files;
			if (path == null || !index.TryGetValue(path.Trim('/').ToLowerInvariant(), out files)) return null;
			foreach (string file in files) {
				Object o = LoadFile(file);
				if (o != null) return o;
			}
			return null;
		}

		internal static Object LoadFile(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			Object o = null;
			if (Array.IndexOf(TextExt, ext) >= 0) {
				byte[] bytes = File.ReadAllBytes(file);
				o = new TextAsset { bytesValue = bytes, textValue = Text(bytes) };
			} else if (Array.IndexOf(ImageExt, ext) >= 0) {
				o = ImageFile(File.ReadAllBytes(file));
			} else if (Array.IndexOf(AudioExt, ext) >= 0) {
				// Only WAV clips get a length here, and OGG and MP3 clips report 0; Unity decodes
				// every supported audio format and reports its real duration.
				o = new AudioClip { length = ext == ".wav" ? WavLength(File.ReadAllBytes(file)) : 0f };
			}
			if (o != null) o.name = name;
			return o;
		}

		internal static string Text(byte[] bytes)
		{
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		// A blank texture of the image's size (PNG or JPEG header); 2x2 if unknown.
		internal static Texture2D ImageFile(byte[] b)
		{
			int w = 2, h = 2;
			if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P') {
				w = Big(b, 16); h = Big(b, 20);
			} else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8) {
				for (int i = 2; i + 9 < b.Length; ) {
					if (b[i] != 0xFF) { i++; continue; }
					int marker = b[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						break;
					}
					i += 2 + ((b[i + 2] << 8) | b[i + 3]);
				}
			}
			return new Texture2D(w, h);
		}
		static int Big(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		static float WavLength(byte[] b)
		{
			if (b.Length < 44 || b[0] != 'R' || b[8] != 'W') return 0f;
			int byteRate = BitConverter.ToInt32(b, 28);
			for (int i = 12; i + 8 <= b.Length; ) {
				int size = BitConverter.ToInt32(b, i + 4);
				if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a') return byteRate > 0 ? (float)size / byteRate : 0f;
				i += 8 + size + (size & 1);
			}
			return 0f;
		}
	}

	// Reads local files only (file:// URLs or plain paths); anything else ends with an error.
	public class WWW
	{
		public readonly string url;
		byte[] data;
		string failure;

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (url.Contains("://") && !url.StartsWith("file://")) failure = "network access is not available: " + url;
			else if (!File.Exists(path)) failure = "file not found: " + path;
			else data = File.ReadAllBytes(path);
		}

		/// <summary>
		/// Always true because the constructor reads the file synchronously, while Unity's WWW
		/// loads asynchronously and reports false until the download ends.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get { return failure; } }
		public string text { get { return data == null ? "" : Resources.Text(data); } }
		public Texture2D texture { get { return data == null ? new Texture2D(2, 2) : Resources.ImageFile(data); } }
	}
}
