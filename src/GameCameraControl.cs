/*
 * Handles sharing the end-screen image. Awake caches the screenshot and end screens from the UI
 * screen controller. shareImage, run as a coroutine, cross-fades to the screenshot screen,
 * captures the frame, plays a shutter sound, fades back and passes the texture to the share
 * utility. OnPostRender captures once whenever grabAndShare is set, then clears it. The fade
 * coroutines step a CanvasGroup's alpha over about 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;
using DarkArtsStudios;
using UnityStandardAssets.ImageEffects;
using DarkArtsStudios.ScreenShotCreator;
using DarkArtsStudios.ScreenshotCreator;

public class GameCameraControl : MonoBehaviour {
	private float fadeAlpha = 1f;
	private bool grabAndShare;
	private GameObject screenControllerObject;
    private GameObject screenshotUI;
	private GameObject endScreenUI;
	private bool switchingScenes;
	private bool whiteFade;
	public Texture2D blackTexture;
	public AudioSource shutterSound;
	private GameObject levelArtHolder;

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// Requires a scene object named UIScreenController that carries a UIScreenController
    /// component, or the field reads that follow throw.
    /// </summary>
    void Awake() {
        screenControllerObject = GameObject.Find("UIScreenController");

		UIScreenController controllerScript = screenControllerObject.GetComponent<UIScreenController>();
		screenshotUI = controllerScript.screenshotScreen;
		endScreenUI = controllerScript.endScreen;
    }

	void OnPostRender() {

		if (grabAndShare) {
			Debug.Log("Taking screenshot");

			screenshotUI.SetActive(true);
			endScreenUI.SetActive(false);

			ScreenCapture cm = new ScreenCapture();
			cm.SaveScreenshot(CaptureMethod.AppCapture_Asynch, "/Users/BellaVan/Pictures/test.png");

			grabAndShare = false;
		}
	}

	public IEnumerator shareImage() {
		Analytics.gua.sendEventHit("ui-interaction", "share-end-image", SceneManager.GetActiveScene().name.ToLower(), -1);

		screenshotUI.SetActive(true);

		StartCoroutine(fadeCanvasGroupOut(endScreenUI));
		StartCoroutine(fadeCanvasGroupIn(screenshotUI));

		// The two-second wait lets both 0.2-second fades finish before the capture.
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2f));

		// Waiting for end of frame lets rendering complete, so the synchronous capture reads the
		// finished frame with the screenshot screen showing.
		yield return new WaitForEndOfFrame();
        ScreenCapture cm = new ScreenCapture();
		Texture2D shareTexture = cm.GetScreenshot(CaptureMethod.ReadPixels_Synch);

		shutterSound.Play();

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));

		StartCoroutine(fadeCanvasGroupOut(screenshotUI));
		StartCoroutine(fadeCanvasGroupIn(endScreenUI));

		UM_ShareUtility.ShareMedia("Find your path, and you will find your light #CrookedPathGame", "Find your path, and you will find your light #CrookedPathGame", shareTexture);

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.5f));

		// The screenshot screen is deactivated only after its fade-out has had time to finish.
		screenshotUI.SetActive(false);

		yield return true;
	}

	IEnumerator fadeCanvasGroupOut(GameObject gObject) {
		CanvasGroup cg = gObject.GetComponent<CanvasGroup>();
		float startTime = Time.time;
		float fadeTime = 0.2f;
		while (cg.alpha > 0f) {
			// At 60 fps each step is about 0.0167 / 0.2 ≈ 0.083, so alpha falls from 1 to 0 in
			// about 12 frames.
			cg.alpha -= Time.deltaTime / fadeTime;
			yield return null;
		}
	}
	
	IEnumerator fadeCanvasGroupIn(GameObject gObject) {
		CanvasGroup cg = gObject.GetComponent<CanvasGroup>();
		// Fade-in resets alpha to 0 first, while fade-out starts from whatever alpha the group
		// already has.
		cg.alpha = 0f;
		float startTime = Time.time;
		float fadeTime = 0.2f;
		while (cg.alpha < 1f) {
			cg.alpha += Time.deltaTime / fadeTime;
			yield return null;
		}
	}
}
