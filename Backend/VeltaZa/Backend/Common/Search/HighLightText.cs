/*
 * Carries one mutable string, Text, and has no other behavior.
 */
namespace VeltaZa.Backend.Common.Search;

class HighLightText
{
    public string Text { get; set; }
}
