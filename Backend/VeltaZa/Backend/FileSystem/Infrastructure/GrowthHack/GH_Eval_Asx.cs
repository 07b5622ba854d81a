/*
 * Immutable bundle of pipeline settings: a stage array, an initial item, a link array, an item
 * array, a count and an enabled flag, each stored once and exposed by a getter. TStep must derive
 * from or implement gh_eval_et. The getters return the same array references that were passed in,
 * so callers share those arrays and can change their elements.
 */
namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    internal class PipelineSetup<TItem, TStep> where TStep : gh_eval_et
    {
        private readonly gh_eval_i2<TItem, TStep>[] _stages;
        private readonly TItem _initial;
        private readonly gh_eval_el<TStep>[] _links;
        private readonly TItem[] _items;
        /// <summary>
        /// Stored separately from Items; nothing here checks it against Items.Length.
        /// </summary>
        private readonly int _count;
        private readonly bool _isEnabled;

        public PipelineSetup(
            gh_eval_i2<TItem, TStep>[] stages,
            TItem initial,
            gh_eval_el<TStep>[] links,
            TItem[] items,
            int count,
            bool isEnabled)
        {
            _stages = stages;
            _initial = initial;
            _links = links;
            _items = items;
            _count = count;
            _isEnabled = isEnabled;
        }

        public gh_eval_i2<TItem, TStep>[] Stages
        {
            get { return _stages; }
        }

        public TItem Initial
        {
            get { return _initial; }
        }

        public gh_eval_el<TStep>[] Links
        {
            get { return _links; }
        }

        public TItem[] Items
        {
            get { return _items; }
        }

        public int Count
        {
            get { return _count; }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
        }
    }
}
