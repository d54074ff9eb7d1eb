using UnityEngine;
using System.Collections;

public static class CoroutineUtil {

	/// <summary>
	/// Waits that many real seconds, whatever Time.timeScale is.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float time) {
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
}
