/*
 * Holds a static high score that any code can read and set.
 */
using UnityEngine;

public class CloudVariables : MonoBehaviour
{
	#region Properties

	public static int HighScore { get; set; }
	#endregion
}
