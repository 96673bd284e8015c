// Stand-in for the Unity engine, not the engine: only the members this project calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Unity also reads a destroyed object as false; here only a null reference is false.
		/// </summary>
		public static implicit operator bool(Object exists)
		{
			return (object)exists != null;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";

		internal List<Component> components = new List<Component>();

		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			// Unity runs Awake on an added MonoBehaviour at once; here it waits for the next
			// Engine.RunFrame.
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get { return active; } }

		internal bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public bool CompareTag(string value)
		{
			return tag == value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Unity skips components on inactive objects unless told otherwise; this search ignores
		/// active state.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T found = GetComponent<T>();
			foreach(Transform child in transform.children)
			{
				found = found ?? child.gameObject.GetComponentInChildren<T>();
			}

			return found;
		}

		internal void SendMessage(string methodName, params object[] arguments)
		{
			foreach(MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				behaviour.SendMessage(methodName, arguments);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public bool CompareTag(string value)
		{
			return gameObject.CompareTag(value);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	/// <summary>
	/// The engine calls its messages (Awake, Start, Update ...) by name, as Unity does.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		private List<Pending> pending = new List<Pending>();

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			pending.Add(new Pending { method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			pending.RemoveAll(call => call.method != null);
		}

		public void CancelInvoke(string methodName)
		{
			pending.RemoveAll(call => call.method == methodName);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Resume(new Pending { routine = routine });
		}

		internal void RunDue()
		{
			foreach(Pending call in pending.Where(call => call.due <= Time.time).ToList())
			{
				if(!pending.Remove(call))
				{
					continue;
				}

				if(call.routine != null)
				{
					Resume(call);
				}
				else
				{
					if(call.repeat > 0)
					{
						call.due += call.repeat;
						pending.Add(call);
					}

					SendMessage(call.method);
				}
			}
		}

		/// <summary>
		/// With default options, Unity logs an error when nothing has the method; here a missing
		/// method is skipped silently.
		/// </summary>
		internal void SendMessage(string methodName, params object[] arguments)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null)
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : arguments);
			}
		}

		private void Resume(Pending coroutine)
		{
			if(coroutine.routine.MoveNext())
			{
				WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
				// A yield other than WaitForSeconds is due at once, so a coroutine started before
				// RunDue resumes in that same frame; Unity resumes a null yield on the next frame.
				coroutine.due = Time.time + (wait == null ? 0 : wait.seconds);
				pending.Add(coroutine);
			}
		}

		private class Pending
		{
			public string method;
			public IEnumerator routine;
			public float due;
			public float repeat;
		}
	}

	/// <summary>
	/// Position and rotation are world values; a child keeps its place relative to its parent.
	/// </summary>
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();

		private Vector3 localPosition;
		private Quaternion localRotation = Quaternion.identity;
		private Transform parentTransform;

		public Transform parent
		{
			get
			{
				return parentTransform;
			}
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if(parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}

				parentTransform = value;
				// Unity accepts null to detach a child; here null throws at value.children.
				value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			get
			{
				return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			}
			set
			{
				localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
			}
		}

		public Quaternion rotation
		{
			get
			{
				return parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			}
			set
			{
				localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate(Vector3 eulerAngles)
		{
			rotation = rotation * Quaternion.Euler(eulerAngles);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return Quaternion.Inverse(rotation) * (point - position);
		}
	}
}
