/*
 * Cloud call names, plus Error, numbered from 0 in order.
 */
using UnityEngine;

public enum ParseCloudCodeTag
{
	SetNickname,
	GetGeneralInfo,
	IncreaseScore,
	GetPlayerInfo,
	SetPassword,
	TryLogin,
	Error,
}
