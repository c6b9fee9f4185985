/*
 * Static angle and interpolation helpers: wrapping degrees into fixed ranges, shortest angular
 * distance, clamped normalization, unclamped linear mapping, and snapping a Y angle to one of
 * eight 45-degree directions.
 */
using UnityEngine;

public static class MathFunctions 
{
	/// <summary>
	/// Wraps by a single 360 step, so only inputs in [-360, 720) land in [0, 360).
	/// </summary>
	public static float MapDegree(float degree)
	{
		if (degree >= 360)
		{
			degree -= 360;
		}
		else if (degree < 0)
		{
			degree += 360;
		}
		return degree;
	}
	
	public static float MapDegreeM180(float degree)
	{
		// C# % keeps the dividend's sign (-500 % 360 = -140), so the step below maps into [-180,
		// 180); 190 becomes -170.
		degree %= 360;
		if (degree >= 180)
		{
			degree -= 360;
		}
		else if (degree < -180)
		{
			degree += 360;
		}
		return degree;
	}
	
	public static float GetDistDegree(float degree0, float degree2)
	{
		// Assumes both inputs lie in one 0..360 turn: 350 and 10 give 340, returned as 20.
		float dist = Mathf.Abs(degree0 - degree2);
		if (dist > 180)
		{
			return 360-dist;
		}
		return dist;
	}
	
	public static float Map0To1(float value, Vector2 minmax)
	{
		return Map0To1(value, minmax.x, minmax.y);
	}
	
	public static float Map0To1(float value, float min, float max)
	{
		if (value < min)
		{
			value = min;
		}
		if (value > max)
		{
			value = max;
		}
		float abs = Mathf.Abs(min - max);
		// Equal min and max return 0 rather than dividing by zero.
		if (abs == 0)
		{
			return abs;
		}
		return (value - min)/abs;
	}
	
	public static float MapVectorBy(Vector2 vec, float factor)
	{
		return vec.x + (vec.y - vec.x) * factor;
	}
	
	public static int MapVectorBy(Vector2Int vec, float factor)
	{
		// Unclamped interpolation; the cast truncates toward zero, so (0,10) at 0.55 gives 5.
		return (int)(vec.x + (vec.y - vec.x) * factor);
	}
	
	public static int MapIntsBy(int vec0, int vec2, float factor)
	{
		return (int)(vec0 + (vec2 - vec0) * factor);
	}

	public static bool CheckIfDegreeInAngle(float startDegree, float isDegree, float range)
	{
		// The offset from startDegree is wrapped once; offsets of 180 or more are measured back
		// from 360, so start 0, 350, range 22.5 counts as inside because 350 >= 337.5.
		isDegree -= startDegree;
		if (isDegree < 0)
		{
			isDegree += 360;
		}
		if (isDegree >= 180)
		{
			if (isDegree < 360f - range)
			{
				return false;
			}
		}
		else
		{
			if (isDegree > range)
			{
				return false;
			}
		}
		return true;
	}
	
	public static Vector3 etEndRotationOfY(float y)
	{
		Vector3 endRot = Vector3.zero;
		// Sectors are tested in order and the first match wins, so the boundary 22.5 goes to the 0
		// sector; no match leaves Vector3.zero.
		if (CheckIfDegreeInAngle(0, y, 22.5f))
		{
			endRot = new Vector3(0, 0, -1).normalized;
		}
		else if (CheckIfDegreeInAngle(45, y, 22.5f))
		{
			endRot = new Vector3(-1, 0, -1).normalized;
		}
		else if (CheckIfDegreeInAngle(90, y, 22.5f))
		{
			endRot = new Vector3(-1, 0, 0).normalized;
		}
		else if (CheckIfDegreeInAngle(135, y, 22.5f))
		{
			endRot = new Vector3(-1, 0, 1).normalized;
		}
		else if (CheckIfDegreeInAngle(180, y, 22.5f))
		{
			endRot = new Vector3(0, 0, 1).normalized;
		}
		else if (CheckIfDegreeInAngle(225, y, 22.5f))
		{
			endRot = new Vector3(1, 0, 1).normalized;
		}
		else if (CheckIfDegreeInAngle(270, y, 22.5f))
		{
			endRot = new Vector3(1, 0, 0).normalized;
		}
		else if (CheckIfDegreeInAngle(315, y, 22.5f))
		{
			endRot = new Vector3(1, 0, -1).normalized;
		}
		return endRot;
	}
	
	public static float MapEndRotationOfY(float y)
	{
		if (y == 0)
		{
			return 0;
		}
		else if (y > 0)
		{
			// Rounds to the nearest multiple of 45 with halves going away from zero: 67.5 gives
			// 90, and -30 gives -45 below.
			int val0 = (int)(y / 45);
			
			if (y % 45 < 22.5f)
			{
				return val0 * 45;
			}
			else
			{
				return (val0 + 1) * 45;
			}
		}
		else if (y < 0)
		{
			int val0 = (int)(-y / 45);
			
			if (-y % 45 < 22.5f)
			{
				return -(val0 * 45);
			}
			else
			{
				return -((val0 + 1) * 45);
			}	
		}
		// Reached only for NaN, since every comparison with NaN is false.
		return y;
	}
}
