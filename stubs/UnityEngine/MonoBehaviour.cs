// Stand-in for UnityEngine.MonoBehaviour (engine host): coroutines and Invoke on the engine's frame loop.
using System.Collections;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartRoutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName, object value = null) {
			var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 1);
			if (m == null || !gameObject.activeInHierarchy) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.routines) if (c.routine == routine) c.done = true; }
		public void StopCoroutine(string methodName) { foreach (var c in Engine.routines) if (c.owner == this && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Engine.routines) if (c.owner == this) c.done = true; }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, rate = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public bool IsInvoking() { return Engine.invokes.Exists(i => i.owner == this); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
