/*
 * At startup sets x scale to y scale times screen aspect, so y 2 at 1920x1080 gives about 3.56.
 */
using UnityEngine;

public class BGStretcher : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Vector3 newScale = transform.localScale;
        float aspect = (float)Screen.width / Screen.height;
        newScale.x = aspect * newScale.y;
        transform.localScale = newScale;
	}
}
