using PelreTor.Redux;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem;

internal class ListMountedVolumes
{
    public static readonly gh_eval_bhc<VolumeState, IEnumerable<Volume>> Reducer = gh_eval_bhf.eval_a<VolumeState, IEnumerable<Volume>>(
        state => state.Volumes.Where(v => v.IsReady())
    );
}
