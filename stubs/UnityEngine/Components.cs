// Stand-in for the Unity engine's components: bodies and boxes for the plain physics, animation clips, lights,
// cameras, renderers, particles and the GUIText and GUITexture elements. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezeRotation = 112 }

	public enum ForceMode { Impulse = 1 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force * (1 / mass); }
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal Vector3 Center() { return transform.position + center; }

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 d = Center() - other.Center();
			return Math.Abs(d.x) < (size.x + other.size.x) / 2 && Math.Abs(d.y) < (size.y + other.size.y) / 2 && Math.Abs(d.z) < (size.z + other.size.z) / 2;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class AnimationState
	{
		public float time;
		public float length;
		internal bool loop;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState current;

		public AnimationState this[string name] { get { return states[name]; } }
		public bool isPlaying { get { return current != null; } }

		// For the host: a clip of that length, looping or played once.
		public void AddClip(string name, float length, bool loop) { states[name] = new AnimationState { length = length, loop = loop }; }

		public bool Play(string name)
		{
			current = states[name];
			current.time = 0;
			return true;
		}

		// A clip played once stops at its length.
		internal void Advance(float dt)
		{
			if (current == null) return;
			current.time += dt;
			if (!current.loop && current.time >= current.length) current = null;
		}

		internal override Component CopyTo(GameObject owner)
		{
			Animation a = (Animation)base.CopyTo(owner);
			a.states = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> s in states) a.AddClip(s.Key, s.Value.length, s.Value.loop);
			a.current = null;
			return a;
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Camera : Behaviour
	{
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class ParticleSystem : Component
	{
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}
}
