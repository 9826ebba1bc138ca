/*
 * Bit flags for encoding; PrettyPrint and NoTypeHints combine, so a value of 3 sets both.
 */
using System;

namespace TinyJSON
{
	[Flags]
	public enum EncodeOptions
	{
		None = 0,
		PrettyPrint = 1,
		NoTypeHints = 2
	}
}
