using UnityEngine;

public class LevelArtTriggerScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Entering the trigger has no effect; the collider is ignored.
	/// </summary>
	void OnTriggerEnter(Collider other){

	}

}
