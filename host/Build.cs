using System;
using UnityEngine;

namespace Runner
{
	/// <summary>Small helpers that make the scene and prefab stand-ins: objects, cameras, buttons, texts.</summary>
	public static class Build
	{
		/// <summary>An object under the parent (or a root) at a local position.</summary>
		public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

		public static GameObject Tagged(this GameObject go, string tag)
		{
			go.tag = tag;
			return go;
		}

		/// <summary>A screen's or popup's root: tagged, carrying its script, with its own camera.</summary>
		public static GameObject Root<T>(string name, string tag, float y = 0, float depth = 0) where T : Component
		{
			var root = Obj(name, null, 0, y).Tagged(tag);
			root.Add<T>();
			Cam("Camera", root, depth);
			return root;
		}

		/// <summary>An orthographic camera looking along +z from 1000 units in front of its parent.</summary>
		public static Camera Cam(string name, GameObject parent, float depth)
		{
			var cam = Obj(name, parent, 0, 0, -1000).Add<Camera>();
			cam.orthographic = true;
			cam.depth = depth;
			cam.farClipPlane = 2000;
			return cam;
		}

		/// <summary>A sprite: an object with a renderer, at its own spot.</summary>
		public static GameObject Quad(string name, GameObject parent, float x = 0, float y = 0, float w = 1, float h = 1)
		{
			var go = Obj(name, parent, x, y);
			go.transform.localScale = new Vector3(w, h, 1);
			go.Add<Renderer>();
			return go;
		}

		/// <summary>A tappable sprite: a renderer and a box collider, w by h units.</summary>
		public static GameObject Tappable(string name, GameObject parent, float x, float y, float w = 160, float h = 80)
		{
			var go = Obj(name, parent, x, y);
			go.Add<Renderer>();
			go.Add<BoxCollider>().size = new Vector3(w, h, 10);
			return go;
		}

		/// <summary>A button that sends upFunction(argument, default its own name) to the object tagged upTag.</summary>
		public static TouchButtonSpriteSheet Button(string name, GameObject parent, float x, float y, string upTag = "Scene", string upFunction = "OnClick", string argument = null)
		{
			var button = Tappable(name, parent, x, y).Add<TouchButtonSpriteSheet>();
			button.upTargetTag = upTag;
			button.upFunction = upFunction;
			button.upArgument = argument ?? name;
			return button;
		}

		/// <summary>A text: a TextMesh with a renderer; each character is charWidth units wide.</summary>
		public static TextMesh Label(string name, GameObject parent, float x = 0, float y = 0, string text = "", float charWidth = 12)
		{
			var go = Obj(name, parent, x, y);
			go.transform.localScale = new Vector3(charWidth, charWidth * 2, 1);
			go.Add<Renderer>();
			var mesh = go.Add<TextMesh>();
			mesh.text = text;
			return mesh;
		}

		/// <summary>An audio source on its own object.</summary>
		public static AudioSource Audio(string name, GameObject parent, string tag = "Sfx")
		{
			return Obj(name, parent).Tagged(tag).Add<AudioSource>();
		}

		/// <summary>An animation with clips of the given lengths; the first is the default clip.</summary>
		public static Animation Clips(this GameObject go, params (string name, float length)[] clips)
		{
			var animation = go.Add<Animation>();
			foreach (var (name, length) in clips) Host.AddClip(animation, name, length);
			return animation;
		}

		/// <summary>
		/// A popup prefab: root tagged Popup with its script and camera, placed apart from the scenes, its Content, and a
		/// Tint behind the content that takes the taps meant for the screen under the popup.
		/// </summary>
		public static GameObject Popup<T>(string name, int slot, out GameObject content) where T : Component
		{
			var root = Root<T>(name, "Popup", 5000 * (slot + 1), 10 + slot);
			content = Obj("Content", root);
			Tappable("Tint", root, 0, 0, 2000, 2000).transform.localPosition = new Vector3(0, 0, 100);
			return root;
		}
	}
}
