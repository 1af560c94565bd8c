// Stand-in for the Unity engine: Animator with its state machine behaviours, audio that prints what it plays,
// and the drawing and UI parts the scripts touch. No drawing, no sound output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public string state = "Idle";
		// The controller: the host gives each animator its transitions; "Any" stands for any state.
		public List<(string from, string parameter, bool value, string to)> transitions = new List<(string, string, bool, string)>();
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		private Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		private readonly HashSet<string> triggers = new HashSet<string>();

		public void SetBool(string name, bool value) => parameters[name] = value;

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			parameters[name] = true;
		}

		internal override Component Copy()
		{
			Animator copy = (Animator)base.Copy();
			copy.parameters = new Dictionary<string, bool>(parameters);
			return copy;
		}

		// Fires the first transition that holds, at most one a frame; a trigger is used up by it.
		internal void Step()
		{
			var t = transitions.FirstOrDefault(t => (t.from == state || t.from == "Any") && t.to != state && parameters.GetValueOrDefault(t.parameter) == t.value);
			if (t.to == null)
			{
				return;
			}
			foreach (StateMachineBehaviour b in behaviours)
			{
				b.OnStateExit(this, new AnimatorStateInfo(state), 0);
			}
			state = t.to;
			if (triggers.Contains(t.parameter))
			{
				parameters[t.parameter] = false;
			}
			foreach (StateMachineBehaviour b in behaviours)
			{
				b.OnStateEnter(this, new AnimatorStateInfo(state), 0);
			}
		}
	}

	public class StateMachineBehaviour
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct AnimatorStateInfo
	{
		private readonly string name;

		internal AnimatorStateInfo(string name)
		{
			this.name = name;
		}

		public bool IsName(string name) => this.name == name;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// The speaker: each clip started prints a line.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		private double end;

		public bool isPlaying => Host.realTime < end;

		public void Play()
		{
			end = Host.realTime + clip.length;
			Say(clip);
		}

		public void Stop() => end = 0;

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Say(clip);

		private void Say(AudioClip played) => Console.WriteLine("sound: " + played.name + " (" + gameObject.name + ")");
	}

	public class Material
	{
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		/// <summary>
		/// This stub only tests whether the transform's position lies within an enabled camera's
		/// orthographic half-extents, unlike Unity, which goes by the renderer's bounds as rendered
		/// by any camera.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy && Object.FindObjectsOfType<Camera>().Any(c => c.enabled && c.Sees(transform.position));
	}

	public class SpriteRenderer : Renderer
	{
		public int sortingOrder;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 1.5f;

		internal bool Sees(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return Mathf.Abs(d.x) <= orthographicSize * aspect && Mathf.Abs(d.y) <= orthographicSize;
		}
	}

	public class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Button : MonoBehaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
	}
}
