/*
 * Formats numbers and durations for the UI and reads hex colors.
 */
using UnityEngine;

public class Utility
{
	public static string numberToString(int n)
	{
		return n.ToString();
	}

	//days to "2d 5h", "5h 30m" or "30m"
	public static string timeToString(float days)
	{
		// Fractions of a minute are dropped: 1.5 days gives 2160 minutes, which prints as "1d
		// 12h".
		int m = (int)(days * 24f * 60f);
		if (m >= 24 * 60)
			return (m / (24 * 60)) + "d " + (m / 60 % 24) + "h";
		if (m >= 60)
			return (m / 60) + "h " + (m % 60) + "m";
		return m + "m";
	}

	//"RRGGBB" or "RRGGBBAA"
	public static Color strToColor(string str)
	{
		float[] c = new float[] { 1f, 1f, 1f, 1f };
		// Reads two hex digits per channel in R, G, B, A order. Channels past the string's end
		// stay 1, so "FF0000" is opaque red; a non-hex pair makes Convert throw.
		for (int i = 0; i < 4 && i * 2 + 2 <= str.Length; ++i)
			c[i] = System.Convert.ToInt32(str.Substring(i * 2, 2), 16) / 255f;
		return new Color(c[0], c[1], c[2], c[3]);
	}
}
