/*
 * Plays a particle effect drawn at sorting order 100 and destroys its object one second after
 * Start; Awake also collects child particle systems.
 */
using UnityEngine;
using System.Collections;

public class OneShotEffect : MonoBehaviour
{
    ParticleSystem particle;
    ParticleSystem[] subParticleList;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        // One slot per child; a child without a ParticleSystem leaves its slot null.
        subParticleList = new ParticleSystem[(transform.childCount)];
        for(int i = 0; i < subParticleList.Length; i++)
        {
            subParticleList[i] = transform.GetChild(i).GetComponent<ParticleSystem>();
        }
    }

    // Use this for initialization
    void Start()
    {
        particle.GetComponent<Renderer>().sortingOrder = 100;
        StartCoroutine("destroy");
    }

    // Update is called once per frame
    void Update ()
	{
	
	}

    IEnumerator destroy()
    {
        yield return new WaitForSeconds(1.0f);
        Destroy(gameObject);
    }

    public void particleScaling(float scale)
    {
        // Sets only the root system's start size, not the children's.
        particle.startSize = scale;
    }
}
