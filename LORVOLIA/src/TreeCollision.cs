using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;

/// <summary>
/// Breaks a tree on first trigger contact: the top falls under gravity and splinter particles
/// start.
/// </summary>
public class TreeCollision : MonoBehaviour {

    public GameObject treeTop; // The top part of the tree that falls down
    public ParticleSystem[] woodSliverPS; // A particle emitter that spits out splinters once hit
    public FixedJoint joint;
	
	void Start () 
	{
        if (woodSliverPS == null || woodSliverPS.Length == 0)
        {
            // Falls back to every child particle system, including inactive ones, and silences
            // them until the tree is hit.
            woodSliverPS = gameObject.GetComponentsInChildren<ParticleSystem>(true);
            if (woodSliverPS.Length == 0)
            {
                DebugLog.Warn("TreeCollision::Start() - Warning: Could not find any particle systems on tree '" + name + "'.");
            }
            foreach (ParticleSystem ps in woodSliverPS)
            {
                ps.enableEmission = false;
                ps.Stop();
            }
        }
	}

    /// <summary>
    /// Assumes treeTop and this object both have a rigidbody and a collider.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        // Make the tree top fall down and turn on the particle system
        treeTop.rigidbody.isKinematic = false;
        rigidbody.isKinematic = false;
        treeTop.transform.parent = null;
        treeTop.rigidbody.useGravity = true;
        // Ignoring the hitter's collisions keeps the falling pieces from knocking it about.
        Physics.IgnoreCollision(col, treeTop.collider, true);
        Physics.IgnoreCollision(col, this.collider, true);
        // Removing the joint lets the top separate; nulling it avoids destroying it again on later
        // hits.
        Destroy(joint);
        joint = null;

        foreach (ParticleSystem ps in woodSliverPS)
        {
            ps.enableEmission = true;
            ps.Play();
        }
    }
}
