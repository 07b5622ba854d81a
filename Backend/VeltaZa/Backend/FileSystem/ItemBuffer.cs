/*
 * Thin wrapper over a List<T> created with a preset capacity. Count, Add and Clear pass straight
 * through to it, and the public readonly field lets callers read or change the contents but not
 * replace the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem;

[DebuggerDisplay("Count = {Count}, List = {List}")]
internal class ItemBuffer<T>
{
   #region 字段(1 个)

   public readonly List<T> List;

   #endregion

   #region 构造函数(1 个)

   public ItemBuffer(Int32 capacity)
   {
      // A negative capacity makes the List constructor throw ArgumentOutOfRangeException.
      this.List = new List<T>(capacity);
   }

   #endregion

   #region 属性(1 个)

   public Int32 Count => this.List.Count;

   #endregion

   #region 方法(2 个)

   public void Add(T item)
   {
      this.List.Add(item);
   }

   public void Clear()
   {
      this.List.Clear();
   }

   #endregion
}
