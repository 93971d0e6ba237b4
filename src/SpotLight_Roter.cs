/*
 * Turns the object about its local x axis when Vertically is set, and about y otherwise, at
 * rotateSpeed degrees per second. The Blink coroutine started in Start reverses the direction
 * every five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpotLight_Roter : MonoBehaviour {
    public bool Vertically;
    public float rotateSpeed = 1.0f;

	void Start ()
    {
        StartCoroutine("Blink");
    }
	
	void Update ()
    {
        if (Vertically)
        {
            transform.Rotate(new Vector3(rotateSpeed * Time.deltaTime, 0, 0));
        }
        else
        {
            transform.Rotate(new Vector3(0, rotateSpeed * Time.deltaTime, 0));
        }
    }

    private void Return()
    {
        rotateSpeed = -rotateSpeed;
    }

    IEnumerator Blink()
    {
        // This runs for as long as the object lives. With speed 1, the object turns 5° one way,
        // then 5° back.
        for (; ; )
        {
            yield return new WaitForSeconds(5); // 5秒待機
            Return();
        }
    }
}
