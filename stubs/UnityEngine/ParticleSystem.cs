// Engine stand-in: UnityEngine.ParticleSystem (old API; play state and a plain particle array; nothing moves or is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public Color32 color;
            public float size;
            public float lifetime;
            public float startLifetime;
        }

        // Unity's default: a system starts playing when its object loads.
        public bool playOnAwake = true;
        [SerializeField] private bool m_EnableEmission = true;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private float m_StartSize = 1f;
        [SerializeField] private float m_StartSpeed = 5f;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private float m_PlaybackSpeed = 1f;

        // 0: not started yet (playing if playOnAwake), 1 playing, 2 paused, 3 stopped.
        private int m_State;
        private float m_Time;
        private readonly List<Particle> m_Particles = new List<Particle>();

        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        public bool isPlaying { get { return m_State == 1 || (m_State == 0 && playOnAwake); } }
        public bool isStopped { get { return m_State == 3 || (m_State == 0 && !playOnAwake); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { Each(withChildren, p => p.m_State = 1); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { Each(withChildren, p => p.m_State = 2); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => { p.m_State = 3; p.m_Time = 0f; }); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { Each(withChildren, p => p.m_Particles.Clear()); }

        // Adds count particles at the system's position with the start values.
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Velocity stays zero and startSpeed is never read here, whereas Unity gives each
                // emitted particle a velocity from the start speed and the emitter shape.
                Particle p = new Particle();
                p.position = transform.position;
                p.color = m_StartColor;
                p.size = m_StartSize;
                p.lifetime = m_StartLifetime;
                p.startLifetime = m_StartLifetime;
                m_Particles.Add(p);
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                m_Particles.Add(particles[i]);
            }
        }

        private void Each(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren)
            {
                act(this);
                return;
            }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                act(p);
            }
        }
    }
}
