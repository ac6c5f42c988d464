/*
 * Transform shortcuts for a GameObject, usable as CustomTransform.f(obj, ...) or obj.f(...).
 * setTranslateObject re-parents a child and keeps its own local position and scale, as
 * CommonController.createObject does. SetScaleCursor makes the cursor item of a list pulse with a
 * looping iTween scale and stops the others at scale one; index -1 marks none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Extension methods that move, scale, tint or resize a GameObject's transform, sprite or clip
/// panel in place. The three position adders share one private helper that adds the offset either
/// in parent space or in world space. The cursor pulse first resets every item in the list, so only
/// the chosen item is left with a running tween.
/// </summary>
public static class CustomTransform {

	public static void setTranslateObject(this GameObject parent, GameObject child)
	{
		// Local position and scale are saved before re-parenting because assigning
		// transform.parent keeps the world values, which would change both local values under the
		// new parent.
		Vector3 position = child.transform.localPosition;
		Vector3 scale = child.transform.localScale;
		child.transform.parent = parent.transform;
		child.transform.localPosition = position;
		child.transform.localScale = scale;
	}

	public static void setPosition(this GameObject obj, float x, float y, float z)
	{
		obj.transform.localPosition = new Vector3(x, y, z);
	}

	public static void setScale(this GameObject obj, float x, float y, float z)
	{
		obj.transform.localScale = new Vector3(x, y, z);
	}

	public static void setScaleBy(this GameObject obj, float scale)
	{
		// Every axis is multiplied, so a scale of 2 turns (1, 0.5, 1) into (2, 1, 2).
		obj.transform.localScale = obj.transform.localScale * scale;
	}

	public static void addPositionX(this GameObject obj, float x, bool isLocal = true)
	{
		addPosition(obj, new Vector3(x, 0, 0), isLocal);
	}

	public static void addPositionY(this GameObject obj, float y, bool isLocal = true)
	{
		addPosition(obj, new Vector3(0, y, 0), isLocal);
	}

	public static void addPositionZ(this GameObject obj, float z, bool isLocal = true)
	{
		addPosition(obj, new Vector3(0, 0, z), isLocal);
	}

	private static void addPosition(GameObject obj, Vector3 add, bool isLocal)
	{
		if (isLocal) {
			obj.transform.localPosition += add;
		} else {
			obj.transform.position += add;
		}
	}

	// カーソル
	public static void SetScaleCursor(List<GameObject> list, int index)
	{
		foreach (GameObject obj in list) {
			// The tween is stopped before the reset, so the pingPong loop cannot overwrite the
			// scale of one on its next frame.
			iTween.Stop(obj);
			obj.transform.localScale = Vector3.one;
		}
		if (index < 0) return;

		Hashtable table = new Hashtable();
		// ScaleBy multiplies the scale that was just reset to one, so the item grows to 1.1 and
		// back, half a second each way, with spring easing.
		table.Add("x", 1.1f);
		table.Add("y", 1.1f);
		table.Add("easetype", iTween.EaseType.spring);
		table.Add("looptype", iTween.LoopType.pingPong);
		table.Add("time", 0.5f);
		iTween.ScaleBy(list[index], table);
	}

	public static void CancelScaleCursor(List<GameObject> list)
	{
		SetScaleCursor(list, -1);
	}

	public static void SetSpriteColor(GameObject obj, Color color)
	{
		obj.GetComponent<UISprite>().color = color;
	}

	// ドラッグパネルのクリップを画面サイズに合わせる
	public static void SetDraggablePanelSize(GameObject panel)
	{
		UIPanel uiPanel = panel.GetComponent<UIPanel>();
		Vector4 clip = uiPanel.clipRange;
		// The clip centre x is kept, centre y and height use the height factor, and width uses the
		// width factor. With a height factor of 1.2, a clip of (0, 50, 640, 400) becomes (0, 60,
		// 640 times the width factor, 480).
		uiPanel.clipRange = new Vector4(clip.x, clip.y * Const.DEVICE_SCALE_HEIGHT, clip.z * Const.DEVICE_SCALE_WIDTH, clip.w * Const.DEVICE_SCALE_HEIGHT);
	}
}
