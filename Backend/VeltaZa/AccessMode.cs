/*
 * Flag values for access rights; ReadWrite (3) is Read (1) combined with Write (2).
 */
using System;

namespace VeltaZa;

[Flags]
enum AccessMode
{
	None      = 0,
	Read      = 1,
	Write     = 2,
	ReadWrite = 3
}
