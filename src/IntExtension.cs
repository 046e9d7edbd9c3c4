/*
 * Rounds values above 10 to the nearest ten, with a last digit of 5 rounding up (45→50, 44→40); 10
 * and below, negatives included, come back unchanged.
 */
using UnityEngine;

public static class IntExtension {

	public static int RoundInt (this int i) {
		if (i > 10) {
			int lastDigit = i % 10;

			int newBase = i / 10;

			newBase = newBase * 10 + (lastDigit >= 5 ? 10 : 0);

			return newBase;
		}

		return i;
	}
}
