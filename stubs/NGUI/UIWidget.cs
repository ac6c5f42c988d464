// Stands in for NGUI 2.x widgets (UIWidget, UISprite, UILabel, UITexture): their state only; nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public string spriteName;
	float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public Color effectColor = Color.black;
	public string text { get { return mText; } set { if (value != null) mText = value; } }
	// Printed size in units of the font size: a blank font whose glyphs are half an em wide and whose lines are one em high.
	public Vector2 relativeSize
	{
		get { int w = 0; string[] lines = mText.Split('\n'); foreach (string l in lines) w = Mathf.Max(w, l.Length); return new Vector2(w * 0.5f, lines.Length); }
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	Material mMat;
	public Material material
	{
		get { if (mMat == null) { mMat = new Material(Shader.Find("Unlit/Texture")); mMat.mainTexture = mTexture; } return mMat; }
		set { mMat = value; }
	}
	public Texture mainTexture { get { return mMat != null ? mMat.mainTexture : mTexture; } set { mTexture = value; if (mMat != null) mMat.mainTexture = value; } }
}
