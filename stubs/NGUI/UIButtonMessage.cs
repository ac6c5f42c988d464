// Stands in for NGUI 2.x buttons (UIButtonMessage, UIImageButton): a tap sends a message to the target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnPress(bool isPressed) { if (enabled && (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease)) Send(); }
	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIImageButton : MonoBehaviour
{
	public bool isEnabled
	{
		get { Collider col = collider; return col && col.enabled; }
		// Only the collider is switched; NGUI also shows the disabled sprite.
		set { Collider col = collider; if (col) col.enabled = value; }
	}
}
