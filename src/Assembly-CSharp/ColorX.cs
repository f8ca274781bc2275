/*
 * Interpolates two colors channel by channel, returning an endpoint when value is outside 0 to 1;
 * LerpRGB blends only red, green and blue and takes alpha from the target color.
 */
using UnityEngine;

public class ColorX
{
	public static Color Lerp(Color from, Color to, float value)
	{
		if (value < 0f)
		{
			return from;
		}
		if (value > 1f)
		{
			return to;
		}
		// Each channel is from + (to - from) * value. For example, r going from 0.2 to 0.6 at
		// value 0.5 gives 0.4.
		return new Color((to.r - from.r) * value + from.r, (to.g - from.g) * value + from.g, (to.b - from.b) * value + from.b, (to.a - from.a) * value + from.a);
	}

	public static Color LerpRGB(Color from, Color to, float value)
	{
		if (value < 0f)
		{
			return from;
		}
		if (value > 1f)
		{
			return to;
		}
		// Alpha is always to.a here, but when value is below 0 the early return keeps from's
		// alpha.
		return new Color((to.r - from.r) * value + from.r, (to.g - from.g) * value + from.g, (to.b - from.b) * value + from.b, to.a);
	}
}
