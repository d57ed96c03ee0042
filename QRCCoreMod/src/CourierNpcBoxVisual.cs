/*
 * Keeps one pooled hologram per object a courier racer holds and circles them around this object's
 * transform. Init subscribes to the racer's held-count event and stores a pool getter; HeldChanged
 * spawns or despawns holograms to match the count, Update orbits them, and OnDestroy returns every
 * one to the pool. Init must run before the first Update, because the list is only created there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Assets;

/// <summary>
/// Handles holograms around an NPC driver that represent the collectables he/she holds
/// after gathering it.
/// </summary>
public class CourierNpcBoxVisual : MonoBehaviour
{
    private const float RADIUS = 7f;
    private float circleThingy;
    private List<AssetControlledGameObject> holos;
	private System.Func<IGenericAssetPool<AssetControlledGameObject>> holoPool;

    public void Init(CourierRacerBehaviour courierBehaviour, System.Func<IGenericAssetPool<AssetControlledGameObject>> holoPool)
    {
        circleThingy = 0;
		holos = new List<AssetControlledGameObject>();
        courierBehaviour.OnHeldChanged += HeldChanged;
        this.holoPool = holoPool;
    }

    private void HeldChanged(int heldObjects)
	{
        if (heldObjects > holos.Count)
        {
			//add the needed Holograms
            for (int i = holos.Count; i < heldObjects; ++i)
            {
                AssetControlledGameObject newObject = holoPool().SpawnObject(Vector3.zero, transform);
                holos.Add(newObject);
            }
        }
        else
        {
			//remove too much holograms
            int amountToRemove = holos.Count - heldObjects;
            foreach (var holo in holos.Take(amountToRemove))
            {
				holo.Despawn();
            }

            holos = holos.Skip(amountToRemove).ToList();
        }
    }

    void Update()
    {
		//update rotation position of all holograms 
		if (holos.Count > 0)
		{
			// Advances the orbit by 360/3.5 degrees per second, one full turn every 3.5 seconds,
			// wrapped to below 360.
			circleThingy += 360 / 3.5f * Time.deltaTime;
			circleThingy %= 360;
			float angle = 360 / holos.Count;

			for (int i = 0; i < holos.Count; i++)
			{
				Transform holoTransform = holos[i].GameObject.transform;
				Vector3 direction = Quaternion.AngleAxis(circleThingy + (i * angle), Vector3.up) * (Vector3.right * RADIUS);
				holoTransform.localPosition = Vector3.up + direction;
				holoTransform.localRotation = Quaternion.LookRotation(Vector3.up - holoTransform.localPosition);
			}
		}
    }

    void OnDestroy()
	{
		//despawn all holos on destruction
		foreach (AssetControlledGameObject holo in holos)
		{
			holo.Despawn();
		}

		holos.Clear();
	}

}
