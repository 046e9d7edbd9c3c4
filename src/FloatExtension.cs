/*
 * Shortens a number for display with K and M suffixes.
 */
using UnityEngine;

public static class FloatExtension {
	public static string GetShortNumberValue (this float value) {
		int x = 0;
		int z =0;
		float i = value;
		while (i > 1000) {
			i /= 1000;
			x++; }
		// Each pair of thousands becomes an M: 2,500,000 gives "2.5M", 1,500 gives "1.5K" and 3e9
		// gives "3.0KKK". 1000 is not above 1000, so it stays "1000".
		if (x > 0){
			if(x % 2 == 0){
				z = (x/2);
				x -= (z*2);
			}
		}
		string ret = x == 0 && z == 0 ? Mathf.FloorToInt(i).ToString() : i > 99 ?  i.ToString("F0") : i.ToString ("F1");

		if(z > 0){
			for(int j = 0; j < z; j++){
				ret += "M";
			}
		}else{
			for(int j = 0; j < x; j++){
				ret += "K";
			}
		}
		
		return ret;
	}
}
