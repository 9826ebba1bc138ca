/*
 * Serializable edit window choice, with None at 0 before Add, Edit and Remove.
 */
using System;

namespace TerrainPainter.Enums
{
	[Serializable]
	public enum EditWindow
	{
		None,
		Add,
		Edit,
		Remove
	}
}
