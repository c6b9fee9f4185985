// Stand-in for the TextMeshPro enums that the game sets: font style, alignment and overflow.
// Plain values; nothing is rendered with them.
using System;

namespace TMPro
{
	[Flags]
	public enum FontStyles
	{
		Normal = 0,
		Bold = 1
	}

	public enum TextAlignmentOptions
	{
		Left
	}

	public enum TextOverflowModes
	{
		Overflow,
		Ellipsis
	}
}
