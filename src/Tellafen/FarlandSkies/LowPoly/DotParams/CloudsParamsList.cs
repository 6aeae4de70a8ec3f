/*
 * Gives a cloud tint for a point in a looping 0–100 time cycle by blending the nearest keyed
 * params before and after that time.
 */
using System;
using Tellafen.FarlandSkies.Core.DotParams;
using UnityEngine;

namespace Tellafen.FarlandSkies.LowPoly.DotParams
{
    [Serializable]
    public class CloudsParamsList : SortedParamsList<CloudsParam>
    {
        public CloudsParam GetParamPerTime(float currentTime)
        {
            // An empty list gets a default entry at time 0, so later calls find one and log no
            // warning.
            if (SortedParams.Count <= 0)
            {
                Debug.LogWarning("Clouds params list is empty");
                SortedParams.Add(0,new CloudsParam());
            }

            // Find param index by time
            var paramLefIndex = SortedParams.FindIndexPerTime(currentTime);

            // Check if time is < 0
            if (paramLefIndex < 1)
            {
                paramLefIndex = SortedParams.Count;
            }

            var keyLeftTime = SortedParams.Keys[paramLefIndex - 1];
            var valueLeft = SortedParams.Values[paramLefIndex - 1];

            var leftTintColor = valueLeft.TintColor;

            // Check if time is > 100
            if (paramLefIndex >= SortedParams.Count)
            {
                paramLefIndex = 0;
            }

            var keyRightTime = SortedParams.Keys[paramLefIndex];
            var valueRight = SortedParams.Values[paramLefIndex];

            var rightTintColor = valueRight.TintColor;

            // Calculate lerp values for Time and Color
            var diffTime = currentTime > keyLeftTime
                ? currentTime - keyLeftTime
                : currentTime + (100 - keyLeftTime);
            var diffLerp = keyLeftTime < keyRightTime
                ? keyRightTime - keyLeftTime
                : 100 + keyRightTime - keyLeftTime;
            var lerpValue = diffTime / diffLerp;

            // Lerp params and return value
            return new CloudsParam {TintColor = Color.Lerp(leftTintColor, rightTintColor, lerpValue)};
        }
    }
}
