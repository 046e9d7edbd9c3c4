using UnityEngine;
using System.Runtime.InteropServices;

public static class FirstInstallationIOS {
	#if UNITY_IOS
	[DllImport("__Internal")]
	static extern long GetFirstInstallationDate();
	#endif
	
	public static long GetFirstInstallationIOS() {
		#if !UNITY_EDITOR && UNITY_IOS
		return GetFirstInstallationDate();
		#else
		return 0;
		#endif
	}
}
