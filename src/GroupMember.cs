/*
 * Plain holder for one group member's nickname, score and recentGibo.
 */
using UnityEngine;

public class GroupMember {

	public string nickname;
	public int score;
	public string recentGibo = string.Empty;

}
