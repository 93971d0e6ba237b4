/*
 * A coroutine started in Start rescales the object in steps, one per resume. The x scale is 1 plus
 * steps/100. The y scale stays 1 until step 40 and then becomes 100/steps. The coroutine stops
 * after step 101 and leaves the last scale in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_UpMove : MonoBehaviour
{
    private float aliveTime = 0;
    private float iniY;
    private float scale;

    void Start()
    {
        iniY = transform.position.y;
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        for (; ; )
        {
            yield return new WaitForSeconds(0f);
            aliveTime = aliveTime + 1;
            scale = aliveTime / 100;

            if(aliveTime < 40)
            {
                transform.localScale = new Vector3(1 + scale, 1, 1);
            }
            else
            {
                // At step 40 the height jumps from 1 to 2.5. It then falls to 1 at step 100 and to
                // about 0.99 at step 101, when x reaches 2.01.
                transform.localScale = new Vector3(1 + scale, 1 / scale, 1);
            }

            if (aliveTime > 100)
            {
                break;
            }
        }
    }
}
