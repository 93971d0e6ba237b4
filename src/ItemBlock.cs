/*
 * A block whose type decides what a Player touch does. Types 0, 3 and 4 grant a ball: they raise
 * lifePoint through GameSceneSingleton, call OnPlayerGen on the manager that Start caches, show a
 * floating text and destroy the block. Types 1 and 2 are the two states of a switch: each touch
 * swaps between them, shows the matching child particle and flips switchType on every LR_Slider in
 * switchObjs. Types 5 to 9 work through the trigger and move and relaunch the Player.
 */
using UnityEngine;

public class ItemBlock : MonoBehaviour
{
    /// <summary>
    /// 0 gives a burst ball, 3 a plain ball and 4 a big ball. 1 and 2 are switch states. 5 to 8
    /// launch the Player left, down, up or right at 60. 9 launches it at (0,10,-80). Any other
    /// value only plays the sound.
    /// </summary>
    public int type = 0;
    /// <summary>
    /// For switch types, every entry must carry an LR_Slider. For types 5 to 8, the entries are the
    /// positions the Player is moved to.
    /// </summary>
    public GameObject[] switchObjs;

    /// <summary>
    /// Set in Start. The ball pickups call OnPlayerGen on it, so Start must run before such a
    /// touch.
    /// </summary>
    private GameSceneControlls gameSceneManager;

