/*
 * Caches each ParticleType's name by numeric value once, so AsString is a dictionary lookup rather
 * than a reflection call.
 */
using System.Collections.Generic;

namespace ZendaRa
{
    public static class ParticleTypeExtensions
    {
        private static Dictionary<int, string> particleTypesAsStrings = new Dictionary<int, string>();

        static ParticleTypeExtensions()
        {
            foreach (ParticleType particleType in System.Enum.GetValues(typeof(ParticleType)))
            {
                particleTypesAsStrings.Add((int)particleType, System.Enum.GetName(typeof(ParticleType), particleType));
            }
        }

        /// <summary>
        /// A value with no named member throws KeyNotFoundException.
        /// </summary>
        public static string AsString(this ParticleType particleType)
        {
            return particleTypesAsStrings[(int)particleType];
        }
    }
}
