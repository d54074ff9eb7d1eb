/*
 * Hides the panel on wake and wires its video button to replay the last Everyplay recording. On
 * start, if Everyplay is supported, a coroutine fades the panel in and then starts an endless loop
 * toggling shakeThumb; otherwise the panel deactivates itself. Update reads shakeThumb each frame
 * to wobble the screenshot holder.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelArtPanelControl : MonoBehaviour {
	public GameObject screenshotHolder;
	public GameObject videoPlayButton;

	float dir = 1;

	CanvasGroup cg;

	bool shakeThumb = false;

	float rot = 0;

	void Awake(){
		RectTransform button = screenshotHolder.GetComponent<RectTransform> ();
		Button vButton = videoPlayButton.GetComponent<Button> ();

		vButton.onClick.AddListener (() => Everyplay.PlayLastRecording ());

		cg = GetComponent<CanvasGroup> ();
		cg.alpha = 0;
	}

	// Use this for initialization
	void Start () {
		if (Everyplay.IsSupported ()) {
			StartCoroutine (fadeIn ());
		} else {
			gameObject.SetActive (false);
		}
	}

	void Update(){
		
		// The rotation is reset before rotating, so the visible tilt is only this frame's step,
		// never an accumulated angle.
		screenshotHolder.transform.rotation = Quaternion.identity;

		if (shakeThumb) {
			// At 60 fps speed is about 0.167, a 2-degree step; rot reaches 0.5 after about three
			// frames, then resets and dir flips sign.
			if (rot < .50f) {
				float speed = (Time.unscaledDeltaTime * 10f);
				screenshotHolder.transform.Rotate (new Vector3 (0f, 0f, 12f) * speed * dir);
				rot += speed;

			} else {
				rot = 0f;
				dir *= -1f;
			}
		}
	}

	IEnumerator fadeIn(){

		float startTime = Time.unscaledTime;
		float fadeTime = .4f;

		CanvasGroup cg = GetComponent<CanvasGroup> ();
		cg.alpha = 0;

		while (Time.unscaledTime < startTime + fadeTime) {
			// Alpha rises by the elapsed fraction of 0.4 seconds each frame, summing to about 1
			// over the fade.
			float transition = Time.unscaledDeltaTime / fadeTime;
			cg.alpha += transition;
			yield return null;
		}

		StartCoroutine (emphasizeVideoThumb ());
	}

	IEnumerator emphasizeVideoThumb(){
		bool loop = true;

		while (loop) {
			shakeThumb = true;

			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));

			shakeThumb = false;

			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));

		}

	}

	IEnumerator slideInPreview(){
		RectTransform rectT = screenshotHolder.GetComponent<RectTransform> ();

		float startTime = Time.unscaledTime;
		float fadeTime = .4f;

		while (rectT.localPosition.y > 0 ) {
			float transition = Time.unscaledDeltaTime * 2f;

			rectT.localPosition = Vector3.Lerp(rectT.localPosition, new Vector3(0, 0, rectT.localPosition.z), transition);

			yield return null;
		}
	
	}

}
