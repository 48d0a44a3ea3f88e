// The host plays the engine's part: the scenes are built in code, as the editor would have saved
// them. These are the small tools the scene builders share; the art is blank.
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	/// <summary>
	/// Creates a named object. SetParent with false keeps the local coordinates as given, so a new
	/// child sits at its parent's origin. The active flag is applied after parenting.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent is object)
		{
			go.transform.SetParent(parent, false);
		}
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Same as the plain Obj, then sets localPosition. With a null parent this is a world position.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, Vector3 position)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// Makes a new object and returns only the added component; callers reach the object through
	/// its gameObject.
	/// </summary>
	public static T Add<T>(string name, Transform parent = null) where T : Component, new()
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	public static Image Img(string name, Transform parent, bool active = true)
	{
		Image image = Add<Image>(name, parent);
		image.gameObject.SetActive(active);
		return image;
	}

	/// <summary>
	/// Mono clip at 44100 samples a second, with the sample count truncated to an int; for example,
	/// 1.5 seconds gives 66150 samples.
	/// </summary>
	public static AudioClip Clip(string name, float seconds = 1)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	/// <summary>
	/// Each clip is named from the base and its index and lasts one second; Clips("Coin", 3) gives
	/// Coin0, Coin1 and Coin2.
	/// </summary>
	public static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			clips[i] = Clip(name + i);
		}
		return clips;
	}

	public static AudioSource Source(GameObject go, AudioClip clip = null)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		return source;
	}

	public static AnimationClip Anim(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	public static Sprite Blank()
	{
		// A 1x1 sprite cut from a new 1x1 texture, with its pivot at the bottom-left corner.
		return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
	}

	// A curve through (time, value) pairs.
	public static AnimationCurve Curve(params float[] points)
	{
		// Values are read in pairs, and an odd trailing value is dropped by the integer division.
		// Curve(0, 0, 0.5f, 1, 1, 0) gives three keys: (0,0), (0.5,1) and (1,0).
		Keyframe[] keys = new Keyframe[points.Length / 2];
		for (int i = 0; i < keys.Length; i++)
		{
			keys[i] = new Keyframe(points[2 * i], points[2 * i + 1]);
		}
		return new AnimationCurve(keys);
	}
}
