/*
 * Optional descriptive data for a child item, held as a nullable sequence of graph item strings.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemItemContentForChildItem 
    {
        public IEnumerable<string>? GraphItems { get; set; }
    }
}
