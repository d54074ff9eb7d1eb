using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start runs only on an active object, so it remains shown.
/// </summary>
public class HideIfTVOS : MonoBehaviour
{
    // Use this for initialization
	void Start ()
	{
	    this.gameObject.SetActive(true);
	    
	}

	
	// Update is called once per frame
	void Update ()
	{

	}
}
