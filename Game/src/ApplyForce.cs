/*
 * Pushes a 2D body rightward with an impulse of `speed` at start and whenever asked. Each physics
 * step, once the body passes x = 300, it is moved back to (0, -63, 0).
 */
using UnityEngine;

public class ApplyForce : MonoBehaviour
{
    private Rigidbody2D rigidbody2D;
    public float speed = 1f;
    void Start()
    {
        Application.targetFrameRate = 60;
        rigidbody2D = GetComponent<Rigidbody2D>();
        rigidbody2D.AddForce(Vector2.right * speed, ForceMode2D.Impulse);
    }

    // Update is called once per frame
    void Update()
    {
    }
    void FixedUpdate()
    {
        if (transform.position.x > 300f)
        {
            transform.position = new Vector3(0, -63, 0);
        }
    }

    public void AddForce()
    {
        rigidbody2D.AddForce(Vector2.right * speed, ForceMode2D.Impulse);
    }

    public void Restart()
    {
        // Velocity is zeroed before the impulse, so a restart gives the same speed as the first
        // push instead of adding to leftover motion.
        rigidbody2D.velocity = Vector2.zero;
        rigidbody2D.AddForce(Vector2.right * speed, ForceMode2D.Impulse);
    }
}
