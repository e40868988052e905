// Stand-in for UnityEngine.Camera (Unity 4 engine): draws nothing; maps screen, viewport and world points with real maths.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public DepthTextureMode depthTextureMode = DepthTextureMode.None;
		// Normalized viewport rectangle on the screen.
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		float _aspect = -1f;

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera[] cams = allCameras;
				foreach (Camera c in cams)
				{
					if (c.gameObject.tag == "MainCamera") return c;
				}
				return cams.Length > 0 ? cams[0] : null;
			}
		}

		// Enabled cameras on active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
				}
				return list.ToArray();
			}
		}

		// Obsolete Unity 4 name of orthographic.
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		// Width over height of the pixel rectangle unless set.
		public float aspect
		{
			get
			{
				if (_aspect > 0f) return _aspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { _aspect = value; }
		}

		// Half width and height of the view at distance z in front of the camera.
		Vector2 HalfExtents(float z)
		{
			float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(halfH * aspect, halfH);
		}

		// Viewport (0..1, z = distance along the view) to world.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtents(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtents(orthographic ? 1f : local.z);
			float nx = half.x != 0f ? local.x / half.x : 0f;
			float ny = half.y != 0f ? local.y / half.y : 0f;
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(position.x * r.width + r.x, position.y * r.height + r.y, position.z);
		}

		// Screen pixels (origin bottom left, z = distance along the view) to world.
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		// The ray starts on the near plane.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 start = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : start - transform.position;
			return new Ray(start, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
