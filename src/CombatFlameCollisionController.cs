/*
 * Passes the flame particle system's collisions to CombatManager on the server, together with the
 * damage dealer and damage factor that Init stored; clients ignore them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatFlameCollisionController : MonoBehaviour
{
    [SerializeField] private ParticleSystem particleSystemBurnColliders = null;

    private List<ParticleCollisionEvent> burnCollisionEvents = new List<ParticleCollisionEvent>();

    public object DamageDealer;
    public float DamageFactor;

    // Initialize
    public void Init(object damageDealer, float damageFactor)
    {
        this.DamageDealer = damageDealer;
        this.DamageFactor = damageFactor;
    }

    // ColliderBurn!
    private void OnParticleCollision(GameObject other)
    {
        // CLIENT DOES NOTHING ON THIS MESSAGE
        if (!NTSettings.IsServer()) return;
        // Refills the reused event list with this collision's events, and that same list goes to
        // CombatManager.
        int numCollisionEvents = this.particleSystemBurnColliders.GetCollisionEvents(other, this.burnCollisionEvents);
        CombatManager.TryBurnStatusControllerServer(this.burnCollisionEvents, this.DamageDealer, this.DamageFactor);
    }
}