    void Start()
    {
        Sound.LoadSe("item_glass", "item_glass");

        // Types 1 and 2 need children with these two names. The active child marks the state: My1
        // for type 1, My2 for type 2.
        if (type == 1)
        {
            GameObject p1 = transform.Find("Particle_LightBall_SwitchMy1").gameObject;
            p1.SetActive(true);
            GameObject p2 = transform.Find("Particle_LightBall_SwitchMy2").gameObject;
            p2.SetActive(false);
        }
        else if (type == 2)
        {
            GameObject p1 = transform.Find("Particle_LightBall_SwitchMy1").gameObject;
            p1.SetActive(false);
            GameObject p2 = transform.Find("Particle_LightBall_SwitchMy2").gameObject;
            p2.SetActive(true);
        }

        // The leading slash limits the search to a root-level object named GameSceneManager.
        GameObject managerObject = GameObject.Find("/GameSceneManager");
        gameSceneManager = managerObject.GetComponent<GameSceneControlls>();
    }

    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // Only types 5 to 9 respond to the trigger. The other types act in OnCollisionEnter.
        if (type >= 5 && type <= 9)
        {
            var obj = other.GetComponent<Collider>().gameObject;
            if (obj.tag == "Player")
            {
                GetComponent<Rigidbody>().useGravity = false;

                GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyG_White");
                GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
                Destroy(tEff, 2.0f);

                // With an empty array, types 5 to 8 leave the Player where it is and do not change
                // its speed. Only the effect and the gravity change happen.
                if (switchObjs.Length > 0)
                {
                    foreach (GameObject switchObj in switchObjs)
                    {
                        // Every entry overwrites the Player's position, so with several entries
                        // the Player ends at the last one. The velocity set is the same on each
                        // pass.
                        obj.gameObject.transform.position = switchObj.gameObject.transform.position;

                        if (type == 5)
                        {
                            obj.GetComponent<Rigidbody>().velocity = new Vector3(-60, 0, 0);
                        }
                        else if (type == 6)
                        {
                            obj.GetComponent<Rigidbody>().velocity = new Vector3(0, -60, 0);
                        }
                        else if (type == 7)
                        {
                            obj.GetComponent<Rigidbody>().velocity = new Vector3(0, 60, 0);
                        }
                        else if(type == 8)
                        {
                            obj.GetComponent<Rigidbody>().velocity = new Vector3(60, 0, 0);
                        }
                    }
                }

                // Type 9 does not move the Player. It turns the Player's renderer on and sends it
                // toward negative z. It is the only trigger type that plays the sound.
                if (type == 9)
                {
                    Sound.PlaySe("item_glass", -1);
                    obj.GetComponent<Rigidbody>().velocity = new Vector3(0, 10, -80);
                    obj.GetComponent<Renderer>().enabled = true;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        var obj = collision.collider.gameObject;
        // Every type plays the sound on a Player touch, including types that then do nothing.
        if (obj.tag == "Player")
        {
            Sound.PlaySe("item_glass", -1);
            if (type == 0)
            {
                // Ball type 1 goes with the burst-ball text and type 4 sets 2 for the big ball.
                // Type 3 leaves the ball type as it was. Each of the three raises lifePoint by
                // one, for example from 3 to 4.
                GameSceneSingleton.Instance.setBallType(1);
                GameSceneSingleton.Instance.setLifePoint(GameSceneSingleton.Instance.lifePoint + 1);
                gameSceneManager.OnPlayerGen();

                GetComponent<Rigidbody>().useGravity = false;
                GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyG_Item1");
                GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
                Destroy(tEff, 2.0f);

                string text = "散弾ボール +1";
                // Any language other than exactly "Japanese" gets the English text.
                if (Localization.language != "Japanese")
                {
                    text = "Burst Ball +1";
                }
                GameObject textObj = (GameObject)Resources.Load("Prefabs/UI/TextMesh_HitPoint");
                // The text is spawned turned 180° about y and is removed after one second.
                GameObject tText = Instantiate(textObj, transform.position, Quaternion.Euler(0, 180f, 0));
                tText.GetComponent<TextMesh>().text = text;
                Destroy(tText, 1.0f);

                // The effect and the text are separate objects, so they stay after the block is
                // destroyed.
                Destroy(gameObject);
            }
            else if (type == 1)
            {
                GetComponent<Rigidbody>().useGravity = false;
                GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyG_Item1");
                GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
                Destroy(tEff, 2.0f);
                GameObject p1 = transform.Find("Particle_LightBall_SwitchMy1").gameObject;
                p1.SetActive(false);
                GameObject p2 = transform.Find("Particle_LightBall_SwitchMy2").gameObject;
                p2.SetActive(true);

                if (switchObjs.Length > 0)
                {
                    foreach (GameObject switchObj in switchObjs)
                    {
                        // XOR with 1 flips the lowest bit: 0 becomes 1 and 1 becomes 0. A value of
                        // 2 would become 3.
                        switchObj.GetComponent<LR_Slider>().switchType ^= 1;
                    }
                }

                // Because this is an else-if chain, this touch does not also run the type 2
                // branch. The next touch does, and that branch sets type back to 1, so the switch
                // alternates on each touch.
                type = 2;
            }
            else if (type == 2)
            {
                GetComponent<Rigidbody>().useGravity = false;
                GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyG_Item1");
                GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
                Destroy(tEff, 2.0f);
                GameObject p1 = transform.Find("Particle_LightBall_SwitchMy1").gameObject;
                p1.SetActive(true);
                GameObject p2 = transform.Find("Particle_LightBall_SwitchMy2").gameObject;
                p2.SetActive(false);

                if (switchObjs.Length > 0)
                {
                    foreach (GameObject switchObj in switchObjs)
                    {
                        switchObj.GetComponent<LR_Slider>().switchType ^= 1;
                    }
                }

                type = 1;
            }
            else if(type == 3)
            {
                // Same as type 0, except the ball type is left unchanged.
                GameSceneSingleton.Instance.setLifePoint(GameSceneSingleton.Instance.lifePoint + 1);
                gameSceneManager.OnPlayerGen();
                GetComponent<Rigidbody>().useGravity = false;

                GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyG_Item1");
                GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
                Destroy(tEff, 2.0f);

                string text = "ボール +1";
                if (Localization.language != "Japanese")
                {
                    text = "Ball +1";
                }
                GameObject textObj = (GameObject)Resources.Load("Prefabs/UI/TextMesh_HitPoint");
                GameObject tText = Instantiate(textObj, transform.position, Quaternion.Euler(0, 180f, 0));
                tText.GetComponent<TextMesh>().text = text;
                Destroy(tText, 1.0f);

                Destroy(gameObject);
            }
            else if (type == 4)
            {
                // Ball type 2 goes with the big-ball text.
                GameSceneSingleton.Instance.setBallType(2);
                GameSceneSingleton.Instance.setLifePoint(GameSceneSingleton.Instance.lifePoint + 1);
                gameSceneManager.OnPlayerGen();
                GetComponent<Rigidbody>().useGravity = false;

                GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/KYdustB_MyG_Item1");
                GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
                Destroy(tEff, 2.0f);

                string text = "ビッグボール +1";
                if (Localization.language != "Japanese")
                {
                    text = "Big Ball +1";
                }
                GameObject textObj = (GameObject)Resources.Load("Prefabs/UI/TextMesh_HitPoint");
                GameObject tText = Instantiate(textObj, transform.position, Quaternion.Euler(0, 180f, 0));
                tText.GetComponent<TextMesh>().text = text;
                Destroy(tText, 1.0f);
                Destroy(gameObject);
            }
            else
            {
                //Do Nothing
            }
        }
    }
}
