/*
 * Message object that carries one SourceDescriptor, set in the constructor and read-only
 * afterwards.
 */
namespace VeltaZa.Backend.FileSystem;

internal class SourceMessage
{
   #region 构造函数(1 个)

   public SourceMessage(SourceDescriptor source)
   {
      this.Source = source;
   }

   #endregion

   #region 属性(1 个)

   public SourceDescriptor Source { get; }

   #endregion
}
