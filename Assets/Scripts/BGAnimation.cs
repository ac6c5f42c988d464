/*
 * Scrolls a background endlessly by cloning its first child, placing the clone one localScale.x to
 * the right, shifting both tiles left each frame and wrapping whichever tile reaches minWidth to
 * sit just right of the other.
 */
using UnityEngine;
public class BGAnimation : MonoBehaviour
{
	private GameObject bg_1;
	private GameObject bg_2;
	private Vector3 defaultPosition;
	private Vector3 defaultScale;
	private float minWidth;
	private float maxWidth;

	// Use this for initialization
	private void Start ()
	{
		bg_1 = this.transform.GetChild (0).gameObject;
		defaultScale = bg_1.transform.localScale;
		bg_2 = (GameObject)Instantiate (bg_1);
		CustomTransform.setTranslateObject (this.gameObject, bg_2);

		// The clone starts one defaultScale.x to the right of bg_1, so the tiles sit side by side.
		// For example, bg_1 at x 0 with scale 640 puts the clone at 640, which gives minWidth
		// -640.
		defaultPosition = new Vector3 (bg_1.transform.localPosition.x + defaultScale.x, bg_1.transform.localPosition.y, bg_1.transform.localPosition.z);
		bg_2.transform.localPosition = defaultPosition;
		minWidth = -defaultPosition.x;
		maxWidth = defaultPosition.x;
	}

	// Update is called once per frame
	private void Update ()
	{
		CustomTransform.addPositionX (bg_1, -1.0f, true);
		CustomTransform.addPositionX (bg_2, -1.0f, true);

		if (bg_1.transform.localPosition.x <= minWidth) {
			// When a tile passes minWidth it jumps to the other tile's x plus the scale width, so
			// a partner at 0 sends it to 640.
			SetBGPosition (bg_2, bg_1);
		}

		if (bg_2.transform.localPosition.x <= minWidth) {
			SetBGPosition (bg_1, bg_2);
		}
	}

	/// <summary>
	/// Sets the BG position.
	/// </summary>
	/// <param name="inObj">In object.</param>
	/// <param name="outObj">Out object.</param>
	private void SetBGPosition (GameObject inObj, GameObject outObj)
	{
		Vector3 pos = inObj.transform.localPosition;
		float outX = pos.x + defaultScale.x;
		CustomTransform.setPosition (outObj, outX, defaultPosition.y, defaultPosition.z);
	}
}
