/*
 * Gives the rigidbody one spin about its up axis at start, equal to torque times turn. When
 * randomPower is set, turn is first scaled by a random factor from 0 to 1, and the field keeps
 * that scaled value.
 */
using UnityEngine;

public class Start_RigidMove : MonoBehaviour
{
    public float torque = 10.0f;
    public float turn = 0.3f;
    public bool randomPower = true;
	void Start ()
    {
        if (randomPower)
        {
            turn = turn * Random.value;
        }
        GetComponent<Rigidbody>().AddTorque(transform.up * torque * turn);
    }
}
