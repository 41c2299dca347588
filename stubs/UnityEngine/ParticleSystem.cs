// Plain stand-in for the Unity engine: a particle system that emits at its rate up to
// maxParticles; particles move by their velocity and die after their lifetime. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

  public class ParticleSystem : Behaviour {
   public struct Particle {
       public Vector3 position;
       public Vector3 velocity;
       public Color color;
       public float remainingLifetime;
   }

   public struct MinMaxCurve {
       public float constant;

       public MinMaxCurve(float constant) {
           this.constant = constant;
       }

       public static implicit operator MinMaxCurve(float constant) {
           return new MinMaxCurve(constant);
       }
   }

   /// <summary>
   /// A handle that writes through to its system, as Unity's modules do.
   /// </summary>
   public struct MainModule {
       internal ParticleSystem system;
       public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
   }

   public struct EmissionModule {
       internal ParticleSystem system;
       public MinMaxCurve rateOverTime { get { return system.rate; } set { system.rate = value.constant; } }
       public MinMaxCurve rate { get { return rateOverTime; } set { rateOverTime = value; } }
   }

   int maxParticles = 1000;
   float rate = 10;
   float lifetime = 5;
   float due;
   [NonSerialized] List<Particle> particles = new List<Particle>();

   public MainModule main { get { return new MainModule { system = this }; } }
   public EmissionModule emission { get { return new EmissionModule { system = this }; } }

   void Update() {
       // New particles start at the system's position with zero velocity. Unity gives each one a
       // start speed in a direction taken from the emission shape.
       for (due += rate * Time.deltaTime; due >= 1; due--) {
           if (particles.Count < maxParticles)
               particles.Add(new Particle { position = transform.position, remainingLifetime = lifetime });
       }
       for (int i = 0; i < particles.Count; i++) {
           Particle particle = particles[i];
           particle.position += particle.velocity * Time.deltaTime;
           particle.remainingLifetime -= Time.deltaTime;
           particles[i] = particle;
       }
       particles.RemoveAll(p => p.remainingLifetime <= 0);
   }

   public int GetParticles(Particle[] buffer) {
       int count = Math.Min(buffer.Length, particles.Count);
       particles.CopyTo(0, buffer, 0, count);
       return count;
   }

   public void SetParticles(Particle[] buffer, int size) {
       particles = buffer.Take(size).ToList();
   }
  }
