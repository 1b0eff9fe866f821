// Stand-in for HOTween's Holoville.HOTween.HOTween: starts tweens, advanced each frame by a hidden runner object.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween {
	public static class HOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();
		static Runner runner;

		class Runner : MonoBehaviour {
			void Update() {
				foreach (Tweener t in tweens.ToArray())
					if (t.Step(Time.deltaTime)) tweens.Remove(t);
			}
		}

		public static void Init() {
			if (runner != null) return;
			GameObject go = new GameObject("HOTween");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}

		public static Tweener To(object target, float duration, TweenParms parms) {
			Init();
			Tweener t = new Tweener(target, duration, parms);
			tweens.Add(t);
			return t;
		}
	}
}
