// Stand-in for NGUI 2.x widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture, UIPanel, UIAtlas, UIFont): values are stored, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	Texture mTexture;
	public int depth;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>
	/// Size of the widget in its own units, before the transform's scale.
	/// </summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }
}

public class UILabel : UIWidget
{
	string mText = "";
	public UIFont font;

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>
	/// Border of the sliced sprite (left, bottom, right, top); no atlas data, so none.
	/// </summary>
	public Vector4 border { get { return new Vector4(); } }
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour { }

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
