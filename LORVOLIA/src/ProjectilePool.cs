/*
 * Pool of projectile controllers that moves each available asset's object to the Ignore Raycast
 * layer once its GameObject exists. This runs when the pool is built and again whenever its
 * capacity grows.
 */
using UnityEngine;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.Assets;

public class ProjectilePool : AssetPool<AssetControlledGameObject>
{
	public ProjectilePool (int templateID, int capacity, bool capped) : base (templateID, capacity, capped)
	{
		Game.Instance.StartCoroutine(this.SetupLayers());
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	protected IEnumerator SetupLayers()
	{
		foreach (AssetControlledGameObject controller in this.availableAssets)
		{
			// Waits frame by frame for each controller's asset to exist before changing its layer.
			while(controller.GameObject == null)
			{
				yield return new WaitForEndOfFrame();
			}

			this.SetupLayer(controller.GameObject);
		}
	}

	protected override void OnCapacityExtended()
	{
		Game.Instance.StartCoroutine(this.SetupLayers());
	}

	protected override AssetControlledGameObject CreateObject ()
	{
		return new AssetControlledProjectile(this.templateID, this);
	}

	private void SetupLayer(GameObject obj)
	{
		obj.layer = LayerMask.NameToLayer ("Ignore Raycast");
	}
}
