/*
 * Sprite-frame animation of the UISprite beside it: the frames are the sprites namePrefix + "0",
 * namePrefix + "1", ... up to frameCount, shown framesPerSecond a second in a loop. A new prefix
 * starts again from frame 0.
 */
using UnityEngine;

public class UISpriteAnimationCustom : MonoBehaviour {

	public int framesPerSecond = 30;
	public int frameCount = 1;

	private string mPrefix = "";
	private int mIndex;
	private float mDelta;
	private UISprite mSprite;

	public string namePrefix
	{
		get { return mPrefix; }
		set { mPrefix = value; mIndex = 0; mDelta = 0f; }
	}

	void Update()
	{
		if (framesPerSecond <= 0 || frameCount <= 0) return;
		if (mSprite == null) mSprite = GetComponent<UISprite>();

		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate) {
			mDelta -= rate;
			mIndex = (mIndex + 1) % frameCount;
			mSprite.spriteName = mPrefix + mIndex;
		}
	}
}
