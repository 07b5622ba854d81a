/*
 * Unix rwx bits for one permission class: Read 4, Write 2, Execute 1; for example, 6 is ReadWrite.
 */
using System;

namespace VeltaZa;

[Flags]
enum UnixPermission : uint
{
	None         = 0,
	Execute      = 1,
	Write        = 2,
	WriteExecute = 3,
	Read         = 4,
	ReadExecute  = 5,
	ReadWrite    = 6,
	All          = 7
}
