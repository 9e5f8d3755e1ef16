/*
 * Caches the screen aspect ratio and the world-space edges of the main camera once. It also
 * derives horizontal edges scaled to a reference ratio, so layouts can target the same extent on
 * any screen.
 */
using UnityEngine;

public static class ScreenHelper
{
	public static float ratio { get; private set; }
	public static float minX { get; private set; }
	public static float maxX { get; private set; }
	public static float minY { get; private set; }
	public static float maxY { get; private set; }
	public static float minXAllRatio { get; private set; }
	public static float maxXAllRatio { get; private set; }

	static bool _isInitialized = false;

	public static void Init() {
		if (!_isInitialized) {
			ratio = 1f * Screen.width / Screen.height;

			minX = Camera.main.ScreenToWorldPoint(Vector2.zero).x;
			// Screen corners mapped through Camera.main, which must exist when Init runs; later
			// resolution changes are not picked up.
			maxX = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x;
			minY = Camera.main.ScreenToWorldPoint(Vector2.zero).y;
			maxY = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).y;

			// A ratio of exactly 1 counts as portrait and uses the 3:4 target.
			float targetRatio = (ratio > 1 ? (16F / 9F) : (3F / 4F));

			// At 4:3 with minX -6.67, dividing by 1.333 and multiplying by 1.778 gives -8.89.
			minXAllRatio = minX / ratio * targetRatio;
			maxXAllRatio = maxX / ratio * targetRatio;

			_isInitialized = true;
		}
	}
}
