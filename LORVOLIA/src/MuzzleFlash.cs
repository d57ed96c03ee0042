/*
 * Holds the flash effects of one muzzle, keyed by template ID and loaded asynchronously. LoadFX
 * marks an ID as loading and asks AssetManager for it with this object as observer. changeAsset
 * receives the object and passes it to AddFX, which parents the effect to this transform with a
 * zero local pose and stops it. The PlayFX and StopFX overloads without arguments use the muzzle
 * flash ID of the weapon given to SetWeapon. IDs of zero or below, and IDs not yet delivered, do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class MuzzleFlash : MonoBehaviour, IAssetObserver
{
    private AWeapon weapon;

    /// <summary>
    /// IDs requested but not yet delivered; these block repeated requests, and HasFX counts them as
    /// present.
    /// </summary>
    private List<int> loading = new List<int>();
    private Dictionary<int, AbstractMuzzleFlashFX> fxs = new Dictionary<int, AbstractMuzzleFlashFX>();

    public int TemplateID
    {
        get
        {
            // Without a weapon this returns -1, which PlayFX and StopFX treat as nothing to do.
            if (weapon == null)
            {
                return -1;
            }
            return weapon.projectileProps.muzzleflashID;
        }
    }

    public void PlayFX()
    {
        PlayFX(TemplateID);
    }

    public void PlayFX(int tid)
    {
        if (tid <= 0)
        {
            return;
        }
        if (fxs.ContainsKey(tid))
        {
            fxs[tid].Play();
        }
    }

    public void StopFX()
    {
        StopFX(TemplateID);
    }

    public void StopFX(int tid)
    {
        if (tid <= 0)
        {
            return;
        }
        if (fxs.ContainsKey(tid))
        {
            fxs[tid].Stop();
        }
    }

    public void StopAllFX()
    {
        foreach (AbstractMuzzleFlashFX fx in fxs.Values)
        {
            fx.Stop();
        }
    }

    public void SetWeapon(AWeapon weapon)
    {
        this.weapon = weapon;
    }

    public void LoadFX(int templateId)
    {
        CleanUp();

        if (templateId > 0 && !loading.Contains(templateId))
        {
            loading.Add(templateId);
            AssetManager.Instance.GetGameObject(templateId, this);
        }
    }

    public void CleanUp()
    {
        // The keys are copied because removing entries while enumerating the dictionary itself
        // would throw.
        List<int> keys = new List<int>(fxs.Keys);
        foreach (int key in keys)
        {
            // Effects destroyed elsewhere compare equal to null under Unity's object equality, so
            // their stale entries are dropped here.
            if (fxs[key] == null)
            {
                fxs.Remove(key);
            }
        }
    }

    public void AddFX(int id, GameObject obj)
    {
        CleanUp();
        AbstractMuzzleFlashFX fx = obj.GetComponent<AbstractMuzzleFlashFX>();
        if (fx == null)
        {
            DebugLog.Warn("Shall add a muzzleflash fx (templateid = " + id + ") which has no fx script attached");
            Destroy(obj);
            return;
        }

        // The first effect for an ID wins; a second object for the same ID is destroyed.
        if (fxs.ContainsKey(id))
        {
            DebugLog.Warn("Shall add a muzzleflash fx (templateid = " + id + ") which is already attached to this muzzle");
            Destroy(obj);
            return;
        }

        fxs.Add(id, fx);
        fx.transform.parent = transform;
        fx.transform.localPosition = Vector3.zero;
        fx.transform.localRotation = Quaternion.identity;
        fx.Stop();
    }

    public bool HasFX(int tid)
    {
        CleanUp();
        return fxs.ContainsKey(tid) || loading.Contains(tid);
    }


    public void changeAsset(int id, Object obj)
    {
        if (obj == null)
        {
            return;
        }

        // After this MuzzleFlash has been destroyed while a load was pending, Unity equality makes
        // this null, so the delivered object is destroyed instead of attached.
        if (this != null)
        {
            AddFX(id, obj as GameObject);
        }
        else
        {
            Destroy(obj);
        }
        // Clearing the ID lets a later LoadFX request it again.
        loading.Remove(id);
    }
}
