/*
 * Pulses a UI element in a loop, each pulse scaling its RectTransform from 1 to 2 while its
 * CanvasGroup alpha drops from 1 to 0, then snapping back. It runs on unscaled time, so it keeps
 * going when timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GrowAndFadeUI : MonoBehaviour
{
    private bool loop = true;
    public float waitTime = 1.75f;
	public float animationDuration = 1f;
    
   	// Use this for initialization
	void Start ()
	{
	    // OnEnable has already started the loop; restart it so only one runs.
	    StopCoroutine("kickThingsOff");
	    StartCoroutine("kickThingsOff");
	}

    void OnEnable()
    {
        StopCoroutine("kickThingsOff");
        StartCoroutine("kickThingsOff");
    }
	
	// Update is called once per frame
	void Update ()
	{
	}

    IEnumerator kickThingsOff()
    {
        while (loop)
        {
            // The pulse is not awaited, so if animationDuration exceeds waitTime, pulses overlap.
            StartCoroutine(growNFade());
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(waitTime));
        }
    }

    IEnumerator growNFade()
    {
        float startTime = UnityEngine.Time.unscaledTime;
        float duration = 0.85f;
        var rectT = transform.GetComponent<RectTransform>();
        var cg = transform.GetComponent<CanvasGroup>();
        var startingScale = rectT.localScale;
        cg.alpha = 1;

        float currentLerpTime = 0;
        var targetScale = 2;

        float seconds = animationDuration;
	float theScale = 0f;
        while (currentLerpTime <= seconds)
        {

            currentLerpTime += Time.unscaledDeltaTime;
            float t = currentLerpTime / seconds;
            // Smootherstep easing: at t = 0.5 it gives 0.5, so the scale is 1.5 and the alpha is
            // 0.5. The last frame can push t past 1, but Lerp clamps it.
            t = t * t * t * (t * (6f * t - 15f) + 10f);

            theScale = Mathf.Lerp(1, targetScale, t);

            rectT.localScale = new Vector3(theScale, theScale, theScale);

            // Alpha falls as the scale grows, so it reaches 0 at scale 2.
            cg.alpha = 2f - theScale;

            yield return null;
        }

        cg.alpha = 0;

        transform.localScale = new Vector3(1,1,1);

        yield return true;


    }
    
    

}
