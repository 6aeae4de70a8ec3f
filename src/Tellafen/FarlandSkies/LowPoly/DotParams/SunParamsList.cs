/*
 * Holds sun tint, light color and intensity keyed over a looping 0–100 time cycle. GetParamPerTime
 * blends the keys before and after a time, wrapping across the cycle's ends. It uses the Count,
 * Keys, Values, Add and FindIndexPerTime it inherits.
 */
using System;
using Tellafen.FarlandSkies.Core.DotParams;
using UnityEngine;

namespace Tellafen.FarlandSkies.LowPoly.DotParams
{
    [Serializable]
    public class SunParam
    {
        public float Time;
        public Color TintColor = Color.gray;
        public Color LightColor = Color.gray;
        /// <summary>
        /// Range limits the inspector slider to 0 through 8.
        /// </summary>
        [Range(0, 8)] public float LightIntencity = 1f;
    }

    public class SunParamsList : DotParamsList<SunParam>
    {
        /// <summary>
        /// capacity is only passed to the base list.
        /// </summary>
        public SunParamsList(int capacity) : base(capacity) { }

        public SunParam GetParamPerTime(float currentTime)
        {
            if (Count <= 0)
            {
                Debug.LogWarning("Sun params list is empty");
                // A default key at 0 means an empty list still yields a value and the warning logs
                // once.
                Add(0, new SunParam());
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
            return new SunParam
            {
                TintColor = Color.Lerp(leftTintColor, rightTintColor, lerpValue),
                LightColor = Color.Lerp(leftLightColor, rightLightColor, lerpValue),
                LightIntencity = Mathf.Lerp(leftLightIntensity, rightLightIntensity, lerpValue)
            };
        }
    }
}
