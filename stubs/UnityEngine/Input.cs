// Stand-in for UnityEngine.Input (Unity 4 engine): touches that the host sets (mouse button 0 follows the first touch); edges computed once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// Host state (what is held now).
		static Vector3 _hostMouse;
		static bool _hostMouseDown;
		static bool _mouseLatch;
		static Touch[] _pendingTouches;
		static readonly HashSet<KeyCode> _hostKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _keyLatch = new HashSet<KeyCode>();

		// Frame state (what the game sees this frame).
		static Touch[] _touches = new Touch[0];
		static Vector3 _mousePosition;
		static Vector3 _lastMousePosition;
		static bool _mouseHeld, _mouseDown, _mouseUp;
		static HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
		static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }

		public static Vector3 mousePosition { get { return _mousePosition; } }

		// Button 0 is the host's mouse button and the first touch, as on the Android player.
		public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }

		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		public static bool anyKey { get { return _keysHeld.Count > 0 || _mouseHeld; } }

		// "Mouse X"/"Mouse Y": this frame's mouse movement in pixels times Unity's default sensitivity 0.1.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return (_mousePosition.x - _lastMousePosition.x) * 0.1f;
			if (axisName == "Mouse Y") return (_mousePosition.y - _lastMousePosition.y) * 0.1f;
			return 0f;
		}

		static Input() { Engine.Resetting += Reset; }

		// ---- Host side ----

		// The touches of the next frame. Frames after that advance them by themselves:
		// Began and Moved become Stationary, Ended and Canceled go away.
		public static void SetTouches(params Touch[] touches)
		{
			_pendingTouches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
		}

		// Called by Engine.Step at the start of each frame.
		internal static void EngineFrame()
		{
			if (_pendingTouches != null)
			{
				_touches = _pendingTouches;
				_pendingTouches = null;
			}
			else
			{
				List<Touch> next = new List<Touch>();
				foreach (Touch t in _touches)
				{
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
					Touch n = t;
					n.phase = TouchPhase.Stationary;
					n.deltaPosition = Vector2.zero;
					next.Add(n);
				}
				_touches = next.ToArray();
			}

			_lastMousePosition = _mousePosition;
			bool held = _hostMouseDown || _mouseLatch;
			_mouseLatch = false;
			_mousePosition = _hostMouse;
			if (_touches.Length > 0)
			{
				TouchPhase p = _touches[0].phase;
				_mousePosition = _hostMouse = _touches[0].position;
				held = held || (p != TouchPhase.Ended && p != TouchPhase.Canceled);
			}
			_mouseDown = held && !_mouseHeld;
			_mouseUp = !held && _mouseHeld;
			_mouseHeld = held;

			HashSet<KeyCode> now = new HashSet<KeyCode>(_hostKeys);
			now.UnionWith(_keyLatch);
			_keyLatch.Clear();
			_keysDown = new HashSet<KeyCode>(now);
			_keysDown.ExceptWith(_keysHeld);
			_keysHeld = now;
		}

		// Clears all input (Engine.Reset).
		internal static void Reset()
		{
			_hostMouse = _mousePosition = _lastMousePosition = Vector3.zero;
			_hostMouseDown = _mouseLatch = _mouseHeld = _mouseDown = _mouseUp = false;
			_pendingTouches = null;
			_touches = new Touch[0];
			_hostKeys.Clear();
			_keyLatch.Clear();
			_keysHeld = new HashSet<KeyCode>();
			_keysDown = new HashSet<KeyCode>();
		}
	}
}
