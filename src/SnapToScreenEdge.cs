using UnityEngine;

public class SnapToScreenEdge : MonoBehaviour {
	public Vector2 xBoundary , yBoundary;
	void OnEnable () {
		// Do the first snap when the object is enabled
		Snap ();
	}

	public void Snap () {
		Vector3 pos = Vector3.zero;
		
		// Boundaries are viewport fractions, e.g. (0.1, 0.9) keeps the element within the middle
		// 80 percent.
		float x = Random.Range(xBoundary.x, xBoundary.y);
		float y = Random.Range(yBoundary.x, yBoundary.y);
		
		// Set the position of the GUI element at a random viewport point within the boundaries
		pos = Camera.main.ViewportToWorldPoint(new Vector3(x, y, -Camera.main.transform.position.z));
		
		// Update the element's position
		transform.position = pos;
	}
}
