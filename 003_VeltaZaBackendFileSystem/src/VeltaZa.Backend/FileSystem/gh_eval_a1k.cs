using Priravio.Redux;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem;

internal class ListMountedVolumes
{
    public static readonly Reducer<VolumeState, IEnumerable<Volume>> Reducer = Reducers.CreateReducer<VolumeState, IEnumerable<Volume>>(
        state => state.Volumes.Where(v => v.IsMounted)
    );
}
