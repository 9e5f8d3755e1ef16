// Stand-in for NGUI's widgets and panel (UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot): they keep their values; nothing is drawn.
using UnityEngine;

[StandIn]
public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource { Free }

	public Color color = Color.white;
	public int width = 100, height = 100;
	public AspectRatioSource keepAspectRatio;
	Transform anchorTarget;

	public UIRoot root { get { return GetComponentInParent<UIRoot>(); } }

	public void SetAnchor(Transform target) { anchorTarget = target; }
	public void SetDimensions(int w, int h) { width = w; height = h; }
	/// <summary>Sets the widget to its art's native size; only a texture's size is known here.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public override void MakePixelPerfect()
	{
		if (mTexture == null) return;
		width = mTexture.width;
		height = mTexture.height;
	}
}

[StandIn]
public class UIPanel : MonoBehaviour
{
	public int depth;
	public Vector2 clipOffset;
}

[StandIn]
public class UIRoot : MonoBehaviour { }
