/*
 * Pairs the requested page with a string-keyed map of skip-count states, presized for five
 * entries.
 */
using System.Collections.Generic;

namespace Priravio.Collections.Pagination {
    [ClientModel]
    internal class PageResult {
        public required PageRequest Pagination { get; set; }
        public Dictionary<string, StateBase> States { get; set; } = new(5);
    }
}
