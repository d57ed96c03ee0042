/*
 * Controls one dropped object for a Dropper match. Once lifeTime seconds have passed, it asks the
 * match to explode at its position and then despawns. If a collider tagged Racer enters first and
 * the match reports a hit, it despawns early. Init has to run before Update, because it sets the
 * match and the start time.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Assets;

public class DropBehaviour : MonoBehaviour {

    AssetControlledGameObject acgo;
    float lifeTime;
    float startTime;

    Dropper match;

    public void Init(Dropper match, AssetControlledGameObject acgo, float lifeTime) {
        this.match = match;
        this.acgo = acgo;
        this.lifeTime = lifeTime;

        this.startTime = Time.time;
    }

    void Update() {
        // With a start time of 10 and a lifetime of 5, the explosion fires on the first frame at
        // or after time 15.
        if (startTime >= 0.0f && startTime + lifeTime <= Time.time) {
            match.TriggerExplosion(this.transform);
            Despawn();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag.Equals("Racer")) {
            if (match.HitTarget(other.gameObject)) {
                Despawn();
            }
        }
    }

    public void Despawn() {
        // Setting startTime to -1 makes Update's check fail, so no explosion can fire after a
        // despawn.
        startTime = -1;
        acgo.Despawn();
    }
}
