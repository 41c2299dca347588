/*
 * Each LateUpdate, after the particle system has simulated, paints every live particle with
 * ColorLerper's shared color.
 */
using UnityEngine;
  public class ParticlesColorLerper : MonoBehaviour {
   public ParticleSystem system;
   public ParticleSystem.Particle[] particles;

   void LateUpdate () {
       InitializeIfNeeded();
       int count = system.GetParticles(particles);
       for (int i = 0; i < count; i++) {
           particles[i].color = ColorLerper.currentColor;
       }
       
       system.SetParticles(particles, count);
   }

   void InitializeIfNeeded() {
       if (system == null)
           system = GetComponent<ParticleSystem>();
           
       // The buffer grows to maxParticles so GetParticles can return every live particle.
       if (particles == null || particles.Length < system.main.maxParticles) {
           particles = new ParticleSystem.Particle[system.main.maxParticles];
       }
   }
}
