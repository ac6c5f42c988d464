// Stands in for NGUI 2.x NGUITools: the helper that finds the camera drawing a layer.
using UnityEngine;

public static class NGUITools
{
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
			if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		return null;
	}
}
