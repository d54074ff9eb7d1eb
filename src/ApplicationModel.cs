/*
 * Holds static flags; checkDOFEnabled disables the target's FxPro component whenever deactivateDOF
 * is true.
 */
using UnityEngine;

public class ApplicationModel  {

	public static bool deactivateDOF;
	public static bool loadMenuSelect=false;

	public void checkDOFEnabled(Transform target) {
		FxPro camScript = target.GetComponent<FxPro>();
		// A false flag leaves the component's enabled state unchanged.
		if(deactivateDOF){
			camScript.enabled=false;
		}
	}
}
