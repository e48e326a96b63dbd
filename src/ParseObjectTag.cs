/*
 * Server object kinds: GameInfo, plus Error.
 */
using UnityEngine;

public enum ParseObjectTag
{
	GameInfo,
	Error,
}
