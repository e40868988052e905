// Stand-in for HOTween's Holoville.HOTween.Tweener: one tween that moves named fields/properties of its target by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Tweener
	{
		internal object target;
		internal bool paused;
		internal bool killed;
		internal bool complete;
		internal TweenDelegate.TweenCallback onComplete;

		float _duration;
		float _elapsed;
		bool _started;
		EaseType _ease;
		List<TweenParms.PropData> _props;
		List<Member> _members = new List<Member>();

		class Member
		{
			public PropertyInfo propertyInfo;
			public FieldInfo fieldInfo;
			public object start;
			public object end;

			public Type ValueType { get { return propertyInfo != null ? propertyInfo.PropertyType : fieldInfo.FieldType; } }
			public object Get(object obj) { return propertyInfo != null ? propertyInfo.GetValue(obj, null) : fieldInfo.GetValue(obj); }
			public void Set(object obj, object value) { if(propertyInfo != null) propertyInfo.SetValue(obj, value, null); else fieldInfo.SetValue(obj, value); }
		}

		internal Tweener(object p_target, float p_duration, TweenParms p_parms)
		{
			target = p_target;
			_duration = p_duration;
			_ease = p_parms.ease;
			_props = p_parms.props;
			onComplete = p_parms.onComplete;
		}

		public IEnumerator WaitForCompletion()
		{
			while(!complete && !killed)
				yield return null;
		}

		/// <summary>Moves the tween on by dt; true once it has reached its end.</summary>
		internal bool Advance(float dt)
		{
			if(!_started)
				Startup();
			_elapsed += dt;
			float t = 1f;
			if(_elapsed < _duration)
				t = Ease(_elapsed / _duration);
			foreach(Member m in _members)
				m.Set(target, t >= 1f ? m.end : Interpolate(m, t));
			if(_elapsed >= _duration)
				complete = true;
			return complete;
		}

		void Startup()
		{
			_started = true;
			Type type = target.GetType();
			foreach(TweenParms.PropData prop in _props)
			{
				Member m = new Member();
				m.propertyInfo = type.GetProperty(prop.name, BindingFlags.Instance | BindingFlags.Public);
				if(m.propertyInfo == null || !m.propertyInfo.CanWrite)
				{
					m.propertyInfo = null;
					m.fieldInfo = type.GetField(prop.name, BindingFlags.Instance | BindingFlags.Public);
				}
				if(m.propertyInfo == null && m.fieldInfo == null)
				{
					Debug.LogWarning("HOTween: " + type.Name + " has no property or field named " + prop.name);
					continue;
				}
				m.start = m.Get(target);
				m.end = m.ValueType == typeof(float) ? Convert.ToSingle(prop.endValue) : prop.endValue;
				_members.Add(m);
			}
		}

		float Ease(float t)
		{
			switch(_ease)
			{
			case EaseType.EaseOutQuad: return -t * (t - 2f);
			case EaseType.EaseInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			default: return t;
			}
		}

		static object Interpolate(Member m, float t)
		{
			if(m.start is float)
				return Mathf.Lerp((float)m.start, (float)m.end, t);
			if(m.start is Vector3)
				return Vector3.Lerp((Vector3)m.start, (Vector3)m.end, t);
			if(m.start is Color)
				return Color.Lerp((Color)m.start, (Color)m.end, t);
			if(m.start is Quaternion)
				return Quaternion.Slerp((Quaternion)m.start, (Quaternion)m.end, t);
			// A value of any other type, such as an int or a Vector2, stays at its start value in
			// this stub until the tween ends and then jumps to its end value, unlike HOTween,
			// which tweens those types smoothly too.
			return m.start;
		}
	}
}
