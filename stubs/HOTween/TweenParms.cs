// Stand-in for HOTween's Holoville.HOTween.TweenParms: fluent settings of a tween (properties to move, ease, completion callback).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal class PropData
		{
			public string name;
			public object endValue;
		}

		internal List<PropData> props = new List<PropData>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			PropData prop = new PropData();
			prop.name = p_propName;
			prop.endValue = p_endVal;
			props.Add(prop);
			return this;
		}

		public TweenParms NewProp(string p_propName, object p_endVal)
		{
			props.Clear();
			return Prop(p_propName, p_endVal);
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			ease = p_easeType;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}
}
