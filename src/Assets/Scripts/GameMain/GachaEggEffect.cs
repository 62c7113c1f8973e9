/*
 * Each LateUpdate reads the live particles into a buffer that Start sized to the system's
 * maxParticles. It sets each particle's rotation axis to its direction of travel with zero
 * rotation, then writes back as many particles as were read.
 */
using UnityEngine;

public class GachaEggEffect : MonoBehaviour {

    ParticleSystem.Particle[] particles;
    private int count;
	// Use this for initialization
	void Start () {
        particles = new ParticleSystem.Particle[GetComponent<ParticleSystem>().maxParticles];
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void LateUpdate()
    {
        count = GetComponent<ParticleSystem>().GetParticles(particles);

        for (int i = 0; i < count; i++)
        {
            particles[i].axisOfRotation = particles[i].velocity.normalized;
            particles[i].rotation = 0;
        }

        GetComponent<ParticleSystem>().SetParticles(particles, count);
    }
}
