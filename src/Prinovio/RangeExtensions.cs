/*
 * Adds helpers to Unity's Range, which covers count integers starting at from.
 */
using UnityEngine;
using System;

namespace Prinovio
{
    static class RangeExtensions
	{
		public static int Last(this UnityEngine.SocialPlatforms.Range range)
		{
			if (range.count == 0)
				throw new InvalidOperationException("Empty range has no to()");
			
			return range.from + range.count - 1;
		}
		
		public static bool Contains(this UnityEngine.SocialPlatforms.Range range, int num)
		{
			// Upper bound is exclusive: from 3, count 2 holds 3 and 4.
			return num >= range.from && num < (range.from + range.count);
		}
	}
}
