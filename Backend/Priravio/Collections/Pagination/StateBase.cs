/*
 * Holds one skip count, set through the property or the constructor; the parameterless constructor
 * leaves it at zero.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace Priravio.Collections.Pagination {
    [ClientModel]
    internal class StateBase : IHasSkipCount {
        public StateBase() {
        }
        public StateBase(int skipCount) {
            SkipCount = skipCount;
        }
        public int SkipCount { get; set; }
    }
}
