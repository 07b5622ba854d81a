/*
 * Match strengths whose values rise from None (0) through Low and Medium to High.
 */
namespace VeltaZa;

enum MatchLevel
{
	None   = 0,
	Low    = 64,
	Medium = 256,
	High   = 1024
}
