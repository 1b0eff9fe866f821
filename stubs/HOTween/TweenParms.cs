// Stand-in for HOTween's Holoville.HOTween.TweenParms: chained tween settings.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween {
	public class TweenParms {
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propName, object endValue) {
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		/// <summary>
		/// The ease type is ignored here, so every tween runs linearly, unlike HOTween.
		/// </summary>
		public TweenParms Ease(EaseType easeType) {
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback function) {
			onComplete = function;
			return this;
		}
	}
}
