/*
 * When an object tagged Player touches it, spawns a small explosion effect at its own position and
 * removes the effect after two seconds.
 */
using UnityEngine;

public class ExplodeController : MonoBehaviour
{
    public float radius = 5.0f;
    public float power = 10.0f;

    /// <summary>
    /// Pushes rigidbodies within radius away from this position with power. The 3.0 upwards
    /// modifier adds lift. A collider whose own GameObject has no Rigidbody is skipped.
    /// </summary>
    private void Houkai()
    {
        Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if (rb != null)
                rb.AddExplosionForce(power, explosionPos, radius, 3.0f);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        var obj = collision.collider.gameObject;
        if (obj.tag == "Player")
        {
            GameObject effObj = (GameObject)Resources.Load("Prefabs/Effects/Detonator-Tiny");
            GameObject tEff = Instantiate(effObj, transform.position, Quaternion.identity);
            Destroy(tEff, 2.0f);
        }
    }
}
