// Stands in for iTweenEvent of the iTween visual editor: a named tween given to an object by its view, played by code.
using System;
using System.Collections;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public string tweenName = "";
	public string type = "";
	public float time = 1f;
	public Vector3 amount;

	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>()) if (e.tweenName == name) return e;
		throw new ArgumentException("No tween with the name '" + name + "' could be found on the GameObject named '" + obj.name + "'");
	}

	// Calls the iTween method named by type (ShakePosition, MoveBy, ScaleBy, ...) with this event's values.
	public void Play()
	{
		Hashtable args = new Hashtable();
		args.Add("amount", amount);
		args.Add("time", time);
		typeof(iTween).GetMethod(type).Invoke(null, new object[] { gameObject, args });
	}
}
