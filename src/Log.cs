/*
 * Forwards messages to Unity's console; the overloads that take a context ignore it and log only
 * the message.
 */
using UnityEngine;

public class Log {
	public static void Out(object message) {
		Debug.Log(message);
	}
	
	public static void Out(object message, Object context) {
		Debug.Log(message);
	}
	
	public static void OutError(object message) {
		Debug.LogError(message);
	}
	
	public static void OutError(object message, Object context) {
		Debug.LogError(message);
	}
}
