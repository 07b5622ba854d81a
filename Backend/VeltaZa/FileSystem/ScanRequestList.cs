/*
 * Holds a set of scan requests and splits them by filter type into include and exclude arrays,
 * while keeping the full array for serialization. The constructors accept old-format requests
 * (converted field by field, including IndexType), a mixed array, or arrays that are already
 * split. FilterBySearch builds a new list of the requests whose directory matches a pattern.
 */
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Serialization;
using VeltaZa.FileSystem.Interface;

namespace VeltaZa.FileSystem
{
    /// <summary>
    /// 扫描请求列表
    /// </summary>
    [DebuggerDisplay("Includes = {Includes}, Excludes = {Excludes}")]
    class ScanRequestList
    {
        private readonly ScanRequest[]? _requests;

        public ScanRequestList(ScanRequestOld[]? requests)
            : this(requests?.Select(p => new ScanRequest(p.SourceId, p.Directory, p.FilterType) { IndexType = p.IndexType }).ToArray())
        { }
        public ScanRequestList(ScanRequest[]? requests)
        {
            _requests = requests;
            // A request whose FilterType is neither Include nor Exclude stays in Requests but
            // appears in neither array; null input leaves all three null.
            Includes = requests?.Where(p => p.FilterType == ScanFilterType.Include).ToArray();
            Excludes = requests?.Where(p => p.FilterType == ScanFilterType.Exclude).ToArray();
        }

        public ScanRequestList(ScanRequest[] includes, ScanRequest[]? excludes)
        {
            // The combined array lists includes first, then excludes: includes [A] and excludes
            // [B] give [A, B]; with null excludes it is the includes array itself.
            if (excludes is null)
                _requests = includes;
            else if (includes is not null)
                _requests = includes.Concat(excludes).ToArray();
            else
                _requests = excludes;
            Includes = includes;
            Excludes = excludes;
        }

        /// <summary>
        /// 全部请求
        /// </summary>
        [JsonPropertyName("Includes")]
        public ScanRequest[]? Requests
        {
            // Only this full array is serialized, under the name "Includes"; the split arrays are
            // ignored.
            get => _requests;
        }

        /// <summary>
        /// 包含的全部目录扫描请求
        /// </summary>
        [JsonIgnore]
        public ScanRequest[]? Includes
        {
            get;
            set;
        }

        /// <summary>
        /// 排除的全部目录扫描请求
        /// </summary>
        [JsonIgnore]
        public ScanRequest[]? Excludes
        {
            get;
            set;
        }

        public ScanRequestList? FilterBySearch(string search)
        {
            if (_requests != null)
                return new ScanRequestList(_requests.Where(p => WildcardHelper.IsMatch(search, p.Directory)).ToArray());
            return null;
        }
    }
}
