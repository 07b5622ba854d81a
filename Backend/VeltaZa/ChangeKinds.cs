/*
 * Flag set of change kinds; All (7) is Created, Changed and Deleted combined.
 */
using System;

namespace VeltaZa;

[Flags]
enum ChangeKinds
{
	None    = 0,
	Created = 1,
	Changed = 2,
	Deleted = 4,
	All     = 7
}
