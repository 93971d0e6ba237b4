using UnityEngine;

/// <summary>
/// Slides between its start position (switchType 0) and that position plus offset (switchType 1)
/// at speed units per second. ItemBlock's switches flip switchType.
/// </summary>
public class LR_Slider : MonoBehaviour {
	public int switchType = 0;
	public Vector3 offset = new Vector3(3f, 0f, 0f);
	public float speed = 3f;

	private Vector3 startPos;

	void Start () {
		startPos = transform.localPosition;
	}

	void Update () {
		Vector3 target = startPos;
		if (switchType == 1) {
			target = startPos + offset;
		}
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
	}
}
