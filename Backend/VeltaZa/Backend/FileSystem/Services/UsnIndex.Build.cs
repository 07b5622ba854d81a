using System.Runtime.CompilerServices;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;

namespace VeltaZa.Backend.FileSystem.Services;

internal partial class UsnIndex
{
   /// <summary>
   /// Fills a new index version from the volume's master file table: each in-use record's node in the main file at its
   /// record number, its name in the name file and its name line in the full line file (while it has room), then each
   /// node's depth under the root.
   /// </summary>
   /// <returns>The numbers of files, of directories and of all records.</returns>
   internal static unsafe (int, int, int) FillFromMasterFileTable(VolumeIndexFiles state, MasterFileTableReader reader, uint recordCount)
   {
      int files = 0, directories = 0, entries = 0;
      long nameOffset = 0;
      uint lineOffset = 0;
      var main = state.Main;
      var names = state.Names;
      reader.Read((in RawFileRecord record) =>
      {
         if (record.NodeIndex >= recordCount) return;
         var name = record.Name;
         var node = main.GetRecord(record.NodeIndex);
         node->NodeIndex = record.NodeIndex;
         node->ParentNodeIndex = record.ParentNodeIndex;
         node->Attributes = record.Attributes;
         node->Size = record.Size;
         if (record.StandardInfo != null)
            node->Times = new NtfsRecordTimes(record.StandardInfo->CreationTime, record.StandardInfo->LastWriteTime, record.StandardInfo->LastAccessTime);
         node->NameLength = name.Length;
         node->NameOffset = nameOffset;
         fixed (char* chars = name)
         {
            Unsafe.CopyBlockUnaligned(names.BasePointer + nameOffset, chars, (uint)name.Length * 2u);
         }
         nameOffset += name.Length * 2;
         WriteLine(state.PinyinFull, ref lineOffset, record.NodeIndex, VolumeNameNormalizer.Normalize(new string(name), true));
         entries++;
         if (record.Attributes.HasFlag(RecordAttributes.Directory)) directories++;
         else files++;
      });

      for (uint index = 0; index < recordCount; index++)
      {
         var node = main.GetRecord(index);
         if (node->NodeIndex != index || index <= VolumeIndexNodeResolver.bhr) continue;
         byte depth = 1;
         var parent = node->ParentNodeIndex;
         while (parent > VolumeIndexNodeResolver.bhr && depth < byte.MaxValue && main.GetRecord(parent)->NodeIndex == parent)
         {
            depth++;
            parent = main.GetRecord(parent)->ParentNodeIndex;
         }
         node->Depth = depth;
      }

      return (files, directories, entries);
   }

   /// <summary>
   /// Writes a node's name line (<see cref="LineEntryHeader"/>: the name's words without spaces as leading text, then the
   /// name with its word separators as spaces as line; <see cref="VolumeNameNormalizer.ToIndexLine"/>) at <paramref name="offset"/> of
   /// the line file, which <c>LineMatchScorer</c> scores; skipped once the file is full. The pinyin of Chinese names is
   /// not made here.
   /// </summary>
   private static unsafe void WriteLine(LineBlockFile lines, ref uint offset, uint id, string name)
   {
      var line = VolumeNameNormalizer.ToIndexLine(name).ToCharArray();
      var leading = new char[line.Length];
      var leadingLength = RemoveSpaces(line, leading);
      if (leadingLength == 0)
      {
         leading = line;
         leadingLength = line.Length;
      }

      var entry = new LineEntryHeader(id, (ushort)leadingLength, (ushort)line.Length, 0);
      if (offset + entry.GetEntrySize() > lines.GetSize()) return;
      *lines.GetEntry(offset) = entry;
      var text = new Span<char>(lines.BasePointer + offset + LineEntryHeader.HeaderSize, leadingLength + line.Length);
      leading.AsSpan(0, leadingLength).CopyTo(text);
      line.CopyTo(text.Slice(leadingLength));
      offset += entry.GetEntrySize();
   }
}
