/*
 * Join entity that attaches a geo-index city to a file system item. It keeps its own city, state
 * and county name fields, each limited to 64 characters by StringLength, and links the item both
 * as an object and by its Guid id.
 */
#nullable disable

using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using Priravio.Core;

namespace VeltaZa.Backend.FileSystem.DTOs.MItems
{
    public class FileSystemItemAsGeoIndex : AggregateRootWithGuidPId
    {
        public FileSystemItemAsGeoIndex()
        { }

        public FileSystemItemAsGeoIndex( [NotNull] GeoFileIndexCity city ) : this()
            => City=city;

        public GeoFileIndexCity? City { get; set; }

        [StringLength( 64 )]
        public string? CityName { get; set; }

        [StringLength( 64 )]
        public string? StateName { get; set; }

        [StringLength( 64 )]
        public string? CountyName { get; set; }

        public AbstractFileSystemItem? FileSystemItem { get; set; }

        public Guid FileSystemItemId { get; set; }

        public override String ToString()
        => CompositeFaceString( this.CityName!, this.StateName!, this.CountyName! );

        /// <summary>
        /// Orders the parts as city, county, state even though state is the second argument, so
        /// ("A", "B", "C") gives "A | C | B". Null names from ToString become empty text.
        /// </summary>
        public static string CompositeFaceString( string city, string state, string county )
        => $"{city} | {county} | {state}";
    }
}
