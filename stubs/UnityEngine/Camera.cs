// Stand-in for Unity's Camera: screen/viewport/world conversions and picking rays; Render draws nothing (BookBuddy runs outside Unity; see README)
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);   // viewport rectangle, 0..1 of the screen
		public float depth;

		// First enabled camera on an active object tagged MainCamera, else the first enabled camera.
		public static Camera main {
			get {
				Camera first = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera))) {
					Camera c = (Camera)o;
					if (!c.enabled) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		public static Camera mainCamera { get { return main; } }

		internal Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; } }

		public void Render() { }

		// half extents of the view at distance z from the camera
		float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z; }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Transform t = transform;
			float hh = HalfHeight(v.z), hw = hh * aspect;
			return t.position + t.right * ((v.x - 0.5f) * 2f * hw) + t.up * ((v.y - 0.5f) * 2f * hh) + t.forward * v.z;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float z = Vector3.Dot(d, t.forward);
			float hh = HalfHeight(z), hw = hh * aspect;
			if (hh == 0) return new Vector3(0.5f, 0.5f, z);
			return new Vector3(Vector3.Dot(d, t.right) / (2f * hw) + 0.5f, Vector3.Dot(d, t.up) / (2f * hh) + 0.5f, z);
		}

		internal Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		internal Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		// Orthographic: from the screen point on the near plane along the camera's forward.
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			v.z = nearClipPlane;
			Vector3 origin = ViewportToWorldPoint(v);
			Vector3 dir = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
	}
}
