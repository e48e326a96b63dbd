/*
 * Sound choices stored as ints 0 to 2, from all sound to none.
 */
using UnityEngine;

public enum SoundOptionTag
{
	All = 0,
	EffectOnly = 1,
	None = 2,
}
