/*
 * A bomb that goes off when its rigidbody moves faster than magnitudeLimit or when an object
 * tagged Player touches it. Both paths call Explode, which plays the sound that Start loads,
 * spawns one of five effect prefabs picked by type, removes that effect after three seconds and
 * destroys the bomb.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
    /// <summary>
    /// Values 0 to 3 each pick their own effect prefab; any other value, such as 4 or -1, falls to
    /// the last branch.
    /// </summary>
    public int type = 0;
    /// <summary>
    /// Speed in units per second. With the default 30, a speed of exactly 30 does not set the bomb
    /// off, but 30.1 does.
    /// </summary>
    public float magnitudeLimit = 30f;
    private bool exploded = false;

    void Start () {
        Sound.LoadSe("bomb1", "bomb1");
    }
	
	void Update () {
	}

    private void FixedUpdate()
    {
        // This is checked every physics step, so a fall or a knock from any object can set the
        // bomb off, not only a Player touch.
        if (GetComponent<Rigidbody>().velocity.magnitude > magnitudeLimit)
        {
            Explode(type);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        var obj = collision.collider.gameObject;
        if(obj.tag == "Player")
        {
            Explode(type);
        }
    }

    private void Explode(int _type)
    {
        // The destroy below takes effect only at the frame's end, so the speed check and a touch
        // can both come before it; this guard keeps the effect and sound to once per bomb.
        if (exploded) { return; }
        exploded = true;

        Sound.PlaySe("bomb1", -1);
        if (_type == 0)
        {
            GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/Detonator-Tiny");
            GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
            Destroy(tEff, 3.0f);
        }
        else if (_type == 1)
        {
            GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/Detonator-Spray");
            GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
            Destroy(tEff, 3.0f);
        }
        else if (_type == 2)
        {
            GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/Detonator-Tiny_MyStrong");
            GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
            Destroy(tEff, 3.0f);
        }
        else if (_type == 3)
        {
            GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/Detonator-Tiny3");
            GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
            Destroy(tEff, 3.0f);
        }
        else
        {
            GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/Detonator-Tiny2");
            GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
            Destroy(tEff, 3.0f);
        }

        // The effect was spawned without a parent, so it outlives the bomb and runs its own three
        // seconds.
        Destroy(this.gameObject);
    }
}
