// Stand-in for the sky asset's core DotParams types: keyframes on the 0-100 day cycle, the sorted
// list they are kept in, and the clouds keyframe.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tellafen.FarlandSkies.Core.DotParams
{
    // A keyframe at Time on the 0-100 cycle
    [Serializable]
    public class DotParam
    {
        public float Time;
    }

    // Keyframes sorted by time
    public class DotParamsList<T> : SortedList<float, T>
    {
        public DotParamsList(int capacity) : base(capacity) { }

        // Index of the first key at or after time: Count when every key is before it
        public int FindIndexPerTime(float time)
        {
            int lo = 0, hi = Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (Keys[mid] < time)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }
    }

    // The keyframes as the inspector lists them; SortedParams sorts them by Time on first use
    [Serializable]
    public class SortedParamsList<T> where T : DotParam
    {
        public List<T> Params = new List<T>();
        DotParamsList<T> sortedParams;

        protected DotParamsList<T> SortedParams
        {
            get
            {
                if (sortedParams == null)
                {
                    sortedParams = new DotParamsList<T>(Params.Count);
                    foreach (T p in Params)
                        sortedParams[p.Time] = p;
                }
                return sortedParams;
            }
        }
    }

    [Serializable]
    public class CloudsParam : DotParam
    {
        public Color TintColor = Color.gray;
    }
}
