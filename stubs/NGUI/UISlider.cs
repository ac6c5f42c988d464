// Stands in for NGUI 2.x value inputs (UISlider, UIPopupList): they report changes to their event receiver. A slider takes
// its value from the pointer along its collider, left to right; a tap on a popup list opens its items, a tap on one picks it.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { float val = rawValue; if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1); return val; }
		set { Set(value, false); }
	}

	void Start() { Set(rawValue, true); }

	void OnPress(bool pressed) { if (pressed) UpdateDrag(); }
	void OnDrag(Vector2 delta) { UpdateDrag(); }

	void UpdateDrag()
	{
		Vector3 at = Camera.ToWorld(transform, Input.mousePosition);
		collider.Box(out Vector3 min, out Vector3 max);
		Set((at.x - min.x) / (max.x - min.x), false);
	}

	// Stores the value, then sends the stepped value when forced or when the step changed.
	void Set(float input, bool force)
	{
		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;
		float prevStep = sliderValue;
		rawValue = val;
		float nextStep = sliderValue;
		if ((force || prevStep != nextStep) && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, nextStep, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[SerializeField] string mSelectedItem;

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (mSelectedItem != null && eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem)) { if (items.Count > 0) selection = items[0]; }
		else { string s = mSelectedItem; mSelectedItem = null; selection = s; }
	}

	void OnClick()
	{
		if (transform.Find("Drop-down List") != null) return;
		GameObject list = new GameObject("Drop-down List");
		list.transform.parent = transform;
		foreach (string item in items)
		{
			GameObject go = new GameObject(item);
			go.transform.parent = list.transform;
			go.AddComponent<UILabel>().text = item;
			go.AddComponent<BoxCollider>();
			UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
			msg.target = gameObject;
			msg.functionName = "OnItemClick";
		}
	}

	void OnItemClick(GameObject item)
	{
		selection = item.name;
		Destroy(item.transform.parent.gameObject);
	}
}
