using Priravio.Core;

namespace VeltaZa.Backend.FileSystem.DTOs.MItems
{
    /// <summary>
    /// More like a region. For the geo-index search.
    /// 
    /// A city can be attached to a file by AI or user.
    /// </summary>
    public class GeoFileIndexCity:AggregateRootWithGuidPId
    {
        public string? Name { get; set; }

        public string? Country { get; set; }

        public string? State { get; set; }

        public string? County { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }


        /// <summary>
        /// Recomputed on each read. Order is state, county, name, and null parts become empty, e.g.
        /// "Texas |  | Austin".
        /// </summary>
        public string CompositeFaceString => State+" | "+County+" | "+Name;
    }
}
