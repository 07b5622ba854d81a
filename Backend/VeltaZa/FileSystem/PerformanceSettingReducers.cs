/*
 * Supplies no reducer handlers for PerformanceSettingState, because the iterator yields nothing
 * and enumeration gives an empty sequence.
 */
using System.Collections.Generic;
using VeltaZa.Ddd.BasicLibrary.Vmd.Setting;

namespace VeltaZa.FileSystem
{
    internal class PerformanceSettingReducers : ReducerBase<PerformanceSettingState>
    {
        public override IEnumerable<ReducerHandler<PerformanceSettingState>> GetReducers()
        {
            yield break;
        }
    }
}
