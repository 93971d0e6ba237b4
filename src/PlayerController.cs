using UnityEngine;

/// <summary>
/// The ball. GameSceneControlls numbers it and sets its type, and counts it alive until it falls
/// below the stage.
/// </summary>
public class PlayerController : MonoBehaviour {
	public int ball_id;
	public int ballType;
	public bool ballAlive = true;

	void Update () {
		if (transform.position.y < -10f) {
			ballAlive = false;
		}
	}
}
