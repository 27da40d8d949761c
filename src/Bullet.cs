/*
 * Moves a pooled bullet straight ahead each frame. On any collision it returns itself to the pool
 * and takes a pooled hit effect, which it turns to face back along its path.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float moveSpeed = 0.5f;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        // Moves the transform rather than the rigidbody, so speed is in world units per second. At
        // 0.5 and 60 fps it advances about 0.0083 per frame.
        pos += transform.forward * moveSpeed * Time.deltaTime;
        transform.position = pos;
    }

    private void OnCollisionEnter(Collision other) {
        PoolManager.instance.DeactivateObject("Bullet", gameObject.name);

        Transform effectTrs = PoolManager.instance.ActivateObject("BulletEffect", transform.position);

        if(effectTrs != null) {
            // Aims the effect at a point one unit behind the bullet, so the effect faces the way
            // the bullet came.
            effectTrs.LookAt(transform.position - transform.forward);
        }
    }
}
