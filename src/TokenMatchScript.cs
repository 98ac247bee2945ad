/*
 * Returns a pooled particle effect to the "BoardItems" pool once no live particles remain.
 */
using UnityEngine;
using PathologicalGames;

public class TokenMatchScript : MonoBehaviour
{
    private ParticleSystem particle;

    public void Awake ()
    {
        particle = gameObject.GetComponent<ParticleSystem>();
    }

    public void Update ()
    {
        // IsAlive(true) also checks child systems, so the despawn waits for all of them.
        if (!particle.IsAlive(true))
        {
            particle.Stop(true);
            PoolManager.Pools["BoardItems"].Despawn(transform);
        }
    }
}
