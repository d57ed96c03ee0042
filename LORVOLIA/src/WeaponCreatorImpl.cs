/*
 * Equips a racer with primary weapons and loads their models. CreateWeapons resolves the main
 * weapon's data, adds one weapon component per primary slot under the racer's Weapons object,
 * hands the array to the racer and starts one asynchronous model load per weapon. Each load
 * parents the model under its slot, finds the muzzle and sets up the muzzle flash, then reports
 * back, and the counter weaponsToLoad fires the caller's callback when the last one has reported.
 * Callback and counter are instance fields, so a second CreateWeapons call on the same instance
 * replaces both.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DebugLog = LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog;
using DataMapping = LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface;
	
public class WeaponCreatorImpl : IWeaponCreator
{
	private Action callback;
	
	private int weaponsToLoad;
	
	/// <summary>
	/// One pending model load per weapon; the instance is referenced through the loader's
	/// GameObjectLoaded subscription.
	/// </summary>
	private class WeaponLoader
	{
		private AWeapon weapon;
		
		private Action callback;
		
		private WeaponLoader(AWeapon weapon, int templateId, Action callback)
		{
			this.weapon = weapon;
			this.callback = callback;
			
			GameObjectLoader loader = new GameObjectLoader(templateId);
			loader.GameObjectLoaded += SetWeaponAsset;
			loader.Load();
		}
		
		public static void LoadWeapon(AWeapon weapon, int templateId, Action callback)
		{
			new WeaponLoader(weapon, templateId, callback);
		}
		
		/// <summary>
		/// Unsubscribes so the handler runs once per load. The callback runs in every branch,
		/// including a null model or a vanished slot, so a failed load still counts toward the
		/// total.
		/// </summary>
		private void SetWeaponAsset(object sender, System.EventArgs e)
		{
			((GameObjectLoader)sender).GameObjectLoaded -= SetWeaponAsset;
			
			GameObject go = ((GameObjectLoader)sender).LoadedObject;
			
			if(go != null)
			{
				// With the slot gone there is nowhere to attach the model, so it is destroyed
				// rather than left in the scene.
				if(weapon.SlotTransform == null)
				{
					DebugLog.Warn("The thing that requested a weapon model is no longer set! Possibly destroyed?");
					UnityEngine.Object.Destroy(go);
				}
				else
				{
					go.transform.parent = weapon.SlotTransform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localRotation = Quaternion.identity;
					
					// Searches the model, inactive children included, for names starting with
					// muzzle in any case; the loop doesn't stop at a match, so the last one wins,
					// e.g. Muzzle_L then Muzzle_R yields Muzzle_R.
					Transform[] childTransforms = go.GetComponentsInChildren<Transform>(true);
					for (int i = 0; i < childTransforms.Length; i++) 
					{
						if (childTransforms[i].name.ToLower().StartsWith("muzzle")) {
							weapon.MuzzleTransform = childTransforms[i];
						}
					}
					
					// Falling back to the slot gives SetupMuzzleFlash a transform to attach to.
					if(weapon.MuzzleTransform == null)
					{
						weapon.MuzzleTransform = weapon.SlotTransform;
					}
					
					SetupMuzzleFlash(weapon, true);
				}
			}
			
			callback();
		}
		
		/// <summary>
		/// Reuses a MuzzleFlash already on the muzzle transform or adds one, then loads the FX only
		/// for a positive ID not yet loaded, so repeated setup doesn't load it twice.
		/// </summary>
		private void SetupMuzzleFlash(AWeapon wRef, bool loadFx)
		{
			MuzzleFlash muzzle;
			
			if( (muzzle = wRef.MuzzleTransform.GetComponent<MuzzleFlash>()) == null )
				muzzle = wRef.MuzzleTransform.gameObject.AddComponent<MuzzleFlash>();
			
			muzzle.SetWeapon( wRef );
			
			weapon.MuzzleFlash = muzzle;
			
			if ( loadFx && wRef.projectileProps.muzzleflashID > 0 && !muzzle.HasFX( wRef.projectileProps.muzzleflashID ) )
			{
					muzzle.LoadFX( wRef.projectileProps.muzzleflashID );
			}
		}
	}
	
	public WeaponCreatorImpl()
	{
	}
	
	public void CreateWeapons (ARacerBase racer, IShipConfigInfo info, Action callback){
		this.callback = callback;
		
		PrimaryWeapons_DataMap weaponData = DataMapping.DataMapping.Instance.GetAssetDataMappingForID<PrimaryWeapons_DataMap>(info.MainWeaponID);
		List<AWeapon> weapons = AttachWeapons(racer,info,weaponData);
		LoadWeaponObjects(weaponData,weapons);
		
		// MainWeapons is replaced with the new array before CollectWeapons runs.
		racer.MainWeapons = weapons.ToArray();
		racer.CollectWeapons();
		
		if (weapons.Count == 0 && this.callback != null)
		{
			this.callback();
		}
	}



	
	/// <summary>
	/// Re-reads the weapon data from info.MainWeaponID and walks only the direct children of the
	/// racer's Weapons object. Prefixes are matched on lowercased names, e.g. PrimaryWeapon_L and
	/// primaryweapon2 each create a weapon; secondaryweapon and minelayer children only set muzzle
	/// transforms, and a later match of the same kind overwrites an earlier one.
	/// </summary>
	private List<AWeapon> AttachWeapons(ARacerBase racer, IShipConfigInfo info, PrimaryWeapons_DataMap weaponData)
	{
		weaponData = DataMapping.DataMapping.Instance.GetAssetDataMappingForID<PrimaryWeapons_DataMap>(info.MainWeaponID);
		Projectile_DataMap projectileData = DataMapping.DataMapping.Instance.GetAssetDataMappingForID<Projectile_DataMap>(weaponData.GetMunitionstyp());
		
		List<AWeapon> weapons;
		
		weapons = new List<AWeapon>( );
		
		Transform ub = GameObjectTool.FindChildRecursively( racer.gameObject, "Weapons" ).transform;
		
		// setup weapons
		foreach (Transform t in ub)
		{
			if ( t.name.ToLower().StartsWith( "primaryweapon" ) )
			{
				AWeapon weap = CreatePrimaryWeapon(racer,weaponData,projectileData); 
				// IDs follow child order, e.g. 0, 1, 2 for three primary slots.
				weap.ID = weapons.Count;
				weap.SlotTransform = t;
				weapons.Add(weap);
				
			}
			if(t.name.ToLower().StartsWith("secondaryweapon"))
			{
				racer.SecondaryWeaponMuzzle = t;
			}
			
			if(t.name.ToLower().StartsWith("minelayer"))
			{
				racer.MineLayerMuzzle = t;
			}
		}
		
		
		
		return weapons;
	}
	
	private AWeapon CreatePrimaryWeapon(ARacerBase racer,PrimaryWeapons_DataMap weaponData, Projectile_DataMap projectileData)
	{
		AWeapon weap;
		
		// Weapon kind is matched case-insensitively; an unlisted value falls through the default
		// label to single fire.
		switch (weaponData.GetWaffengattung().ToLower())
		{
		case "auto_fire" :
			weap = racer.gameObject.AddComponent<AutoFireWeapon>();
			weap.AddProjectileScript = Projectile_Bullet.AddProjectileType;
			break;
		case "shotgun_single" :
			weap = racer.gameObject.AddComponent<SingleFireShotgunWeapon>();
			weap.AddProjectileScript = Projectile_ShotPellet.AddProjectileType;
			break;
		case "beam_static" :
			weap = racer.gameObject.AddComponent<BeamWeapon>();
			weap.AddProjectileScript = Projectile_Beam.AddProjectileType;
			break;
		default :
		case "single_fire" :
			weap = racer.gameObject.AddComponent<SingleFireWeapon>();
			weap.AddProjectileScript = Projectile_Bullet.AddProjectileType;
			break;
		}
		
		// set props
		weap.shootingDelay = WeaponCreator.Cadence2Delay( weaponData.GetSchussfrequenz() );
		weap.heatPerShot = weaponData.GetTemperatursteigerung();
		weap.maxAmmunition = -1;
		
		weap.SetProjectileProperties( weaponData, projectileData );
		
		weap.isMainWeapon = true;
		
		return weap;
	}
	
	/// <summary>
	/// The counter gets the full count before any load starts, so a load that completes at once
	/// can't bring it to zero while others are still unstarted. Every weapon loads the same model,
	/// the main weapon's template.
	/// </summary>
	private void LoadWeaponObjects(PrimaryWeapons_DataMap weaponData, List<AWeapon> weapons)
	{
		weaponsToLoad = weapons.Count;
		
		foreach(AWeapon w in weapons)
		{
			WeaponLoader.LoadWeapon(w, weaponData.GetTemplateID(), WeaponLoaded );
		}
	}
	
	/// <summary>
	/// With zero primary slots this never runs; CreateWeapons then calls the callback itself.
	/// </summary>
	private void WeaponLoaded()
	{
		weaponsToLoad--;
		
		if (weaponsToLoad == 0 && callback != null)
		{
			callback();
		}
	}
}
