/*
 * Pooled projectile whose child particle systems are switched off when its asset changes or it
 * despawns, and switched back on through a deferred call after it spawns.
 */
using UnityEngine;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.Assets;


public class AssetControlledProjectile : AssetControlledGameObject
{
	private ParticleSystem[] particleSystems;

	public AssetControlledProjectile(int templateId, IAssetPool pool ) : base(templateId,pool)
	{
		
	}

	public override void Despawn()
	{
		base.Despawn();
		SetParticleSystemsEnabled(false);
	}

	public override void changeAsset( int key, Object go )
	{
		base.changeAsset(key, go);
		
		if (GameObject != null)
		{
			// Particle systems on the root object itself are excluded, so toggling these game
			// objects never deactivates the projectile.
			particleSystems = GameObject
				.GetComponentsInChildren<ParticleSystem>(true)
				.Except(GameObject.GetComponents<ParticleSystem>())
				.ToArray();
			
			SetParticleSystemsEnabled(false);
		}
	}

	protected override void Spawn (Vector3 position, Transform parent)
	{
		this.GameObject.transform.parent = parent;
		this.GameObject.transform.position = position;
		this.GameObject.SetActiveRecursively(true);

		SetParticleSystemsEnabled(false);

		// Re-enabling goes through RunLater with zero delay instead of happening during this spawn
		// step.
		Game.Instance.RunLater(() =>
			SetParticleSystemsEnabled(true), 0.0f);
	}

	private void SetParticleSystemsEnabled(bool enabled)
	{
		// Enabling is skipped while the root is inactive, but disabling always proceeds.
		if (!GameObject.active && enabled)
		{
			return;
		}

		foreach (ParticleSystem ps in particleSystems)
		{
			ps.gameObject.active = enabled;
		}
	}
}
