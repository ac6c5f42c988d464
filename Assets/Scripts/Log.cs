/*
 * Sends debug and error messages to Unity's console only when the private isDebug flag is set;
 * with it false, every call is dropped.
 */
using UnityEngine;
using System;

public static class Log
{
	private static bool isDebug = false;

	public static void d(object obj)
	{
		if(isDebug) {
			Debug.Log(obj);	
		}
	}
	
	public static void d(UnityEngine.Object obj)
	{
		if(isDebug) {
			Debug.Log(obj);
		}
	}
	
	public static void e(object obj)
	{
		if(isDebug) {
			Debug.LogError(obj);	
		}
	}
	
	public static void e(UnityEngine.Object obj)
	{
		if(isDebug) {
			Debug.LogError(obj);	
		}
	}
}
