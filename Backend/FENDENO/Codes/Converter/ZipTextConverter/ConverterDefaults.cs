/*
 * Holds one compile-time default, a boolean constant set to false.
 */
using System;

namespace FENDENO.Codes.Converter.ZipTextConverter
{
    internal class ConverterDefaults
    {
        // Fields
        public const bool Default_TryCharsToBase64 = false;
    }
}
