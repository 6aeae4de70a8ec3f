/*
 * Gives four sky gradient colors for a point in a looping 0–100 time cycle by blending the keyed
 * params on either side of that time. SkyParam holds the top, middle and bottom colors plus a
 * cloud tint, all gray by default. The list reads and seeds entries through SortedParams.
 */
using System;
using Tellafen.FarlandSkies.Core.DotParams;
using UnityEngine;

namespace Tellafen.FarlandSkies.LowPoly.DotParams
{
    [Serializable]
    public class SkyParam : DotParam
    {
        public Color TopColor = Color.gray;
        public Color MiddleColor = Color.gray;
        public Color BottomColor = Color.gray;
        public Color CloudsTint = Color.gray;
    }

    [Serializable]
    public class SkyParamsList : SortedParamsList<SkyParam>
    {
        public SkyParam GetParamPerTime(float currentTime)
        {
            // The warning fires only once, since the default key added here keeps the list
            // non-empty.
            if (SortedParams.Count <= 0)
            {
                Debug.LogWarning("Sky params list is empty");
                SortedParams.Add(0, new SkyParam());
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

            var leftTopColor = valueLeft.TopColor;
            var leftMiddleColor = valueLeft.MiddleColor;
            var leftBottomColor = valueLeft.BottomColor;
            var leftCloudsTint = valueLeft.CloudsTint;

            // Check if time is > 100
            if (paramLefIndex >= SortedParams.Count)
            {
                paramLefIndex = 0;
            }

            var keyRightTime = SortedParams.Keys[paramLefIndex];
            var valueRight = SortedParams.Values[paramLefIndex];

            var rightTopColor = valueRight.TopColor;
            var rightMiddleColor = valueRight.MiddleColor;
            var rightBottomColor = valueRight.BottomColor;
            var rightCloudsTint = valueRight.CloudsTint;

            // Calculate lerp values for Time and Color
            var diffTime = currentTime > keyLeftTime
                ? currentTime - keyLeftTime
                : currentTime + (100 - keyLeftTime);
            // diffLerp is the forward gap between the two keys: 20 after 90 gives 100 + 20 - 90 =
            // 30. One key gives 100, so the blend t is currentTime / 100, but both ends are the
            // same key.
            var diffLerp = keyLeftTime < keyRightTime
                ? keyRightTime - keyLeftTime
                : 100 + keyRightTime - keyLeftTime;
            var lerpValue = diffTime / diffLerp;

            // Lerp params and return value
            return new SkyParam
            {
                TopColor = Color.Lerp(leftTopColor, rightTopColor, lerpValue),
                MiddleColor = Color.Lerp(leftMiddleColor, rightMiddleColor, lerpValue),
                BottomColor = Color.Lerp(leftBottomColor, rightBottomColor, lerpValue),
                CloudsTint = Color.Lerp(leftCloudsTint, rightCloudsTint, lerpValue)
            };
        }
    }
}
