/*
 * Pulls each particle of the attached ParticleSystem toward targetPos once it has lived longer
 * than eventStartTime, and moves one spawned copy of test along with it. setParticleCount sizes
 * the particle buffer and testList together, so slot i in both arrays is the same particle.
 * LateUpdate then reads the particles, moves them and writes them back each frame.
 */
using UnityEngine;

public class BonusCoinEffect : MonoBehaviour {
  private static BonusCoinEffect _bonusCoinEffect;

  private ParticleSystem particleSystem;
  private ParticleSystem.Particle[] particles;

  public GameObject test;
  private GameObject[] testList;

  public GameObject target;
  public Vector3 targetPos;

  public float eventStartTime;
  public float speed;

  public System.Action action;

  void Awake() {
    _bonusCoinEffect = this;
    particleSystem = GetComponent<ParticleSystem>();
  }

  void Start() {
    setParticleCount( 30 );
  }

  void Update() {

  }

  public void setParticleCount( int count ) {
    particleSystem.maxParticles = count;
    particleSystem.emissionRate = count;
    particles = new ParticleSystem.Particle[particleSystem.maxParticles];
    testList = new GameObject[ particles.Length ];
    for( int i=0; i<testList.Length; ++i ) {
      testList[ i ] = Instantiate( test ) as GameObject;
    }
  }

	//Particle等、レベルオブジェクトの移動はupdateよりもlateupdateで行うべき
  void LateUpdate() {
    int particleCount = particleSystem.GetParticles( particles );
    for( int i = 0; i < particleCount; i++ ) {
      // A particle's age is startLifetime minus its remaining lifetime. With eventStartTime 0.5, a
      // particle 0.6 s old stops drifting and starts homing.
      if( particles[ i ].startLifetime - particles[ i ].lifetime > eventStartTime ) {
        particles[ i ].velocity = Vector3.zero;
        particles[ i ].position = Vector3.Slerp( particles[ i ].position, targetPos, speed * Time.deltaTime );
        testList[ i ].transform.position = particles[ i ].position;
      }
    }
    particleSystem.SetParticles( particles, particleCount );
  }

  void OnDestroy() {
    if( action != null ) {
      action();
    }
    _bonusCoinEffect = null;
  }

}
