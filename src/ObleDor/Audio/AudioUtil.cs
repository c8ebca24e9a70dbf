/*
 * Converts a linear volume from 0 to 1 into mixer decibels, with silence mapped to -80 dB.
 */
using UnityEngine;

namespace ObleDor.Audio
{
    public static class AudioUtil
    {
        public static float VolumeLevelToDb(float volume)
        {
            volume = Mathf.Clamp01(volume);

            // Squaring the volume makes this 40·log10(volume). For example, 0.5 gives about -12.04
            // dB, and 0 gives negative infinity.
            float db = 20 * Mathf.Log10(volume * volume);
            if (float.IsInfinity(db))
            {
                // Replaces the infinite result from a zero volume with a finite floor.
                db = -80;
            }

            return db;
        }
    }

}
