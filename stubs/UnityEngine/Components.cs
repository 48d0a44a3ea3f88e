// Stand-in for the Unity engine (a host program that cannot be had here): physics, audio,
// animation and art components. They keep their state only: no physics solver, no sound output,
// no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	// Moves by its velocity each frame unless kinematic; AddForce adds to the velocity.
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
		}

		internal override void Step(float deltaTime)
		{
			if (!isKinematic)
			{
				transform.position += (Vector3)(velocity * deltaTime);
			}
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D { }

	public class Collision2D
	{
		public Collision2D(Collider2D collider) { this.collider = collider; }

		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	// Contacts are handed in by the host (Engine.Contact); ignored pairs are remembered here.
	public static class Physics2D
	{
		internal static HashSet<Tuple<Collider2D, Collider2D>> ignored = new HashSet<Tuple<Collider2D, Collider2D>>();

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
		{
			if (ignore)
			{
				ignored.Add(Tuple.Create(a, b));
				ignored.Add(Tuple.Create(b, a));
			}
			else
			{
				ignored.Remove(Tuple.Create(a, b));
				ignored.Remove(Tuple.Create(b, a));
			}
		}

		public static bool GetIgnoreCollision(Collider2D a, Collider2D b)
		{
			return ignored.Contains(Tuple.Create(a, b));
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Plays in silence: isPlaying stays true until the clip's length has gone by.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute, loop;
		public float dopplerLevel = 1, maxDistance = 500, minDistance = 1, spatialBlend;

		bool playing;
		float startTime;

		public bool isPlaying { get { return playing && clip && (loop || Time.unscaledTime - startTime < clip.length); } }

		public void Play()
		{
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Stop() { playing = false; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	// The current state is the one last played or triggered; its normalized time runs one unit
	// a second, times speed.
	public class Animator : Behaviour
	{
		public float speed = 1;

		string state = string.Empty;
		float stateTime;

		public void SetTrigger(string name) { Play(name); }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0)
		{
			state = stateName;
			stateTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state, stateTime);
		}

		internal override void Step(float deltaTime)
		{
			if (enabled)
			{
				stateTime += deltaTime * speed;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		string state;

		public AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }

		public float normalizedTime { get; private set; }
		public bool IsName(string name) { return state == name; }
	}

	// Legacy animation: remembers the clip last played.
	public class Animation : Behaviour
	{
		public AnimationClip clip;

		public string playing { get; private set; }

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = "Sprite" };
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public enum TextureFormat { RGB24, RGBA32 }

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public int width { get; private set; }
		public int height { get; private set; }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
