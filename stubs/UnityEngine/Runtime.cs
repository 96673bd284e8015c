// Stand-in for the Unity engine, not the engine: only the members this project calls, and the
// frame loop (Engine) that Unity runs itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();

		/// <summary>
		/// Leaves the scene empty, as loading a new one would.
		/// </summary>
		public static void Clear()
		{
			objects.Clear();
		}

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
			foreach(MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.awoken))
			{
				behaviour.awoken = true;
				behaviour.SendMessage("Awake");
			}

			foreach(MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.started))
			{
				behaviour.started = true;
				behaviour.SendMessage("Start");
			}

			// Unity calls FixedUpdate on its own fixed step, before Update; here each frame calls
			// Update, then FixedUpdate once, with the same deltaTime.
			Active<MonoBehaviour>().ForEach(behaviour => behaviour.SendMessage("Update"));
			Active<MonoBehaviour>().ForEach(behaviour => behaviour.SendMessage("FixedUpdate"));
			Active<MonoBehaviour>().ForEach(behaviour => behaviour.RunDue());
			Active<Rigidbody>().ForEach(Move);
		}

		internal static List<T> Active<T>() where T : Component
		{
			return objects.Where(item => item.activeInHierarchy).SelectMany(item => item.components.OfType<T>()).ToList();
		}

		/// <summary>
		/// Moves the body by its velocity on the axes it may move on, then tells it which boxes
		/// it has started or stopped touching.
		/// </summary>
		private static void Move(Rigidbody body)
		{
			// Unlike Unity, this applies no gravity and never pushes overlapping solid boxes
			// apart; a body moves only by its own velocity.
			body.velocity = body.velocity * Math.Max(0, 1 - body.drag * Time.deltaTime);
			Vector3 step = body.velocity * Time.deltaTime;
			step.x = Frozen(body, RigidbodyConstraints.FreezePositionX) ? 0 : step.x;
			step.y = Frozen(body, RigidbodyConstraints.FreezePositionY) ? 0 : step.y;
			step.z = Frozen(body, RigidbodyConstraints.FreezePositionZ) ? 0 : step.z;
			body.transform.position = body.transform.position + step;
			Collider own = body.collider;
			List<Collider> touching = Active<Collider>().Where(other => own != null && other != own && Physics.Touch(own.bounds, other.bounds)).ToList();
			foreach(Collider other in touching.Except(body.contacts))
			{
				body.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = other.gameObject });
			}

			foreach(Collider other in body.contacts.Except(touching))
			{
				body.gameObject.SendMessage("OnCollisionExit", new Collision { gameObject = other.gameObject });
			}

			body.contacts = touching;
		}

		private static bool Frozen(Rigidbody body, RigidbodyConstraints axis)
		{
			return (body.constraints & axis) != 0;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public enum RuntimePlatform
	{
		WindowsPlayer,
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return Environment.OSVersion.Platform == PlatformID.Unix ? RuntimePlatform.LinuxPlayer : RuntimePlatform.WindowsPlayer; }
		}
	}

	/// <summary>
	/// Kept in one text file, a line a key, so that progress lasts from one launch to the next.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.txt";

		public static int GetInt(string key)
		{
			int value;
			int.TryParse(GetString(key), out value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static string GetString(string key)
		{
			string value;
			return Load().TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(pref => pref.Key + "\t" + pref.Value));
		}

		private static Dictionary<string, string> Load()
		{
			string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
			return lines.Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1]);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float speed = 1;
		public AnimationClip clip;

		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		private string playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = null;
				if(name != null)
				{
					states.TryGetValue(name, out state);
				}

				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { clip = clip };
		}

		public AnimationClip GetClip(string name)
		{
			return this[name].clip;
		}

		public void CrossFade(string animation)
		{
			// Unity blends over time, needs a clip of that name and stops IsPlaying when a
			// non-looping clip ends; here the name simply stays playing until the next call.
			playing = animation;
		}

		public bool IsPlaying(string name)
		{
			return playing == name;
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
