/*
 * Destroys its own object after `seconds` using a coroutine. Whenever the object is destroyed, by
 * that coroutine or otherwise, the explosion effect is spawned at its position.
 */
using System.Collections;
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    public GameObject explosionParticleEffect;
    public float seconds = 2f;

    void Start()
    {
        StartCoroutine(DestroyGameObject(seconds));
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator DestroyGameObject(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        if (explosionParticleEffect)
        {
            Instantiate(explosionParticleEffect, transform.position, Quaternion.identity);
        }
    }
}
