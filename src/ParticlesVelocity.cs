/*
 * Each LateUpdate adds a random push on two axes to every particle, clamps those axes to plus or
 * minus maxVelocity and fixes the third at 5: y when yzero is set, otherwise z. A static registry
 * of instances lets EmitExtra start a temporary emission burst on every active one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
  public class ParticlesVelocity : MonoBehaviour {
   /// <summary>
   /// Every instance registers in Start and leaves when destroyed.
   /// </summary>
   public static List<ParticlesVelocity> particlesVelocities = new List<ParticlesVelocity>();

   public bool yzero;
   public ParticleSystem system;
   public ParticleSystem.Particle[] particles;
   public float maxVelocity = 3f;
   public float velocityAddPositive = 1;
   public float velocityAddNegative = 1;

   public static void EmitExtra(float time, float amt) {
       foreach(ParticlesVelocity pv in particlesVelocities) {
           try {
               if (pv.gameObject.active)
                    pv.StartCoroutine(pv.IncreaseEmissions(time, amt));
           } catch(System.Exception) {

           }
       }
   }

   public IEnumerator IncreaseEmissions(float time, float amt) {
       float oldRate = system.emission.rate.constant;
       int oldMax = system.main.maxParticles;
       var main = system.main;
       // The cast binds to amt before doubling: amt 2.7 adds 4 to the cap.
       main.maxParticles += (int)amt * 2;
       var emission = system.emission;
       emission.rateOverTime = new ParticleSystem.MinMaxCurve(emission.rate.constant + amt);
       float newRate = system.emission.rate.constant;
       float elapsed = 0;
       // Rate eases from the boosted value back to the old one: old 10, amt 20 and time 2 give 30,
       // then 20 after one second; the loop ends once the rate reaches the old value, and the
       // particle cap is restored.
       while(system.emission.rate.constant > oldRate) {
           elapsed += Time.deltaTime;
           emission.rateOverTime = Mathf.Lerp(newRate, oldRate, elapsed/time);
           yield return null;
       }
       main.maxParticles = oldMax;
   }

     void Start() {
           particlesVelocities.Add(this);
     }

     void OnDestroy() {
           particlesVelocities.Remove(this);
     }

   void LateUpdate () {
       InitializeIfNeeded();
       int count = system.GetParticles(particles);
       for (int i = 0; i < count; i++) {
           // Each push is drawn between -velocityAddNegative and velocityAddPositive per axis;
           // with yzero, x of 2.5 plus 0.8 gives 3.3, clamped to 3, and y is then set to 5.
           if (yzero)
               particles[i].velocity += new Vector3(Random.Range(-velocityAddNegative, velocityAddPositive), 0, Random.Range(-velocityAddNegative, velocityAddPositive));
           else
               particles[i].velocity += new Vector3(Random.Range(-velocityAddNegative, velocityAddPositive), Random.Range(-velocityAddNegative, velocityAddPositive), 0);
           if (yzero)
               particles[i].velocity = new Vector3(Mathf.Clamp(particles[i].velocity.x, -maxVelocity, maxVelocity), 5, Mathf.Clamp(particles[i].velocity.z, -maxVelocity, maxVelocity));
           else 
               particles[i].velocity = new Vector3(Mathf.Clamp(particles[i].velocity.x, -maxVelocity, maxVelocity), Mathf.Clamp(particles[i].velocity.y, -maxVelocity, maxVelocity), 5);
       }
       
       system.SetParticles(particles, count);
   }

   void InitializeIfNeeded() {
       if (system == null)
           system = GetComponent<ParticleSystem>();
           
       if (particles == null || particles.Length < system.main.maxParticles) {
           particles = new ParticleSystem.Particle[system.main.maxParticles];
       }
   }
}
