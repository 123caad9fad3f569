/*
 * Named integer codes for the kinds of reference item and for the index of each of the four name
 * parts.
 */
using System;

namespace CALDATRO.Mac
{
	public enum ReferenceItemTypes
	{
		ITEM = 1,
		QUESTION = 2,
		NAMEMAKER = 5,
		IDENTIFIER = 6
	}

	public static class NameMakerPart
	{
		public const int FIRST = 0;
		public const int MIDDLE = 1;
		public const int LAST = 2;
		public const int ID = 3;
	}
}
