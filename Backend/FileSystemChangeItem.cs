/*
 * Holds one change record as a mutable bag: a source, a change type, three strings and a
 * FileSystemInfo, each exposed through a plain get/set property with no checks.
 */
using System;
using System.IO;
using VeltaZa.Backend.FileSystem;

internal class FileSystemChangeItem
{
        private FileSystemSource entry;
        private FileSystemChangeType context;
        private string key;
        private string name;
        private string tag;
        private FileSystemInfo info;
        [NonSerialized]
        private string reserved;
        public FileSystemSource Entry
        {
            get { return entry; }
            set { entry = value; }
        }
        public FileSystemChangeType Context
        {
            get { return context; }
            set { context = value; }
        }
        public string Key
        {
            get { return key; }
            set { key = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        public FileSystemInfo Info
        {
            get { return info; }
            set { info = value; }
        }
        /// <summary>
        /// Resets only Entry, Key, Name and Tag, so Context and Info keep their values and a
        /// cleared item still reports its former change type and file info.
        /// </summary>
        public void Clear()
        {
            Entry = null;
            Key = null;
            Name = null;
            Tag = null;
        }
}
