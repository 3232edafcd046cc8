using UnityEngine;

public class DestroyParticle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        ParticleSystem particle = GetComponent<ParticleSystem>();
        // Emission duration plus start lifetime, e.g. 1 + 2 = 3 s, lets the last particles finish.
        float totalDuration = particle.main.duration + particle.main.startLifetimeMultiplier;
        Destroy(gameObject, totalDuration);   
    }
}
