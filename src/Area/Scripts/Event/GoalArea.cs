/*
 * Handles the goal zone. Entering it as the Player shows a bonus box. When the box's animation
 * event fires, a coin callback runs and particles play. After eventStartTime seconds the end
 * callback runs. setGoalBonusEffectTarget must supply both callbacks before the box event fires,
 * because they are invoked without null checks. The live instance is exposed through the static
 * _goalArea, which OnDestroy clears.
 */
using UnityEngine;
using System.Collections;

public class GoalArea : MonoBehaviour
{
    static public GoalArea _goalArea;

    public GameObject bonusBoxObj;
    public GameObject particleObj;
    public ParticleSystem particleSystem;

    ParticleSystem.Particle[] particles;

    Vector3 targetPos;

    public float eventStartTime;
    public float speed;

    System.Action coinCountAction;
    System.Action endAction;

    public AnimationEvent openBoxEvent;

    void Awake()
    {
        _goalArea = this;

        // Sets both the particle cap and the per-second emission to 20, and sizes the read buffer
        // to match.
        setParticleCount(20);
    }

    public void setParticleCount(int count)
    {
        particleSystem.maxParticles = count;
        particleSystem.emissionRate = count;

        particles = new ParticleSystem.Particle[particleSystem.maxParticles];
    }

    void Start()
    {
        // Registers boxEndEvent so it runs when the box animation reaches its event.
        openBoxEvent.setEvent(boxEndEvent);
    }

    void Update()
    {

    }

    void LateUpdate()
    {
        if (particleObj.activeSelf)
        {
            // GetParticles fills the buffer and returns how many are alive. SetParticles writes
            // back just that many each frame while the effect is shown.
            int liveCount = particleSystem.GetParticles(particles);

            particleSystem.SetParticles(particles, liveCount);
        }
    }

    public void setGoalBonusEffectTarget(Vector3 targetPos, System.Action coinCountActionIn, System.Action endAction)
    {
        this.targetPos = targetPos;
        this.coinCountAction = coinCountActionIn;
        this.endAction = endAction;
    }

    void OnTriggerEnter(Collider collisionInfo)
    {
        if (collisionInfo.tag == "Player")
        {
            bonusBoxObj.SetActive(true);
        }
    }

    public void boxEndEvent()
    {
        coinCountAction();

        particleObj.SetActive(true);
        particleSystem.Play();
        // The coroutine is started by name, so renaming coinCountUpEvent stops it from running.
        StartCoroutine("coinCountUpEvent");
    }

    IEnumerator coinCountUpEvent()
    {
        yield return new WaitForSeconds(eventStartTime);

        endAction();
    }

    void OnDestroy()
    {
        if (_goalArea != null)
        {
            _goalArea = null;
        }
    }
}
