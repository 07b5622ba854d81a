/*
 * Collects trace items for one trace, optionally sends each one to a logger at the collection's
 * level, and keeps the newest items in memory. Every Add overload builds a TraceItem and passes it
 * to Add(TraceItem), which formats the log line, logs it and stores the item. Storage starts as a
 * growing list. Once the list passes maxCapacity, its items move into a queue that drops its
 * oldest item for each new one, so Items and HasData read whichever store is in use.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Priravio.Diagnostics.Trace
{
    [Serializable]
    class TraceCollection
    {
        protected readonly ILogger logger;
        protected TraceLevel level;
        protected List<TraceItem> items;
        /// <summary>
        /// Counts items appended to the list. It stops advancing once the queue takes over, while
        /// actualCount counts every Add.
        /// </summary>
        protected int count;
        protected int actualCount;
        protected int maxCapacity;
        protected string traceId;
        protected int logCount;
        protected string category;

        private readonly string _logHeader;

        private int _hierarchy;

        /// <summary>
        /// When this is non-null the collection is in fixed-size mode: items is null and this queue
        /// holds the newest entries, oldest first.
        /// </summary>
        private Queue<TraceItem> outOfCapacity;

        private Type wrapperType;

        /// <summary>
        /// Leaves logger null, so Add only stores items, with capacity set to 20.
        /// </summary>
        public TraceCollection()
        {
            this.maxCapacity = 20;
        }

        public TraceCollection(
            int hierarchy,
            string category,
            string traceId,
            TraceLevel level,
            string logHeader = null,
            ILogger logger = null,
            int capacity = 20)
        {
            this.traceId = traceId;
            this.category = category;
            this.Hierarchy = hierarchy;
            this.maxCapacity = capacity;
            this.logger = logger;
            this.level = level;
            this._logHeader = logHeader;
        }

        public int Hierarchy
        {
            get => this._hierarchy;
            set => this._hierarchy = value;
        }

        public int LogCount => this.logCount;

        public string TraceId
        {
            get => this.traceId;
            set => this.traceId = value;
        }

        public string Category
        {
            get => this.category;
            set => this.category = value;
        }

        public TraceLevel Level
        {
            get => this.level;
            set => this.level = value;
        }

        public IList<TraceItem> Items
        {
            get
            {
                // In queue mode this returns a copied snapshot. Otherwise it returns the list
                // itself, which is still null before the first Add.
                if (this.outOfCapacity != null)
                {
                    return this.outOfCapacity.ToArray();
                }

                return this.items;
            }
        }

        public int Count => this.count;

        public bool HasData => this.items is { Count: not 0 } || this.outOfCapacity is { Count: not 0 };

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(string text)
        {
            this.Add(new TraceItem(text));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(Exception ex)
        {
            this.Add(new TraceItem(ex));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(string text, Exception ex)
        {
            this.Add(new TraceItem(text, ex, null));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(string text, Exception ex, string info)
        {
            this.Add(new TraceItem(text, ex, info));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddEntry(TraceEntry entry)
        {
            this.Add(new TraceItem(entry.Message, entry.Exception, entry.Details));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(TraceItem item)
        {
            var exception = item.exception;
            // An item with no text falls back to its exception's message, which is null when there
            // is no exception.
            var text = string.IsNullOrEmpty(item.text) ? exception?.Message : item.text;

            string logData;

            // For example, header "H", info "db" and text "x" give "H [db] x". Without info the
            // result is "H x".
            if (item.info != null)
            {
                logData = $"{this._logHeader} [{item.info}] {text}";
            }
            else
            {
                logData = this._logHeader + " " + text;
            }

            if (this.logger != null)
            {
                // This is counted before the level switch, so a level outside these four cases
                // still increments logCount without writing anything.
                this.logCount++;

                switch (this.level)
                {
                    case TraceLevel.Info:
                        this.logger.LogInformation(exception, logData);
                        break;
                    case TraceLevel.Debug:
                        this.logger.LogDebug(exception, logData);
                        break;
                    case TraceLevel.Warning:
                        this.logger.LogWarning(exception, logData);
                        break;
                    case TraceLevel.Error:
                        this.logger.LogError(exception, logData);
                        break;
                }
            }

            // Each later Add drops the oldest item, so the queue length stays fixed.
            if (this.outOfCapacity != null)
            {
                this.outOfCapacity.Dequeue();
                this.outOfCapacity.Enqueue(item);
            }
            else if (this.maxCapacity > 0 && this.count > this.maxCapacity)
            {
                // The queue keeps the list's order, then the oldest item is dropped for the new
                // one. Setting items to null sends every later read through the queue. A
                // maxCapacity of zero or less never converts, so the list grows without bound.
                var q = new Queue<TraceItem>(this.items);
                q.Dequeue();
                q.Enqueue(item);

                this.outOfCapacity = q;
                this.items = null;
            }
            else
            {
                if (this.items == null)
                {
                    this.items = new List<TraceItem>();
                }

                this.items.Add(item);
                this.count++;
            }

            this.actualCount++;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Type SetType(Type type)
        {
            this.wrapperType = type;
            return null;
        }
    }
}
