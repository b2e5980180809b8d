using UnityEngine;

/// <summary>
/// Turns the emission of every particle system under this object on or off.
/// </summary>
public class LegacyParticleManager : MonoBehaviour
{
    public void SetEmit(bool emit)
    {
        foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            var emission = ps.emission;
            emission.enabled = emit;
        }
    }
}
