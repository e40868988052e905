// Stand-in for UnityEngine.Transform (Unity 4 engine): plain headless transform hierarchy (local position/rotation/scale, world derived).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		// ---- Local ----

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		// ---- World ----

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>World scale, ignoring skew from rotated parents.</summary>
		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = _parent == null ? position : _parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(SafeDiv(p.x, _localScale.x), SafeDiv(p.y, _localScale.y), SafeDiv(p.z, _localScale.z));
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return Matrix4x4.FromAffine(InverseTransformPoint); }
		}

		static float SafeDiv(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// ---- Moving ----

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if(relativeTo == Space.Self) _localRotation = _localRotation * q;
			else rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if(dir.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// ---- Hierarchy ----

		/// <summary>Unity 4: setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if(newParent == _parent) return;
			for(Transform t = newParent; t != null; t = t._parent)
			{
				if(t == this)
				{
					Debug.LogError("SetParent: a transform cannot be parented to itself or its child.");
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			Engine.ChangeActive(_gameObject, delegate
			{
				if(_parent != null) _parent._children.Remove(this);
				_parent = newParent;
				if(newParent != null) newParent._children.Add(this);
			});
			if(worldPositionStays)
			{
				position = pos;
				rotation = rot;
				if(_parent == null) _localScale = scale;
				else
				{
					Vector3 ps = _parent.lossyScale;
					_localScale = new Vector3(SafeDiv(scale.x, ps.x), SafeDiv(scale.y, ps.y), SafeDiv(scale.z, ps.z));
				}
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while(t._parent != null) t = t._parent;
				return t;
			}
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws ArgumentOutOfRangeException from the child list in this
			// stub, while Unity throws a UnityException for a child out of bounds.
			return _children[index];
		}

		/// <summary>Child by name, or by path "a/b/c" through direct children.</summary>
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach(string part in name.Split('/'))
			{
				if(part.Length == 0) continue;
				Transform next = null;
				for(int i = 0; i < cur._children.Count; i++)
				{
					if(cur._children[i]._gameObject._name == part)
					{
						next = cur._children[i];
						break;
					}
				}
				if(next == null) return null;
				cur = next;
			}
			return cur;
		}

		public IEnumerator GetEnumerator()
		{
			return new ChildEnumerator(this);
		}

		sealed class ChildEnumerator : IEnumerator
		{
			readonly Transform _outer;
			int _index = -1;

			public ChildEnumerator(Transform outer)
			{
				_outer = outer;
			}

			public object Current { get { return _outer._children[_index]; } }

			public bool MoveNext()
			{
				return ++_index < _outer._children.Count;
			}

			public void Reset()
			{
				_index = -1;
			}
		}
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}
}
