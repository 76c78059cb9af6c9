/*
 * Maps device quality to a blur downsample level; zero turns blur off.
 */
using UnityEngine;

public static class FeaturesAvailability {	
	public static int UseBlur {
		get {
			if(Evrerel.Device.Quality > 5) {
				return 2;
			}
			if(Evrerel.Device.Quality > 3) {
				return 3;
			}
			
			return 0;
		}
	}
}
