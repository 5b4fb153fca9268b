// Stand-in for EZ Camera Shake (EZCameraShake): the shaker moves its object each frame, from where it
// rests, by the sum of its live shakes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        internal readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
        Vector3 rest;

        void Awake()
        {
            Instance = this;
            rest = transform.localPosition;
        }

        void Update()
        {
            var offset = Vector3.zero;
            foreach (var s in shakes.ToArray())
                if (s.Advance(Time.deltaTime, out var move)) offset += move;
                else shakes.Remove(s);
            transform.localPosition = rest + offset;
        }

        /// <summary>Fades in, then out, and is then removed.</summary>
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime) =>
            Add(new CameraShakeInstance(this, magnitude, roughness) { once = true, fadeOut = fadeOutTime }, fadeInTime);

        /// <summary>Lasts until faded out.</summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime) =>
            Add(new CameraShakeInstance(this, magnitude, roughness), fadeInTime);

        CameraShakeInstance Add(CameraShakeInstance s, float fadeInTime)
        {
            s.StartFadeIn(fadeInTime);
            return s;
        }
    }

    public class CameraShakeInstance
    {
        readonly CameraShaker shaker;
        readonly float magnitude, roughness, seed = UnityEngine.Random.Range(0, 100);
        internal bool once;
        internal float fadeOut;
        float fade, fadeTime, target, tick;
        public float ScaleMagnitude = 1;
        public bool DeleteOnInactive = true;

        internal CameraShakeInstance(CameraShaker shaker, float magnitude, float roughness)
        {
            this.shaker = shaker;
            this.magnitude = magnitude;
            this.roughness = roughness;
        }

        /// <summary>Fades to full in the time given; a shake faded in is live again.</summary>
        public void StartFadeIn(float fadeInTime)
        {
            (target, fadeTime) = (1, fadeInTime);
            if (!shaker.shakes.Contains(this)) shaker.shakes.Add(this);
        }

        public void StartFadeOut(float fadeOutTime) => (target, fadeTime) = (0, fadeOutTime);

        // Moves the fade towards its target and gives this step's offset; false once the shake is over.
        internal bool Advance(float dt, out Vector3 offset)
        {
            fade = fadeTime <= 0 ? target : fade + Math.Sign(target - fade) * Math.Min(Math.Abs(target - fade), dt / fadeTime);
            if (once && target == 1 && fade >= 1) StartFadeOut(fadeOut);
            tick += dt * roughness;
            offset = new Vector3(Noise(tick + seed), Noise(tick + 2 * seed), 0) * (magnitude * fade * ScaleMagnitude);
            return fade > 0 || target > 0 || !(once || DeleteOnInactive);
        }

        // A smooth wander between -1 and 1.
        static float Noise(float t) => MathF.Sin(t) * MathF.Cos(t * 0.61f);
    }
}
