/*
 * Turns an ease type into a function that eases between two numbers. GetEaseFunction looks the
 * curve up once through GetCurve, then returns a closure that clamps progress to 0..1, runs the
 * curve and scales the result onto start..end. Most curves are written in their in form, and Out
 * and InOut derive the other two forms from them by mirroring and splitting.
 */
using System;
using UnityEngine;

namespace ObleDor.Math
{
    /// <summary>
    /// Easing curves. Each curve maps a value of 0..1 onto start..end, meeting both end points.
    /// </summary>
    public static class Ease
    {
        public delegate float EaseFunc(float start, float end, float value);

        public static EaseFunc GetEaseFunction(EaseType type)
        {
            Func<float, float> curve = GetCurve(type);
            // Example: QuadIn from 10 to 20 at 0.5 gives 10 + 10 * 0.25 = 12.5, and a value of 1.5
            // is clamped to 1, giving 20.
            return (start, end, value) => start + ((end - start) * curve(Mathf.Clamp01(value)));
        }

        private static Func<float, float> GetCurve(EaseType type)
        {
            switch (type)
            {
                case EaseType.Spring: return Spring;
                case EaseType.QuadIn: return Quad;
                case EaseType.QuadOut: return Out(Quad);
                case EaseType.QuadInOut: return InOut(Quad);
                case EaseType.CubicIn: return Cubic;
                case EaseType.CubicOut: return Out(Cubic);
                case EaseType.CubicInOut: return InOut(Cubic);
                case EaseType.QuartIn: return Quart;
                case EaseType.QuartOut: return Out(Quart);
                case EaseType.QuartInOut: return InOut(Quart);
                case EaseType.QuintIn: return Quint;
                case EaseType.QuintOut: return Out(Quint);
                case EaseType.QuintInOut: return InOut(Quint);
                case EaseType.ExpoIn: return Expo;
                case EaseType.ExpoOut: return Out(Expo);
                case EaseType.ExpoInOut: return InOut(Expo);
                case EaseType.SinIn: return Sin;
                case EaseType.SinOut: return Out(Sin);
                case EaseType.SinInOut: return InOut(Sin);
                case EaseType.CircIn: return Circ;
                case EaseType.CircOut: return Out(Circ);
                case EaseType.CircInOut: return InOut(Circ);
                case EaseType.ElasticIn: return Elastic;
                case EaseType.ElasticOut: return Out(Elastic);
                case EaseType.ElasticInOut: return InOut(Elastic);
                // BounceOut is written in its out form, so Out mirrors it into the in form, which
                // InOut then splits.
                case EaseType.BounceIn: return Out(BounceOut);
                case EaseType.BounceOut: return BounceOut;
                case EaseType.BounceInOut: return InOut(Out(BounceOut));
                case EaseType.BackIn: return Back;
                case EaseType.BackOut: return Out(Back);
                case EaseType.BackInOut: return InOut(Back);
                default: return t => t;
            }
        }

        // The "in" form of a curve played backwards.
        private static Func<float, float> Out(Func<float, float> curveIn)
        {
            // With Quad, 0.5 gives 1 - 0.5^2 = 0.75.
            return t => 1f - curveIn(1f - t);
        }

        // The "in" form for the first half, the "out" form for the second.
        private static Func<float, float> InOut(Func<float, float> curveIn)
        {
            // Each half runs the curve at double speed and half height: with Quad, 0.25 gives
            // 0.125 and 0.75 gives 0.875, while 0.5 takes the second branch and gives 0.5.
            return t => t < 0.5f ? curveIn(t * 2f) * 0.5f : 1f - (curveIn(2f - (t * 2f)) * 0.5f);
        }

        private static float Quad(float t) { return t * t; }

        private static float Cubic(float t) { return t * t * t; }

        private static float Quart(float t) { return t * t * t * t; }

        private static float Quint(float t) { return t * t * t * t * t; }

        /// <summary>
        /// Dividing 2^(10t) - 1 by 1023, which is 2^10 - 1, puts 0 on 0 and 1 on 1 exactly.
        /// </summary>
        private static float Expo(float t) { return (float)((System.Math.Pow(2, 10 * t) - 1) / 1023); }

        private static float Sin(float t) { return (float)(1 - System.Math.Cos(t * System.Math.PI / 2)); }

        private static float Circ(float t) { return (float)(1 - System.Math.Sqrt(1 - (t * t))); }

        // Back-and-forth swings that grow towards the end, period 0.3.
        private static float Elastic(float t)
        {
            // The formula alone is slightly off 0 at t = 0, so the guard returns exactly 0 there,
            // and ElasticOut therefore ends exactly on 1. The offset 1.075 is a quarter period
            // past 1, so at t = 1 the sine is -1 and the result is 1.
            return t <= 0f ? 0f : (float)(-System.Math.Pow(2, 10 * (t - 1)) * System.Math.Sin((t - 1.075) * 2 * System.Math.PI / 0.3));
        }

        // Pulls back first, by the usual overshoot of 1.70158.
        private static float Back(float t)
        {
            const float s = 1.70158f;
            // At 1 this is (s + 1) - s = 1. Below s / (s + 1), about 0.63, it is negative; at 0.5,
            // for example, it is about -0.088.
            return t * t * (((s + 1f) * t) - s);
        }

        // Overshoots, then wobbles and settles on the end.
        private static float Spring(float t)
        {
            // At 1 the (1 - t)^2.2 factor zeroes the sine term and the outer factor is 1, giving
            // 1; at 0 the sine is 0, giving 0.
            return (float)((System.Math.Sin(t * System.Math.PI * (0.2 + (2.5 * t * t * t))) * System.Math.Pow(1 - t, 2.2) + t) * (1 + (1.2 * (1 - t))));
        }

        // Bounces of falling height off the end, as a dropped ball.
        private static float BounceOut(float t)
        {
            const float k = 7.5625f;
            // k is 2.75^2, so each arc reaches 1 at its segment's edges. The first rises from 0,
            // and the later ones dip to 0.75, 0.9375 and 0.984375 in between; at 1, for example,
            // the last gives k * (0.125 / 2.75)^2 + 0.984375 = 1.
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return (k * t * t) + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return (k * t * t) + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return (k * t * t) + 0.984375f;
        }
    }
}
