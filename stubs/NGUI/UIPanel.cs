// Stands in for NGUI 2.x panels, layout and scrolling (UIPanel, UIAnchor, UIGrid, UIDraggablePanel, SpringPanel).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() { Reposition(); }

	// Lays the active children out in name order, cell by cell.
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) if (t.gameObject.activeInHierarchy) list.Add(t);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIDraggablePanel : MonoBehaviour { }

// Springs the panel's local position toward target, shifting its clip range to match; switches off when there.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	float mThreshold = 0f;

	void Update()
	{
		Transform t = transform;
		if (mThreshold == 0f) mThreshold = (target - t.localPosition).magnitude * 0.005f;
		int ms = Mathf.RoundToInt(Mathf.Min(Time.deltaTime, 1f) * 1000f);
		float k = 1f - Mathf.Pow(1f - 0.001f * strength, ms);
		Vector3 before = t.localPosition, after = before * (1f - k) + target * k;
		if (mThreshold >= (after - target).magnitude) { after = target; enabled = false; }
		t.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) { Vector4 cr = panel.clipRange; cr.x -= after.x - before.x; cr.y -= after.y - before.y; panel.clipRange = cr; }
	}
}
