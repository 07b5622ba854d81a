/*
 * Holds one shared selector that maps a VolumeState to the volumes in it whose IsReady() returns
 * true.
 */
using PelreTor.Redux;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem;

internal class ListMountedVolumes
{
    public static readonly IStateSelector<VolumeState, IEnumerable<Volume>> Reducer = SelectorFactory.Create<VolumeState, IEnumerable<Volume>>(
        state => state.Volumes.Where(v => v.IsReady())
    );
}
