/*
 * Captures total and available memory sizes in gigabytes from RuntimeEnvironment when an instance
 * is created.
 */
using global::System;

namespace VeltaZa.WebApp
{
    public record RuntimeEnvironmentDynamicInfo
    {
        #region .ctor
        /// <summary>
        /// The properties are filled only here, so each instance keeps these values unless they are
        /// reassigned; create a new one for current figures.
        /// </summary>
        public RuntimeEnvironmentDynamicInfo() {

            this.TotalMemorySizeGb = RuntimeEnvironment.GetTotalMemorySizeGb();
            this.AvailableMemorySizeGb = RuntimeEnvironment.GetAvailableMemorySizeGb();
        }

        #endregion

        #region Properties

        public float AvailableMemorySizeGb { get; set; }

        public float TotalMemorySizeGb { get; set; }

        #endregion
    }
}
