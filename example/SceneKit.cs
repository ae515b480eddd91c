// Small helpers the scene builder uses to make objects, UI and placeholder art in one line each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneKit
{
	/// <summary>
	/// With worldPositionStays false the position below is taken relative to the parent; with no
	/// parent the object stays at the root and the position is in world space.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	public static GameObject Obj(string name, Transform parent, params Type[] components) { return Obj(name, parent, Vector3.zero, components); }

	public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		// An existing component of type T is reused, so calling Add twice gives one component and
		// runs setup on it each time.
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		if (setup != null) setup(c);
		return c;
	}

	/// <summary>A UI element at (x, y) pixels on its parent, with the given components.</summary>
	public static GameObject UI(string name, Transform parent, float x, float y, params Type[] components)
	{
		// RectTransform comes first, then the given components in order; z is always 0.
		return Obj(name, parent, new Vector3(x, y, 0), new[] { typeof(RectTransform) }.Concat(components).ToArray());
	}

	/// <summary>
	/// Returns the same object so it can wrap a creation call, e.g. Hidden(Obj(...)).
	/// </summary>
	public static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

	public static Text Label(string name, Transform parent, float x, float y, string text = "")
	{
		var t = UI(name, parent, x, y, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Picture(string name, Transform parent, float x, float y, string sprite = null)
	{
		var i = UI(name, parent, x, y, typeof(Image)).GetComponent<Image>();
		if (sprite != null) i.sprite = Sprite(sprite);
		return i;
	}

	/// <summary>A button with an Image and a "Text" child; the click runs what the Inspector would wire.</summary>
	public static Button Btn(string name, Transform parent, float x, float y, string label, UnityAction onClick = null)
	{
		var b = UI(name, parent, x, y, typeof(Image), typeof(Button)).GetComponent<Button>();
		// The label is a child named Text at the button's centre.
		Label("Text", b.transform, 0, 0, label);
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Toggle Tog(string name, Transform parent, float x, float y, string label, ToggleGroup group = null, bool isOn = false)
	{
		var t = UI(name, parent, x, y, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
		// The label child is named Label here, not Text as on buttons.
		Label("Label", t.transform, 0, 0, label);
		t.isOn = isOn;
		t.group = group;
		return t;
	}

	public static Slider Slide(string name, Transform parent, float x, float y, float value)
	{
		var s = UI(name, parent, x, y, typeof(Slider)).GetComponent<Slider>();
		s.value = value;
		return s;
	}

	public static InputField Field(string name, Transform parent, float x, float y)
	{
		var f = UI(name, parent, x, y, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		// The child Text starts empty and is not assigned to the field here.
		Label("Text", f.transform, 0, 0);
		return f;
	}

	/// <summary>An Inspector entry of an EventTrigger, e.g. PointerDown calling a press handler.</summary>
	public static EventTrigger On(GameObject go, EventTriggerType type, UnityAction call)
	{
		// Add reuses an EventTrigger already on the object, so several calls collect their entries
		// on one trigger; the event data is not passed on to call.
		var trigger = Add<EventTrigger>(go);
		var entry = new EventTrigger.Entry { eventID = type };
		entry.callback.AddListener(_ => call());
		trigger.triggers.Add(entry);
		return trigger;
	}

	/// <summary>Placeholder animation: each state is "Name:length[:loop][:Event@time,...]"; a state's name is the trigger that enters it.</summary>
	public static RuntimeAnimatorController Controller(string name, params string[] states)
	{
		var controller = new RuntimeAnimatorController { name = name };
		foreach (string[] p in states.Select(s => s.Split(':')))
		{
			var clip = new AnimationClip { name = name + "_" + p[0], length = Num(p[1]) };
			foreach (string extra in p.Skip(2))
			{
				// Any part other than loop is read as an event list and replaces an earlier one;
				// each event must carry @time, or e[1] is out of range and throws.
				if (extra == "loop") clip.isLooping = true;
				else clip.events = extra.Split(',').Select(e => e.Split('@')).Select(e => new AnimationEvent { functionName = e[0], time = Num(e[1]) }).ToArray();
			}
			controller.AddState(p[0], clip);
		}
		return controller;
	}

	static float Num(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>
	/// A new collider is always added, unlike Add; a box takes size whole, a sphere takes size.x as
	/// its radius, so (0.5, 0, 0) gives radius 0.5, and other collider types use only center and
	/// isTrigger.
	/// </summary>
	public static T Collider<T>(GameObject go, Vector3 size, Vector3 center, bool isTrigger = false) where T : Collider
	{
		var c = go.AddComponent<T>();
		c.center = center;
		c.isTrigger = isTrigger;
		var box = c as BoxCollider;
		var sphere = c as SphereCollider;
		if (box) box.size = size;
		if (sphere) sphere.radius = size.x;
		return c;
	}

	public static GameObject Tagged(GameObject go, string tag, string layer = null)
	{
		go.tag = tag;
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		return go;
	}

	/// <summary>
	/// Placeholder art is a 1x1 texture with its pivot at the bottom left; the name is all that
	/// tells one sprite from another.
	/// </summary>
	public static Sprite Sprite(string name) { var s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); s.name = name; return s; }
	public static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }
	public static Material Mat(string name) { return new Material(Shader.Find("Standard")) { name = name }; }
	public static AudioClip Clip(string name, float length = 1f) { return AudioClip.Create(name, length); }
	/// <summary>
	/// Numbering starts at 1: Clips("Step", 3) gives Step1, Step2 and Step3, each of the given
	/// length.
	/// </summary>
	public static AudioClip[] Clips(string name, int count, float length = 1f) { return Enumerable.Range(1, count).Select(i => Clip(name + i, length)).ToArray(); }
}
