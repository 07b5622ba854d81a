using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Priravio
{
    /// <summary>
    /// Strongly typed and threadsafe dictionary that wraps ConcurrentDictionary.
    /// </summary>
    /// <typeparam name="TKey">key type</typeparam>
    /// <typeparam name="TValue">value type</typeparam>
    class ThreadSafeDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        Dictionary<TKey, TValue> _snapshot = new Dictionary<TKey, TValue>();
        readonly ConcurrentDictionary<TKey, TValue> _concurrent = new ConcurrentDictionary<TKey, TValue>();
        readonly object _snapshotLock = new object();

        /// <summary>
        /// Returns the underling <see cref="ConcurrentDictionary{TKey, TValue}"/> that this class wraps.
        /// </summary>
        public ConcurrentDictionary<TKey, TValue> Inner { get { return _concurrent; } }


        /// <summary>
        /// Creates a new empty instance of the <see cref="ThreadSafeDictionary{TKey,TValue}"/> class.
        /// </summary>
        public ThreadSafeDictionary()
        {
        }


        /// <summary>
        /// Creates a new instance of the <see cref="ThreadSafeDictionary{TKey,TValue}"/> class with the
        /// contents of the given <paramref name="dictionary"/>.
        /// </summary>
        public ThreadSafeDictionary( Dictionary<TKey, TValue> dictionary)
        {
            _snapshot = new Dictionary<TKey, TValue>(dictionary);
            _concurrent = new ConcurrentDictionary<TKey, TValue>(dictionary);
        }


        /// <summary>
        /// Creates a new instance of the <see cref="ThreadSafeDictionary{TKey,TValue}"/> class with the
        /// contents of the given <paramref name="collection"/>.
        /// </summary>
        public ThreadSafeDictionary( IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            _snapshot = new Dictionary<TKey, TValue>(collection);
            _concurrent = new ConcurrentDictionary<TKey, TValue>(_snapshot);
        }


        /// <summary>
        /// Adds new key to this dictionary. Returns false if key already exists in
        /// this dictionary.
        /// </summary>
        public bool TryAdd(  TKey key,  TValue value)
        {
            if (_concurrent.TryAdd(key, value))
            {
                UpdateSnapshot();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates value of an existing key.
        /// </summary>
        /// <param name="key">Key to update value for.</param>
        /// <param name="newValue">New value for the <paramref name="key"/>.</param>
        /// <param name="oldValue">Current value for the <paramref name="key"/>. Comparison uses default equality comparer for type <typeparamref name="TValue"/>.</param>
        /// <returns>True if value change succeeds. False if could not change because <paramref name="key"/> doesn't exists or current value for the <paramref name="key"/> doesn't equal to <paramref name="oldValue"/>.</returns>
        public bool TryUpdate(TKey key, TValue newValue, TValue oldValue)
        {
            if (_concurrent.TryUpdate(key, newValue, oldValue))
            {

                UpdateSnapshot();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a key/value pair to the dictionary if the key does not already exist, or updates the value of an existing key. Returns the new value for the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="addValueFactory">The function used to generate a value.</param>
        /// <param name="updateValueFactory">The function used to generate a new value for an existing key based on the key's existing value.</param>
        /// <param name="factoryArgument">An argument value to pass into <paramref name="addValueFactory" /> and <paramref name="updateValueFactory" />.</param>
        public TValue AddOrUpdate<TArg> (TKey key, Func<TKey, TArg , TValue> addValueFactory, Func<TKey, TValue, TArg , TValue> updateValueFactory,  TArg factoryArgument)
        {
            var result = _concurrent.AddOrUpdate(key, addValueFactory, updateValueFactory, factoryArgument);
            UpdateSnapshot();
            return result;
        }

        public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory)
        {
            var result = _concurrent.AddOrUpdate(key, addValue, updateValueFactory);
            UpdateSnapshot();
            return result;
        }

        public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
        {
            var result = _concurrent.AddOrUpdate(key, addValueFactory, updateValueFactory);
            UpdateSnapshot();
            return result;
        }

        void UpdateSnapshot()
        {
            lock (_snapshotLock)
            {
                Interlocked.Exchange(ref _snapshot, new Dictionary<TKey, TValue>(_concurrent));
            }
        }


        #region IDictionary<TKey, TValue> Members

        /// <summary>
        /// Gets the value associated with the <paramref name="key"/>. If the key cannot be
        /// found, then the value is set to the default value for type <typeparamref name="TValue"/>.
        /// </summary>
        /// <param name="key">Key to get value for.</param>
        /// <param name="value">When this method returns, contains the object from the
        /// <see cref="ThreadSafeDictionary{TKey,TValue}"/> that has the specified key, or the
        /// default value of the type if the operation failed.</param>
        /// <returns>true if the <see cref="ThreadSafeDictionary{TKey,TValue}"/> contains an
        /// element with the specified key; otherwise, false.</returns>
        public bool TryGetValue(  TKey key, [MaybeNullWhen(false)] out TValue value)
        {
            return _snapshot.TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns existing value or adds new value for the given key and value generation
        /// delegate if key does not exist.
        /// </summary>
        public TValue GetOrAdd( TKey key, Func<TKey, TValue> valueFactory)
        {
            bool updated = false;
            var result = _concurrent.GetOrAdd(key, existingkey =>
            {
                updated = true;
                return valueFactory(existingkey);
            });
            if (updated)
            {

                UpdateSnapshot();
            }
            return result;
        }

        #endregion

        #region ICollection<KeyValuePair<TKey, TValue>> Members
        /// <summary>
        /// Gets the number of key/value pairs contained in the <see cref="ThreadSafeDictionary{TKey,TValue}"/>.
        /// </summary>
        public int Count
        {
            get { return _snapshot.Count; }
        }

        /// <summary>
        /// Removes all keys and values from the <see cref="ThreadSafeDictionary{TKey,TValue}"/>.
        /// </summary>
        public void Clear()
        {
            _concurrent.Clear();
            _snapshot = new Dictionary<TKey, TValue>();
        }
        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="ThreadSafeDictionary{TKey,TValue}"/>.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _snapshot.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _snapshot.GetEnumerator();
        }

        #endregion
    }
}
