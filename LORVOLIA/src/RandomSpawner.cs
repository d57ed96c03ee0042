/*
 * Once per RateOfSpawn seconds of game time, destroys the batch it made last time and instantiates
 * NumToSpawnEachTime copies of ObjectToSpawn around this object, parented to it and using its
 * rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomSpawner : MonoBehaviour {

    public GameObject Container;
    public GameObject ObjectToSpawn;
    public float RateOfSpawn= 1f;
    private float nextSpawn;

    public int NumToSpawnEachTime= 5;
    public float radius = 5f;

    List<GameObject> spawnedObjects= new List<GameObject>();
    int count;

    void Start() {
        spawnedObjects= new List<GameObject>();
    }

    void Update() {

        if(count>0) {
            return;
        }

        if(Time.time > nextSpawn) {
            nextSpawn= Time.time + RateOfSpawn;

            // cleanup previously spawned objects
            for(int i=0; i<spawnedObjects.Count; i++) {
                if(spawnedObjects[i]!=null) {
                    Destroy(spawnedObjects[i]);
                }
            }
            spawnedObjects.Clear();

            Vector3 pos;
            for(int i=0; i<NumToSpawnEachTime; i++) {
                // A point inside a sphere of the given radius whose local z is then replaced by a
                // value in -1..1, so copies land in a thin slab around the local XY plane before
                // TransformPoint places them in world space.
                pos= Random.insideUnitSphere * radius;

                pos.z= Random.Range(-1f, 1f);

                pos= transform.TransformPoint(pos);

                GameObject go= (GameObject)Instantiate(ObjectToSpawn, pos, transform.rotation);
                go.transform.parent= transform;

                spawnedObjects.Add(  go );
            }
        }
    }

}
