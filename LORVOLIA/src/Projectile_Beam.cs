/*
 * Beam weapon that hits instantly along its forward axis. Each physics step it raycasts up to
 * beamDistance, which is taken from properties.projectileSpeed. On the server, in training or
 * standalone it applies damage scaled by the step time, plus splash damage. It then creates, moves
 * or removes the impact effect depending on whether the previous step also hit. On clients,
 * OnClientSpawn collects the beam's particle systems and works out how far each can reach. Update
 * and CutoffBeamEffect then kill the particles beyond the hit point, so the visible beam stops at
 * the first obstacle.
 */
using UnityEngine;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.Assets;

public class Projectile_Beam : AbstractProjectile
{
    private ParticleSystem mainPS = null;
    private List<ParticleSystem> beamParticleSystems = null;

    private ParticleSystem.Particle[][] particles;

    private LingeringEffectsHolder leh = null;
    private float penetrationDepth = 0;
    private float distanceTolerance = 0;

    private float beamDistance;

    private float[] maxDistances = null;

    private float baseDamage;
    private float baseImpactId;

    /// <summary>
    /// All layers until SetupDirection narrows the mask to the track direction.
    /// </summary>
    private int layerMask = ~0;
    private RaycastHit hitInfo;
    private bool hasHit = false;
    private float[] prevDists = null;
    private bool prevHit = false;

    //the distance of the beam core from the ship to first geometry hit
    private float limitDistance = 0;

    public override void StartProjectile()
    {
        // The base damage is copied because FixedUpdate overwrites properties.damage with the
        // per-step amount.
        beamDistance = properties.projectileSpeed;
        baseDamage = properties.damage;

        if (Game.Instance.IsServer)
        {

        }
        else
        {
            // Only non-server peers build the particle lists that Update iterates.
            OnClientSpawn();
        }
    }

    protected override void SetupDirection(TrackDirection direction)
    {
        base.SetupDirection(direction);
        layerMask = Track.GetLayerMaskForDirection(direction, true);
    }

    protected void OnClientSpawn()
    {
        gameObject.SetActiveRecursively(true);
        if (Game.Instance.IsClient || Game.Instance.IsTraining || Game.Instance.IsStandalone)
        {
            // Shifts 1 by the layer index, e.g. a layer index of 0 gives the mask 1.
            int mask = 1 << LayerMask.NameToLayer("Default");
            layerMask |= mask; // adds "Default" to the layermask
        }

        beamDistance = properties.projectileSpeed;
        prevHit = false;

        mainPS = GetComponent<ParticleSystem>();
        leh = GetComponent<LingeringEffectsHolder>();
        beamParticleSystems = new List<ParticleSystem>();

        if (leh != null)
        {
            beamParticleSystems.AddRange(leh.additionalBeamParts);
        }

        if (mainPS != null && !beamParticleSystems.Contains(mainPS))
        {
            beamParticleSystems.Add(mainPS);
        }

        particles = new ParticleSystem.Particle[beamParticleSystems.Count][];
        prevDists = new float[beamParticleSystems.Count];
        maxDistances = new float[beamParticleSystems.Count];

        for (int i = 0; i < beamParticleSystems.Count; ++i)
        {
            prevDists[i] = -1;

            ParticleSystem ps = beamParticleSystems[i];
            // The visual reaches half the largest particle size past the hit point, so the beam
            // appears to touch the surface.
            penetrationDepth = Mathf.Max(penetrationDepth, ps.startSize / 2);

            distanceTolerance = 20f;

            if (ps == mainPS)
            {
                maxDistances[i] = properties.projectileSpeed;
            }
            else
            {
                // Reach is travel plus penetration, e.g. lifetime 0.5 s at speed 40 with
                // penetration 1 gives 21.
                maxDistances[i] = ps.startLifetime * ps.startSpeed + penetrationDepth;
            }
        }

        if (mainPS != null)
        {
            if (mainPS.startSpeed > 0)
            {
                // Sets the lifetime so main particles travel the full range, e.g. beamDistance
                // 100, penetration 1 and speed 50 give 2.02 s.
                mainPS.startLifetime = (beamDistance + penetrationDepth) / mainPS.startSpeed;
            }

            // Stop, Clear and Play restart the main system with the new lifetime and no leftover
            // particles.
            mainPS.Stop(true);
            mainPS.Clear(true);
            mainPS.Play(true);
        }

        RaycastHit hit;
        bool receivedHit = Physics.Raycast(transform.position, transform.forward, out hit, beamDistance, layerMask);
        // A value of -1 means nothing was hit, and CutoffBeamEffect then leaves the particles
        // alone.
        limitDistance = (receivedHit ? hit.distance + penetrationDepth : -1);

        CutoffBeamEffect();
    }

