/*
 * Computes a 4-by-3 grid of local positions for hexagons, built once in Start or on the first
 * lookup if that comes earlier. Columns sit at x = -240, -80, 80 and 240, and rows at y = 260, 100
 * and -60, all at z = -20.
 */
using UnityEngine;

// ヘキサゴンマネージャー
public class HexagonManager : MonoBehaviour
{
	/// <summary>
	/// GetColor indexes this array directly, so valid indexes are 0 to 3.
	/// </summary>
	public Color[] mColors = new Color[4];
	
	bool mIsSetPos;

	int marginHeight = 100;
	int marginWigth = 320;

	private float mSpriteWidth = 160f;
	
	float posZ = -20f;
	
	public Vector3[] mPositons = new Vector3[12];
	
	void Start ()
	{
		SetInitPosition();
	}
	
	void Update ()
	{

	}

	void SetInitPosition ()
	{
		// Index 0 is -320 + 160 × 0.5 = -240 across and 160 + 100 = 260 up; indexes run left to
		// right, then top to bottom.
		mPositons [0] = new Vector3(-marginWigth + mSpriteWidth * 0.5f, mSpriteWidth+ marginHeight, posZ);
		mPositons [1] = new Vector3(-marginWigth +mSpriteWidth * 1.5f, mSpriteWidth+ marginHeight, posZ);
		mPositons [2] = new Vector3(-marginWigth +mSpriteWidth * 2.5f, mSpriteWidth+ marginHeight, posZ);
		mPositons [3] = new Vector3(-marginWigth +mSpriteWidth * 3.5f, mSpriteWidth+ marginHeight, posZ);
		mPositons [4] = new Vector3(-marginWigth +mSpriteWidth * 0.5f, marginHeight, posZ);
		mPositons [5] = new Vector3(-marginWigth +mSpriteWidth * 1.5f, marginHeight, posZ);
		mPositons [6] = new Vector3(-marginWigth +mSpriteWidth * 2.5f, marginHeight, posZ);
		mPositons [7] = new Vector3(-marginWigth +mSpriteWidth * 3.5f, marginHeight, posZ);
		mPositons [8] = new Vector3(-marginWigth +mSpriteWidth * 0.5f, -mSpriteWidth+ marginHeight, posZ);
		mPositons [9] = new Vector3(-marginWigth +mSpriteWidth * 1.5f, -mSpriteWidth+ marginHeight, posZ);
		mPositons [10] = new Vector3(-marginWigth+mSpriteWidth * 2.5f, -mSpriteWidth+ marginHeight, posZ);
		mPositons [11] = new Vector3(-marginWigth+mSpriteWidth * 3.5f, -mSpriteWidth+ marginHeight, posZ);
		mIsSetPos = true;
	}

	public float GetSpriteWidth(){
		return mSpriteWidth;
	}

	public Color GetColor (int index)
	{
		return mColors[index];
	}

	public Vector3 GetPositon (int index)
	{
		// A hexagon's Init can ask for a position before this component's Start has run, so the
		// grid is built on demand.
		if (!mIsSetPos) {
			SetInitPosition ();
		}
		return mPositons[index];
	}
}
