using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(LoadNextScene());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator LoadNextScene(){
		

		// Waits two scaled seconds, so a zero timescale holds the splash indefinitely.
		yield return new WaitForSeconds(2);

		SceneManager.LoadScene("MainMenu");

	}


}
