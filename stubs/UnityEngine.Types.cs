// Stand-in for the Unity engine (a host program, not rebuilt): the value types, services and
// components the game's scripts use. Plain: nothing is drawn or played; components keep their
// values so the host's `show` can print them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1, 1, 1); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp01(float f) { return Math.Clamp(f, 0f, 1f); }
	}

	public static class Random
	{
		/// <summary>
		/// The generator starts from seed 0, so every run draws the same numbers; Unity seeds its
		/// generator from an arbitrary value at startup.
		/// </summary>
		private static System.Random random = new System.Random(0);

		public static void InitState(int seed) { random = new System.Random(seed); }

		/// <summary>An int in [min, max).</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer,
		OSXPlayer,
		tvOS,
	}

	public static class Application
	{
		/// <summary>The device: Android, the game's target. A test may set another.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		/// <summary>The bundle id of the player settings.</summary>
		public static string identifier { get; } = "com.example.game";

		/// <summary>PERSISTENT_DATA_PATH, else a folder in the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
				}
				return path;
			}
		}

		/// <summary>
		/// This only logs the address, while Unity hands it to the device to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height are fixed at a 1080 by 1920 portrait screen; Unity reports the real
		/// display size, which changes with the device and orientation.
		/// </summary>
		public static int width { get; } = 1080;
		public static int height { get; } = 1920;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The first active camera of the scene.</summary>
		public static Camera main
		{
			get
			{
				// This takes the first camera found on an active object, ignoring its enabled flag
				// and tag; Unity returns the first enabled camera tagged MainCamera.
				foreach (GameObject go in Engine.All(Engine.Roots))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && go.activeInHierarchy) return c;
				}
				return null;
			}
		}
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
			name = "Texture2D " + width + "x" + height;
		}

		/// <summary>Nothing is drawn here, so the read pixels stay blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		/// <summary>
		/// This does nothing, whereas Unity uploads the texture's pixel changes to the graphics
		/// card here.
		/// </summary>
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
	}

	public class Animator : Behaviour
	{
		internal readonly Dictionary<string, int> integers = new Dictionary<string, int>();

		public void SetInteger(string name, int value) { integers[name] = value; }

		public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }

		public IReadOnlyDictionary<string, int> Integers
		{
			get { return integers; }
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		private bool paused;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			paused = false;
		}

		public void Stop()
		{
			isPlaying = false;
			paused = false;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				isPlaying = false;
				paused = true;
			}
		}

		public void UnPause()
		{
			if (paused) Play();
		}
	}

	/// <summary>
	/// Saved to PlayerPrefs.json under Application.persistentDataPath on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		internal static void Reset() { values = null; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>
	/// Reads assets from the Resources folder beside the program.
	/// </summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			// Only TextAsset loads, from the first file whose name matches with any extension; any
			// other asset type gives null here, while Unity loads every asset type stored under
			// Resources.
			if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// <summary>
	/// A real HTTP GET, started at once. While it runs, polling isDone waits up to one frame of
	/// real time, so game time does not outrun the request.
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task<(string text, string error)> request;

		private readonly string url;
		private bool logged;

		public WWW(string url)
		{
			this.url = url;
			request = Get(url);
		}

		private static async Task<(string, string)> Get(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					if (!response.IsSuccessStatusCode) return ("", (int)response.StatusCode + " " + response.ReasonPhrase);
					return (await response.Content.ReadAsStringAsync(), null);
				}
			}
			catch (Exception e)
			{
				return ("", e.Message);
			}
		}

		public bool isDone
		{
			get
			{
				bool done = request.IsCompleted || request.Wait(TimeSpan.FromSeconds(Engine.FrameStep));
				if (done && !logged)
				{
					logged = true;
					Debug.Log("[WWW] GET " + url + ": " + (request.Result.error ?? "\"" + request.Result.text + "\""));
				}
				return done;
			}
		}

		public string text
		{
			get { return isDone ? request.Result.text : ""; }
		}

		public string error
		{
			get { return isDone ? request.Result.error : null; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}
	}

	/// <summary>
	/// The Social API: Active is the platform that a plug-in activated; before that, nobody can
	/// sign in.
	/// </summary>
	public static class Social
	{
		private static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get { return active ?? (active = new NoPlatform()); }
			set { active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		private class NoPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
			public void ShowLeaderboardUI() { }
			public void ShowAchievementsUI() { }
			public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
			public bool authenticated { get { return false; } }
			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			public bool underage { get { return false; } }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		bool underage { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene the host registered under that index, at the end of the frame.</summary>
		public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Sprite overrideSprite;
		public float fillAmount = 1f;
		public float alphaHitTestMinimumThreshold;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
