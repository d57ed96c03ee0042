/*
 * Bends a fixed set of particles into a wavering line from this object to a target, placing each
 * particle by hand instead of letting the particle system move them. Start emits all particles
 * once and turns emission off. Update then rewrites their positions with noise every frame and
 * moves the optional end object to the last particle.
 */
using UnityEngine;

public class LightningBoltWithParticleSystem : MonoBehaviour {
    public int zigs = 100;
    public float speed = 1f;
    public float scale = 1f;
    public Transform target;
	public GameObject endObject;

    private int size;
    private Perlin noise;
    private float oneOverZigs;
    private ParticleSystem.Particle[] particles;

    public void Start(){
        oneOverZigs = 1f/zigs;
        particles = new ParticleSystem.Particle[zigs];
        particleSystem.Emit(zigs);
        particleSystem.enableEmission = false;
        // size is how many particles the system actually returned, which can be fewer than zigs,
        // so the loop and SetParticles use size.
        size = particleSystem.GetParticles(particles);
    }

    private void Update(){
        if (target == null){
            return;
        }

        if (noise == null){
            noise = new Perlin();
        }

        float timex = Time.time*speed*0.1365143f;
        float timey = Time.time*speed*1.21688f;
        float timez = Time.time*speed*2.5564f;
        for (int i=0;i<size;i++){
            // Particle i sits at fraction i/zigs of the way, so with zigs 100 the last particle is
            // at 0.99, just short of the target.
            var position = Vector3.Lerp(transform.position, target.position, oneOverZigs*i);

            Vector3 offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z),
                                         noise.Noise(timey + position.x, timey + position.y, timey + position.z),
                                         noise.Noise(timez + position.x, timez + position.y, timez + position.z));
            // The offset grows with i, so the bolt stays pinned at this end and wanders most near
            // the target.
            position += (offset* scale*((float)i*oneOverZigs));

            particles[i].position = position;
            particles[i].color = Color.white;
        }

        particleSystem.SetParticles(particles, size);

        // Keep the end alway close to target position
	    if(particleSystem.particleCount >= 2 && endObject) {
			endObject.transform.position = particles[size-1].position;
		}
    }
}
