// Stand-in for the game engine (UnityEngine): application, input, time, saved preferences,
// resources, sound, text, sprites and maths. Only what src/ and the start call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine {
	public enum RuntimePlatform { Android, IPhonePlayer }

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
		English, Estonian, Faroese, Unknown
	}

	public enum KeyCode { Escape }

	public static class Application {
		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform it is actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }

		// The language of the run's culture.
		public static SystemLanguage systemLanguage {
			get {
				// The stub's enum stops at Faroese, so any later language gives Unknown here,
				// unlike Unity.
				string language = new CultureInfo(CultureInfo.CurrentCulture.TwoLetterISOLanguageName).EnglishName;
				return Enum.TryParse(language, out SystemLanguage result) ? result : SystemLanguage.Unknown;
			}
		}

		public static int targetFrameRate {
			get { return QualitySettings.Get("targetFrameRate"); }
			set { QualitySettings.Set("targetFrameRate", value); }
		}

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { Engine.Quit(); }
	}

	public static class QualitySettings {
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		/// <summary>
		/// Unset values give 0 here. Unity has its own defaults, for example -1 for
		/// targetFrameRate.
		/// </summary>
		internal static int Get(string key) { return values.GetValueOrDefault(key); }
		internal static void Set(string key, int value) {
			values[key] = value;
			Debug.Log("QualitySettings " + key + " = " + value);
		}

		public static void SetQualityLevel(int index) { Set("qualityLevel", index); }
		public static int antiAliasing { get { return Get("antiAliasing"); } set { Set("antiAliasing", value); } }
		public static int pixelLightCount { get { return Get("pixelLightCount"); } set { Set("pixelLightCount", value); } }
		public static int vSyncCount { get { return Get("vSyncCount"); } set { Set("vSyncCount", value); } }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// Kept in PlayerPrefs.txt in the working folder, so that the next start sees what this one saved.
	public static class PlayerPrefs {
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, object>();
					if (File.Exists(FileName)) {
						foreach (string line in File.ReadAllLines(FileName)) {
							string[] parts = line.Split('\t', 3);
							prefs[parts[1]] = parts[0] == "int" ? int.Parse(parts[2]) : parts[0] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
						}
					}
				}
				return prefs;
			}
		}

		static void Set(string key, object value) {
			Prefs[key] = value;
			// The file is written on every set. Unity writes prefs on Save or when the application
			// quits.
			Save();
		}

		public static void Save() {
			File.WriteAllLines(FileName, Prefs.Select(p => (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) {
			Prefs.Remove(key);
			Save();
		}

		public static int GetInt(string key) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : 0f; }
		public static string GetString(string key) { return Prefs.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	// Reads the Resources/ folder beside the program: NAME.png is a texture, NAME.json either a
	// settings asset or a prefab ({"components": [type names]}).
	public static class Resources {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() }
		};

		public static Object Load(string path) { return Load<Object>(path); }

		public static T Load<T>(string path) where T : Object {
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (File.Exists(file + ".png")) {
				return new Texture2D(File.ReadAllBytes(file + ".png")) as T;
			}
			if (!File.Exists(file + ".json")) {
				return null;
			}
			string json = File.ReadAllText(file + ".json");
			if (typeof(ScriptableObject).IsAssignableFrom(typeof(T))) {
				return (T)JsonSerializer.Deserialize(json, typeof(T), options);
			}
			GameObject prefab = Engine.NewPrefab(path);
			foreach (JsonElement component in JsonDocument.Parse(json).RootElement.GetProperty("components").EnumerateArray()) {
				prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(component.GetString())).First(t => t != null));
			}
			return prefab as T;
		}
	}

	public class ScriptableObject : Object { }

	public class Texture2D : Object {
		readonly Color32[] pixels;
		public int width { get; }
		public int height { get; }

		internal Texture2D(byte[] png) {
			ImageResult image = ImageResult.FromMemory(png, ColorComponents.RedGreenBlueAlpha);
			width = image.Width;
			height = image.Height;
			pixels = new Color32[width * height];
			// Rows from the bottom up, as the engine gives them.
			for (int i = 0; i < pixels.Length; i++) {
				int source = ((height - 1 - i / width) * width + i % width) * 4;
				pixels[i] = new Color32(image.Data[source], image.Data[source + 1], image.Data[source + 2], image.Data[source + 3]);
			}
		}

		public Color32[] GetPixels32() { return pixels; }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Sprite : Object { }

	public class TextMesh : Component {
		public string text { get; set; } = "";
	}

	public class Renderer : Component { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
	}

	public class Collider2D : Behaviour { }

	// The phone's speaker: prints what it plays.
	public class AudioClip : Object {
		/// <summary>
		/// Always true here. A clip in Unity can still be loading.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Debug.Log("AudioSource.Play " + clip?.name + (loop ? " (loop)" : "") + " volume " + volume);
		}
		public void Stop() {
			isPlaying = false;
			Debug.Log("AudioSource.Stop " + clip?.name);
		}
		public void Pause() {
			isPlaying = false;
			Debug.Log("AudioSource.Pause " + clip?.name);
		}
		public void PlayOneShot(AudioClip sound) { Debug.Log("AudioSource.PlayOneShot " + sound.name); }
	}

	public static class AudioListener {
		/// <summary>
		/// The volume is only stored. Unity applies it to all sound.
		/// </summary>
		public static float volume { get; set; } = 1f;
	}

	// A web request: file:// from disk, http:// through .NET's client.
	public class WWW {
		readonly Task<string> request;

		public WWW(string url) { request = Fetch(new Uri(url)); }

		static async Task<string> Fetch(Uri uri) {
			if (uri.IsFile) {
				return await File.ReadAllTextAsync(uri.LocalPath).ConfigureAwait(false);
			}
			using (HttpClient client = new HttpClient()) {
				return await client.GetStringAsync(uri).ConfigureAwait(false);
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
		public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}
}
