/*
 * Static x coordinates for four lanes: each LaneNMin and LaneNMax pair bounds one lane's range.
 */
using UnityEngine;

public class Constants{
	public static float Lane1Min = -7.65f;
	public static float Lane1Max = -7.1f;
	public static float Lane2Min = -2.6f;
	public static float Lane2Max = -1.6f;
	public static float Lane3Min = 3.8f;
	public static float Lane3Max = 4.3f;
	public static float Lane4Min = 8.9f;
	public static float Lane4Max = 9.9f;

	/// <summary>
	/// One x per lane, inside that lane's Min/Max range.
	/// </summary>
	public static float Lane1 = -7.25f;
	public static float Lane2 = -2.2f;
	public static float Lane3 = 4.15f;
	public static float Lane4 = 9.5f;

}
