/*
 * Options given to a predictor, carrying the GPU it should use. Two options are equal only when
 * their runtime types match and their Gpu values are equal under object.Equals. The hash comes
 * from Gpu alone, so equal options always hash alike.
 */
using System;

namespace VeltaZa.AI.Predictor.API
{
    public class PredictorOptionsBase : IEquatable<PredictorOptionsBase>
    {
        public PredictorOptionsBase(GpuInfo gpu)
        {
            Gpu = gpu;
        }

        /// <summary>
        /// Null when Gpu is null; otherwise the GPU's DeviceId.
        /// </summary>
        public int? GpuDeviceId => Gpu?.DeviceId;

        public GpuInfo Gpu { get; init; }

        public bool Equals(PredictorOptionsBase other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // object.Equals counts two null Gpu values as equal, and otherwise defers to Gpu's own
            // Equals.
            return object.Equals(Gpu, other.Gpu);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type check stops a derived options object from equalling a base one; the
            // typed Equals above skips this check.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((PredictorOptionsBase)obj);
        }

        public override int GetHashCode()
        {
            // A null Gpu hashes to 0, which matches two null-Gpu options comparing equal.
            return (Gpu != null)
                ? Gpu.GetHashCode()
                : 0;
        }
    }
}
