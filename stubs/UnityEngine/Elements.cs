// A plain stand-in for the Unity engine, not the engine: time, input, sound, animation, lights, texts and markers.
// Nothing is heard or drawn; each sound, animation, particle, marker and log is written as a line instead.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	// Set by the start for the frames to come.
	public static class Input {
		public static Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static List<string> ButtonsDown = new List<string>();

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis name missing from the dictionary gives 0 in this stub, unlike Unity, which
			// throws for an axis that is not set up in its input manager.
			Axes.TryGetValue(axisName, out value);
			return value;
		}

		public static bool GetButtonDown(string buttonName)
		{
			// An unknown button gives false here, while Unity throws for a button that is not set
			// up.
			return ButtonsDown.Contains(buttonName);
		}
	}

	public static class Screen {
		public static bool lockCursor;
	}

	public static class Debug {
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
			Debug.Log("gizmo cube " + color + " at " + center + " size " + size);
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
			Debug.Log("gizmo wire sphere " + color + " at " + center + " radius " + radius);
		}
	}

	public class HideInInspector : System.Attribute {
	}

	public class AddComponentMenu : System.Attribute {
		public AddComponentMenu(string menuName)
		{
		}
	}

	public class RequireComponent : System.Attribute {
		public RequireComponent(System.Type requiredComponent)
		{
		}
	}

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			PlayClipAtPoint(clip, transform.position);
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Debug.Log("sound " + clip.name + " at " + position);
		}
	}

	public class AnimationClip : Object {
	}

	public class AnimationState {
		public float speed = 1;
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				m_States.TryGetValue(name, out state);
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States[newName] = new AnimationState();
		}

		public void Play(string animation)
		{
			Debug.Log("animation " + animation + " on " + gameObject.name);
		}
	}

	public class ParticleSystem : Component {
		public void Emit(int count)
		{
			Debug.Log("particles " + gameObject.name + " x" + count + " at " + transform.position);
		}
	}

	public class Light : Behaviour {
		public float spotAngle = 30;
	}

	public class GUIText : Behaviour {
		public string text = "";
		public int fontSize;
	}

	public class GUITexture : Behaviour {
	}
}
