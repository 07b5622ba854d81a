/*
 * Holds the debug, warning and error trace collections for one trace scope, along with the text
 * prefix they share. The six-argument constructor builds that prefix from three parts: the trace
 * id, the categories or target type names along the parent chain, and its own category. It then
 * passes the prefix, with depth, category, id, level and logger, to three TraceCollection
 * instances. The Has properties report whether each collection has data.
 */
using global::System;
using global::System.Collections.Generic;
using global::Microsoft.Extensions.Logging;

namespace Priravio.Diagnostics.Trace
{
    [Serializable]
    class TraceObject
    {
        #region Fields

        private string _traceId;
        private string _category;
        /// <summary>
        /// Parent scope; it is read only while building this scope's header.
        /// </summary>
        private readonly TraceObject _parent;
        private TraceCollection _debugs;
        private TraceCollection _warnings;
        private TraceCollection _errors;
        private readonly ILogger _logger;
        private readonly string _logHeader;
        private readonly object _target;

        #endregion

        #region .ctor

        /// <summary>
        /// Root scope with no category, depth 0 and no parent, so the header is just "#id#/", or
        /// empty when the id is null or empty.
        /// </summary>
        public TraceObject(string traceId) : this(traceId, null, 0, null)
        {
        }

        public TraceObject(string traceId, string category, int depth, TraceObject parent, ILogger logger = null, object target = null)
        {
            _parent = parent;
            _logger = logger;
            _target = target;

            //
            // LogHeader
            //

            this.TraceId = traceId;
            this.Category = category;
            _logHeader = "";

            if (traceId != null && traceId.Length > 0)
            {
                _logHeader += "#" + traceId + "#/";
            }

            // With id "abc", depth 2, a parent with category "Http" and no grandparent, the header
            // becomes "#abc#/<<Http>>". With no parent, the depth number is written instead, as
            // "<<2>>/".
            if (depth > 0) {

                TraceObject tmp = parent;
                if (tmp != null)
                {
                    _logHeader += "<<";
                    while (tmp != null)
                    {
                        // A parent with no category falls back to its target's type name. That
                        // name is skipped when the parent's target is this scope's own target
                        // object, and a parent with neither adds nothing.
                        if (tmp.Category != null)
                        {
                            _logHeader += tmp.Category + ">";
                        }
                        else if (tmp._target != null && tmp._target != _target)
                        {
                            _logHeader += tmp._target.GetType().Name + ">";
                        }
                        tmp = tmp._parent;
                    }
                    _logHeader += ">";
                }
                else
                {
                    _logHeader += $"<<{depth}>>/";
                }
            }

            // The scope's own category comes last, so category "Db" extends the example above to
            // "#abc#/<<Http>>@Db/".
            if (category != null)
            {
                _logHeader += "@" + category + "/";
            }

            //
            // Traces
            //

            this.Debugs = new TraceCollection(depth, category, traceId, TraceLevel.Debug, _logHeader, logger);
            // As with Debugs above, each collection receives the finished header, so these calls
            // must stay after it is built; the readonly field cannot change later.
            this.Errors = new TraceCollection(depth, category, traceId, TraceLevel.Error, _logHeader, logger);
            this.Warnings = new TraceCollection(depth, category, traceId, TraceLevel.Warning, _logHeader, logger);

        }
        #endregion

        #region Properties

        public string TraceId
        {
            get { return _traceId; }
            set { _traceId = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public TraceCollection Debugs
        {
            get { return _debugs; }
            set { _debugs = value; }
        }

        public TraceCollection Warnings
        {
            get { return _warnings; }
            set { _warnings = value; }
        }

        public TraceCollection Errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        /// <summary>
        /// Each Has property is false when its collection has no data, and also when the collection
        /// is null, which the public setters allow.
        /// </summary>
        public bool HasWarning
        {
            get { return Warnings?.HasData == true; }
        }

        public bool HasErrors
        {
            get { return Errors?.HasData == true; }
        }

        public bool HasDebuggings
        {
            get { return Debugs?.HasData == true; }
        }

        #endregion

    }
}
