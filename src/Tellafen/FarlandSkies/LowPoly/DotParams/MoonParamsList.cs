/*
 * Holds moon tint, light color and intensity keyed over a looping 0–100 time cycle.
 * GetParamPerTime blends the key before and after a given time, wrapping across the cycle's ends.
 * It uses the Count, Keys, Values, Add and FindIndexPerTime it inherits.
 */
using System;
using Tellafen.FarlandSkies.Core.DotParams;
using UnityEngine;

namespace Tellafen.FarlandSkies.LowPoly.DotParams
{
    [Serializable]
    public class MoonParam
    {
        public float Time;
        public Color TintColor = Color.gray;
        public Color LightColor = Color.gray;
        /// <summary>
        /// Range limits the inspector slider to 0 through 8.
        /// </summary>
        [Range(0, 8)] public float LightIntencity = 1f;
    }

    public class MoonParamsList : DotParamsList<MoonParam> 
    {
        /// <summary>
        /// capacity is only passed to the base list.
        /// </summary>
        public MoonParamsList (int capacity) : base (capacity) { }

        public MoonParam GetParamPerTime(float currentTime)
        {
            if (Count <= 0)
            {
                Debug.LogWarning("Moon params list is empty");
                // Seeding a default key keeps the indexing below valid and stops the warning from
                // repeating.
                Add(0, new MoonParam());
            }

            // Find param index by time
            var paramLefIndex = FindIndexPerTime(currentTime);

            // Check if time is < 0
            if (paramLefIndex < 1)
            {
                paramLefIndex = Count;
            }

            var keyLeftTime = Keys[paramLefIndex - 1];
            var valueLeft = Values[paramLefIndex - 1];

            var leftTintColor = valueLeft.TintColor;
            var leftLightColor = valueLeft.LightColor;
            var leftLightIntensity = valueLeft.LightIntencity;

            // Check if time is > 100
            if (paramLefIndex >= Count)
            {
                paramLefIndex = 0;
            }

            var keyRightTime = Keys[paramLefIndex];
            var valueRight = Values[paramLefIndex];

            var rightTintColor = valueRight.TintColor;
            var rightLightColor = valueRight.LightColor;
            var rightLightIntensity = valueRight.LightIntencity;

            // Calculate lerp values for Time and Color
            var diffTime = currentTime > keyLeftTime
                ? currentTime - keyLeftTime
                : currentTime + (100 - keyLeftTime);
            var diffLerp = keyLeftTime < keyRightTime
                ? keyRightTime - keyLeftTime
                : 100 + keyRightTime - keyLeftTime;
            var lerpValue = diffTime / diffLerp;

            // Lerp params and return value
            return new MoonParam
            {
                TintColor = Color.Lerp(leftTintColor, rightTintColor, lerpValue),
                LightColor = Color.Lerp(leftLightColor, rightLightColor, lerpValue),
                LightIntencity = Mathf.Lerp(leftLightIntensity, rightLightIntensity, lerpValue),
            };
        }
    }
}
