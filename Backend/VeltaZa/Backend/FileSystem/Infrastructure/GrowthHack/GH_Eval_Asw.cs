/*
 * Read-only wrapper holding one value, set at construction and exposed only through a getter.
 */
namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    internal sealed class ItemHolder
    {
        private readonly gh_eval_je _value;

        public ItemHolder(gh_eval_je value)
        {
            _value = value;
        }

        public gh_eval_je Value
        {
            get { return _value; }
        }
    }
}
