/*
 * Provides NGUI helpers that tint buttons, set the alpha of every widget under a transform, and
 * resize widgets. The resize helpers first apply the widget's pixel-perfect size, then compute a
 * new width and height that keep its aspect ratio. They either fit inside a box or fix one side.
 */
using UnityEngine;

public class UIHelper
{
	public static void ToggleButtonColor(GameObject go, bool isEnabled) {
		Color targetColor = isEnabled ? Color.white : Color.grey;
		// Fades over 0.2 seconds to white when enabled and grey when disabled.
		TweenColor.Begin(go, 0.2f, targetColor);
	}

	public static void SetAllWidgetTransparency(Transform tf, float a) {
		// Includes the component on tf itself and skips inactive children.
		var widgets = tf.GetComponentsInChildren<UIWidget>();
		foreach (var widget in widgets) {
			Color c = widget.color;
			c.a = a;
			// Color is a struct, so the changed copy must be assigned back.
			widget.color = c;
		}
	}

	#region aspect ratio fit
	static void Scale(int initWidth, int initHeight, 
		int maxWidth, int maxHeight, bool scaleDownOnly, 
		out int newWidth, out int newHeight) {
		float initialRatio = 1f * initWidth / initHeight;
		float maxRatio = 1f * maxWidth / maxHeight;
		
		// Wider than the box scales to maxWidth: 400x200 in 300x300 gives 300x150. With
		// scaleDownOnly, an image already smaller on the limiting side, such as 200x100, is kept
		// as is.
		if (initialRatio >= maxRatio) {
			if (scaleDownOnly == false || initWidth >= maxWidth) {
				newWidth = maxWidth;
				newHeight = Mathf.RoundToInt(newWidth / initialRatio);
			} else {
				newWidth = initWidth;
				newHeight = initHeight;
			}
		} else {
			if (scaleDownOnly == false || initHeight >= maxHeight) {
				newHeight = maxHeight;
				newWidth = Mathf.RoundToInt(newHeight * initialRatio);
			} else {
				newWidth = initWidth;
				newHeight = initHeight;
			}
		}
	}
	#endregion

	static void Scale(int initWidth, int initHeight, 
		int fixHeight, out int newWidth, out int newHeight) {
		float initialRatio = 1f * initWidth / initHeight;

		// 400x200 with fixHeight 50 gives width 100.
		newWidth = Mathf.RoundToInt(fixHeight * initialRatio);
		newHeight = fixHeight;
	}

	public static void ScaleFixWidth(int initWidth, int initHeight, 
		int fixWidth, out int newWidth, out int newHeight) {
		float initialRatio = 1f * initWidth / initHeight;

		// 400x200 with fixWidth 100 gives height 50.
		newHeight = Mathf.RoundToInt(fixWidth / initialRatio);;
		newWidth = fixWidth;
	}

	#region Pixel Perfect
	public static void MakePixelPerfect(UIWidget uiWidget, 
		int maxWidth, int maxHeight, bool scaleDownOnly = false) {
		// Free aspect lets width and height be set separately; the native size from
		// MakePixelPerfect becomes the ratio used for scaling.
		uiWidget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		uiWidget.MakePixelPerfect();

		int newWidth = 0, newHeight = 0;
		Scale(uiWidget.width, uiWidget.height, maxWidth, maxHeight, scaleDownOnly, 
			out newWidth, out newHeight);
		uiWidget.width = newWidth;
		uiWidget.height = newHeight;
	}

	public static void MakePixelPerfect(UIWidget uiWidget, int fixHeight) {
		uiWidget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		uiWidget.MakePixelPerfect();

		int newWidth = 0, newHeight = 0;
		Scale(uiWidget.width, uiWidget.height, fixHeight, out newWidth, out newHeight);
		uiWidget.width = newWidth;
		uiWidget.height = newHeight;
	}

	public static void MakePixelPerfectFixWidth(UIWidget uiWidget, int fixWidth) {
		uiWidget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		uiWidget.MakePixelPerfect();

		int newWidth = 0, newHeight = 0;
		ScaleFixWidth(uiWidget.width, uiWidget.height, fixWidth, out newWidth, out newHeight);
		uiWidget.width = newWidth;
		uiWidget.height = newHeight;
	}
	#endregion
}