    private void CutoffBeamEffect()
    {
        if (limitDistance >= 0 && limitDistance < beamDistance)
        {
            for (int i = 0; i < beamParticleSystems.Count; ++i)
            {
                if (limitDistance < maxDistances[i])
                {
                    ParticleSystem ps = beamParticleSystems[i];
                    float maxTime = ps.startLifetime;
                    // A particle's age is maxTime minus its remaining lifetime, so older particles
                    // are farther out. E.g. maxTime 2, reach 100 and a limit of 25 give limitTime
                    // 0.5. Particles with less than 1.5 s remaining have passed 25 and are killed
                    // by setting their lifetime to 0.
                    float limitTime = maxTime * (limitDistance / maxDistances[i]);

                    particles[i] = new ParticleSystem.Particle[ps.particleCount];

                    int particleCount = ps.GetParticles(particles[i]);
                    for (int j = 0; j < particleCount; ++j)
                    {
                        if (particles[i][j].lifetime < maxTime - limitTime)
                        {
                            particles[i][j].lifetime = 0;
                        }
                    }
                    ps.SetParticles(particles[i], particleCount);
                }
            }
        }
    }

    void Update()
    {
        if (!Game.Instance.IsServer)
        {
            for (int i = 0; i < beamParticleSystems.Count; ++i)
            {
                ParticleSystem ps = beamParticleSystems[i];
                float distDelta = ps.startSpeed * Time.deltaTime;

                // The main system restarts when the hit point jumps farther away than the
                // tolerance allows, or when the hit is lost, so particles refill the stretch that
                // has opened up.
                if ((hasHit && hitInfo.distance > prevDists[i] + distDelta * distanceTolerance) || (prevHit && !hasHit))
                {
                    if (mainPS != null)
                    {
                        mainPS.Stop(true);
                        mainPS.Play(true);
                    }

                    prevDists[i] = Mathf.Clamp(hitInfo.distance + distDelta, 0, hitInfo.distance);
                }
            }

            limitDistance = (hasHit ? hitInfo.distance + penetrationDepth : -1);
            CutoffBeamEffect();
        }
    }

    void FixedUpdate()
    {
        if (beamDistance > 0)
        {
            // This runs on every peer, so both the damage branch and the impact effect calls see
            // the same hit.
            hasHit = Physics.Raycast(transform.position, transform.forward, out hitInfo, beamDistance, layerMask);

            // A disabled weapon, for example a dead owner or a vetoing ModifyCanShoot handler,
            // stops damage and impact updates even while the ray hits.
            if (hasHit && ownerWeapon.IsEnabled)
            {
                if (!Game.Instance.IsClient || Game.Instance.IsTraining || Game.Instance.IsStandalone)
                {
                    // Damage per physics step, e.g. a base of 50 per second at a 0.02 s fixed step
                    // gives 1 per step.
                    properties.damage = baseDamage * Time.deltaTime;

                    AddDirectDamage(hitInfo.collider.gameObject.GetComponent<ARacerBase>(), hitInfo.point);

                    if (properties.splashRadius > 0.0f)
                    {
                        AddSplashDamageAll(hitInfo.point, hitInfo.collider);
                    }

                }

                // The impact effect is created on the first hitting step and only moved on later
                // steps.
                if (!prevHit)
                {
                    RPCCreateBeamImpact(hitInfo.point, hitInfo.normal);
                }
                else
                {
                    RPCMoveBeamImpact(hitInfo.point, hitInfo.normal);
                }
            }
            else if (prevHit)
            {
                RPCDestroyBeamImpact();
            }

            // Stored for the next step and for Update's check for a lost hit.
            prevHit = hasHit;
        }
    }

    public static AbstractProjectile AddProjectileType(GameObject targetProjectile, AWeapon sourceWeapon)
    {
        Projectile_Beam projScript = targetProjectile.AddComponent<Projectile_Beam>();
        return projScript;
    }

    private AssetControlledGameObject impactController = null;

    protected override void OnClientDetonate()
    {
        if (!Network.isServer)
        {
            if (impactController != null)
            {
                // Emission is switched off before the despawn, so no new impact particles are
                // emitted.
                ParticleSystem particleSystem = impactController.GameObject != null ? impactController.GameObject.GetComponent<ParticleSystem>() : null;
                if (particleSystem != null)
                {
                    particleSystem.enableEmission = false;
                }
                DespawnImpact(impactController);
                impactController = null;
            }
        }
    }

    [RPC]
    private void RPCCreateBeamImpact(Vector3 impactPos, Vector3 impactNormal)
    {
        if (!Network.isServer)
        {
            // Any previous impact is removed first, so at most one impact effect exists per beam.
            OnClientDetonate();
            impactController = SpawnImpact(impactPos);
            if (impactController != null && impactController.GameObject != null)
            {
                ParticleSystem particleSystem = impactController.GameObject.GetComponent<ParticleSystem>();
                if (particleSystem != null)
                {
                    particleSystem.enableEmission = true;
                }
            }
        }
    }

    [RPC]
    private void RPCMoveBeamImpact(Vector3 impactPos, Vector3 impactNormal)
    {
        if (!Network.isServer && impactController != null && impactController.GameObject != null)
        {
            impactController.GameObject.transform.position = impactPos;
            impactController.GameObject.transform.rotation = Quaternion.LookRotation(impactNormal);
        }
    }

    [RPC]
    private void RPCDestroyBeamImpact()
    {
        // Ending a hit reuses the same teardown as detonation.
        OnClientDetonate();
    }
}
