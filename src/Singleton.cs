// Base of the scene singletons: Instance is the live object of type T, found in the scene on first use.
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
			}
			return _instance;
		}
	}
}
