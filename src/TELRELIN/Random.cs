namespace TELRELIN
{
    /// <summary>
    /// Seeded random generator (SplitMix64). A battle is replayed from its seed, so the numbers
    /// depend only on the seed and the order of the calls, on every platform.
    /// </summary>
    public class Random
    {
        private ulong m_State;

        public Random(int seed)
        {
            m_State = (ulong)(uint)seed;
        }

        /// <summary>Next 32 random bits.</summary>
        public uint NextUInt()
        {
            m_State += 0x9E3779B97F4A7C15ul;
            ulong z = m_State;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9ul;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBul;
            return (uint)((z ^ (z >> 31)) >> 32);
        }

        /// <summary>0 &lt;= result &lt; max; 0 when max &lt;= 0.</summary>
        public int GetRandomInt(int max)
        {
            if (max <= 0)
                return 0;
            return (int)(((ulong)NextUInt() * (ulong)max) >> 32);
        }

        /// <summary>min &lt;= result &lt;= max (both ends included).</summary>
        public int GetRandomInt(int min, int max)
        {
            if (max <= min)
                return min;
            ulong range = (ulong)((long)max - min + 1);
            return (int)(min + (long)(((ulong)NextUInt() * range) >> 32));
        }

        /// <summary>min &lt;= result &lt; max.</summary>
        public float GetRandomFloat(float min, float max)
        {
            return min + (max - min) * ((NextUInt() >> 8) / 16777216f);
        }

        /// <summary>True with a chance of percent out of 100.</summary>
        public bool Prob100(int percent)
        {
            return GetRandomInt(100) < percent;
        }

        /// <summary>Picks an index with a chance proportional to its weight.</summary>
        public int CumulativeDistribution(int[] probs)
        {
            int total = 0;
            foreach (int prob in probs)
                total += prob;
            return CumulativeDistribution(probs, total, null);
        }

        /// <summary>
        /// Draws r in [0, total) and returns the first index whose cumulative weight passes r;
        /// func (default: cumulative + prob) builds the cumulative weight. Returns -1 when the
        /// weights end before r, e.g. when they sum to less than total.
        /// </summary>
        public int CumulativeDistribution(int[] probs, int total, Utility.CumulativeFunc func)
        {
            int r = GetRandomInt(total);
            int cumulative = 0;
            for (int i = 0; i < probs.Length; ++i)
            {
                cumulative = (func != null) ? func(cumulative, i, probs[i]) : cumulative + probs[i];
                if (r < cumulative)
                    return i;
            }
            return -1;
        }
    }
}
