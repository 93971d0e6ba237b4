/*
 * Each frame, sets the orthographic size so one unit spans floatable screen pixels. A
 * 1080-pixel-high viewport with 100 gives 5.4.
 */
using UnityEngine;

public class PixelPerfect : MonoBehaviour {
    public float floatable = 100f;
	void Update ()
    {
        this.GetComponent<Camera>().orthographicSize = Screen.height * gameObject.GetComponent<Camera>().rect.height / floatable * 0.5f;
    }
}
