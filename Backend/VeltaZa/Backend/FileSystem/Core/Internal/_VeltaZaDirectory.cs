/*
 * Defines a two-bit flag enum and a filter holding a combination of its values, with presets for
 * both bits and for d alone, built once in the static constructor.
 */
using System;

namespace VeltaZa.Backend.FileSystem.Core.Internal
{
    [Flags]
    enum eVisitSubType
    {
        f = 1,
        d = 2,
    }

    internal class VisitFilter
    {
        public static readonly VisitFilter All;
        public static readonly VisitFilter DirectoryOnly;

        public eVisitSubType SubType { get; set; }

        static VisitFilter()
        {
            All = new VisitFilter { SubType = eVisitSubType.f | eVisitSubType.d };
            DirectoryOnly = new VisitFilter { SubType = eVisitSubType.d };
        }
    }
}
