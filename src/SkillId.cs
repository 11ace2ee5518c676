/*
 * Lists the skill ids of the three Hero2 skills, both as named constants and as an array.
 */
using UnityEngine;

internal class SkillId
{
	public const int Hero2_A = 1021;
	public const int Hero2_B = 1022;
	public const int Hero2_C = 1023;

	public static int[] _hero2SkillIdArray = {
		Hero2_A, Hero2_B, Hero2_C
	};
}
