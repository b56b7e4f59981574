/*
 * Bit-flag filter categories; All equals 1+2+4+8+16, so every single flag is set.
 */
using System;

[Flags]
public enum SortFilterCategory : int
{
	None = 0,
	NormalFilter = 1,
	GroupLessonFilter = 2,
	SpecialLessonFilter = 4,
	ItemProduceFilter = 8,
	UnitEdit = 16,
	All = 31,
}
