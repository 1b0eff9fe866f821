/*
 * Checks a condition and, when it is false, logs msg1 as a format string with msg2 as its
 * argument; Check returns the condition so callers can branch on it.
 */
using UnityEngine;
using System.Diagnostics;

public class Assertion
{ 
	/// <summary>
	/// 断言
	/// </summary>
	/// <param name="condi">条件</param>
	/// <param name="msg1">信息1</param>
	/// <param name="msg2">信息2</param>
	public static bool Check(bool condi, string msg1 = "", object msg2 = null)
	{
		if(!condi && !string.IsNullOrEmpty(msg1))
		{
			UnityEngine.Debug.LogError(string.Format(msg1, msg2));
		}
		return condi;
	}

    /// <summary>
    /// Calls to Fail are compiled away unless LOGIC_DEBUG is defined.
    /// </summary>
    [Conditional("LOGIC_DEBUG")]
	public static void Fail()
	{
		UnityEngine.Debug.LogError("Fatal error!");
	}
}
