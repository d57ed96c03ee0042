/*
 * Lock-on missile pickup that cannot be dropped unless the drop is forced.
 */
using UnityEngine;

public class BTBombPickup : LockonMissileWeaponPickup {

    public BTBombPickup(int id, int tier) : base(id, tier) {
    
    }

    public override bool CanBeDropped {
        get {
            return false;
        }
    }
}
