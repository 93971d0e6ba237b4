/*
 * A breakable target block. In Start it adds itself to GameSceneSingleton's target count and takes
 * its mass, gravity and break speed from blockType. Once its rigidbody moves faster than
 * crashMagnitude, Explode adds 10 to the score and 1 to the crushed count, only once. It then
 * attaches a dust effect and removes the block about two seconds later through DelayDisable. A
 * Player touch itself only plays a sound and shows an effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupController : MonoBehaviour
{
    /// <summary>
    /// 1 gives mass 4, 2 gives mass 40 and 4 gives mass 1. 3 and 5 give a near-zero mass with no
    /// gravity and break above 0.2 and 0.1. Any other value, such as 0, gives mass 0.1.
    /// </summary>
    public int blockType;

    /// <summary>
    /// Break speed in units per second. It stays 3 unless blockType is 3 or 5.
    /// </summary>
    private float crashMagnitude = 3.0f;
    private bool exploded = false;
    private GameObject player;
    private float slowTime = 0;
    private bool hitFlg;

    private float FastFontSize = 30f;
    private float FontScaleRate = 0.02f;

    IEnumerator DelayRigid()
    {
        yield return new WaitForSeconds(1.0f);
        GetComponent<Rigidbody>().isKinematic = false;
    }

    void Start()
    {
        player = GameObject.Find("player");

        Sound.LoadSe("Glass", "Glass");

        GameSceneSingleton.Instance.setTargetCount(GameSceneSingleton.Instance.targetCount + 1);

        switch (blockType){
            case 1:
                GetComponent<Rigidbody>().mass = 4.0f;
                break;

            case 2:
                    GetComponent<Rigidbody>().mass = 40.0f;
                break;

            case 3:
                GetComponent<Rigidbody>().mass = 0.00000001f;
                GetComponent<Rigidbody>().useGravity = false;
                crashMagnitude = 0.2f;
                break;

            case 4:
                GetComponent<Rigidbody>().mass = 1.0f;
                break;

            case 5:
                GetComponent<Rigidbody>().mass = 0.00000001f;
                GetComponent<Rigidbody>().useGravity = false;
                crashMagnitude = 0.1f;
                break;


            default:
                GetComponent<Rigidbody>().mass = 0.10f;
                break;
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        var obj = collision.collider.gameObject;
        if (obj.tag == "Player")
        {
            Hit();
        }
        if (obj.tag == "NgFloor")
        {
        }
    }

    private void Hit()
    {
        Sound.PlaySe("Glass", 0);
        GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyG");
        GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
        Destroy(tEff, 2.0f);
        hitFlg = true;
    }

    private void FixedUpdate()
    {
        // This stays true on every physics step while the block moves fast, so Explode is reached
        // again and again. The exploded flag lets only the first call count.
        if (GetComponent<Rigidbody>().velocity.magnitude > crashMagnitude)
        {
            Explode();
        }
    }

    void Update()
    {
        if (transform.position.y < -0.5f)
        {
        }
    }

    private void Explode()
    {
        if (exploded) { return; }
        exploded = true;

        GameSceneSingleton.Instance.setScore(GameSceneSingleton.Instance.score + 10);
        GameSceneSingleton.Instance.setTargetCrushCount(GameSceneSingleton.Instance.targetCrushCount + 1);

        GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyD_Gravity");
        GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
        // Parented so the effect follows the moving block. It goes after two seconds or with the
        // block, whichever comes first.
        tEff.transform.parent = transform;
        Destroy(tEff, 2.0f);

        StartCoroutine(DelayDisable());
			
    }

    IEnumerator DelayDisable(){
        yield return new WaitForSeconds(1.0f);
        // With the one-second wait above, the block disappears about two seconds after it breaks.
        Destroy(gameObject, 1);
    }
}
