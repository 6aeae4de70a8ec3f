/*
 * Gives a star tint for a point in a looping 0–100 time cycle by blending the keyed params on
 * either side of that time, wrapping at both ends.
 */
using System;
using Tellafen.FarlandSkies.Core.DotParams;
using UnityEngine;

namespace Tellafen.FarlandSkies.LowPoly.DotParams
{
    [Serializable]
    public class StarsParam : DotParam
    {
        public Color TintColor = Color.gray;
    }

    [Serializable]
    public class StarsParamsList : SortedParamsList<StarsParam>
    {
        public StarsParam GetParamPerTime(float currentTime)
        {
            // An empty list is seeded with a gray default at time 0, so there is always one entry
            // to read.
            if (SortedParams.Count <= 0)
            {
                Debug.LogWarning("Stars params list is empty");
                SortedParams.Add(0, new StarsParam());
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
            return new StarsParam {TintColor = Color.Lerp(leftTintColor, rightTintColor, lerpValue)};
        }
    }
}
