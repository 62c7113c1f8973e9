using UnityEngine;

public class ClearCoinEffect : MonoBehaviour {

    ParticleSystem particle;
    ParticleSystem.Particle[] particles;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
   
	}

    /// <summary>
    /// The emission rate equals the maximum count, so the full count is emitted in about one
    /// second.
    /// </summary>
    public void setParticleCount(int count){
        particle.maxParticles = count;
        particle.emissionRate = count;
        particles = new ParticleSystem.Particle[particle.maxParticles];
    }
}
