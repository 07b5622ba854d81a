/*
 * Records, once and read-only, which owner and path a file change batch belongs to, plus an
 * untyped State object.
 */
using System;

namespace VeltaZa.Backend.FileSystem;

internal class FileChangeProcessContext
{
   #region 构造函数(1 个)

   public FileChangeProcessContext(Object owner, String path, Object state)
   {
      this.Owner = owner;
      this.Path = path;
      this.State = state;
   }

   #endregion

   #region 属性(3 个)

   public Object Owner { get; }

   public String Path { get; }

   public Object State { get; }

   #endregion
}
