/*
 * Shows a square thumbnail of an Everyplay recording in this object's UI Image. Awake creates the
 * target texture, registers it with Everyplay and subscribes to its recording and thumbnail
 * events. Starting a recording clears the sprite and requests a thumbnail one second later. When
 * Everyplay fills the texture, or recording stops, UpdateSprite rotates the pixels if needed and
 * assigns a new sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EveryplayThumbnailSprite : MonoBehaviour
{
    private Texture2D myThumbnailTexture;
    private Sprite myThumbnailSprite;
    private Image thumbnailImage;
    private bool thumbnailReady;
    private int thumbnailWidth = 128;
    private int thumbnailHeight = 128;

    void Awake()
    {
        thumbnailImage = GetComponent<Image>();

        // Calculate thumbnail dimensions (aspect ratio is same as screen)
        float aspect = (float)Screen.height / (float)Screen.width;
        thumbnailHeight = Mathf.RoundToInt(thumbnailWidth * aspect);
        // Check rotation
        if (Screen.width < Screen.height) {
            // The square side is the shorter screen dimension, so a 1080x1920 screen gives
            // 1080x1080; RotateMatrix needs this square shape.
            thumbnailHeight = Screen.width;
            thumbnailWidth = Screen.width;
        } else {
            thumbnailHeight = Screen.height;
            thumbnailWidth = Screen.height;
        }

        // Create blank texture for texture target and set it to the thumbnail texture target
        myThumbnailTexture = new Texture2D(thumbnailWidth, thumbnailHeight, TextureFormat.RGBA32, false);
        myThumbnailTexture.wrapMode = TextureWrapMode.Clamp;

        Everyplay.SetThumbnailTargetTexture(myThumbnailTexture);
        
        Everyplay.ThumbnailTextureReady += ThumbnailTextureReady;
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
        
        Debug.Log("Awake!");
    }

    void OnDestroy()
    {
        // The events belong to the Everyplay class, so they would keep calling this component
        // after it is destroyed unless removed here.
        Everyplay.ThumbnailTextureReady -= ThumbnailTextureReady;
        Everyplay.RecordingStarted -= RecordingStarted;
        Everyplay.RecordingStopped -= RecordingStopped;
    }

    void RecordingStarted()
    {
        thumbnailImage.sprite = null;
        Debug.Log("Recording Started");

        StartCoroutine(TakeThumbnail());
    }

    void ThumbnailTextureReady(Texture2D texture, bool portrait)
    {
        // Deliveries into any other texture are ignored; the flag marks fresh pixels that still
        // need rotating.
        if (texture == myThumbnailTexture) {
            thumbnailReady = true;
            UpdateSprite();
        }
    }

    void RecordingStopped()
    {
        UpdateSprite();
    }

    IEnumerator TakeThumbnail()
    {
        yield return new WaitForSeconds(1f);
        // Request a new thumbnail
        Everyplay.TakeThumbnail();
    }

    void UpdateSprite()
    {
        // Rotate texture, once for each thumbnail delivered
        Color32[] pixels = myThumbnailTexture.GetPixels32();
        if (thumbnailReady)
            pixels = RotateMatrix(pixels, myThumbnailTexture.width);
        // Clearing the flag stops a later RecordingStopped call from rotating the same pixels a
        // second time.
        thumbnailReady = false;
        myThumbnailTexture.SetPixels32(pixels);
        myThumbnailTexture.Apply();
        
        // Create sprite
        myThumbnailSprite = Sprite.Create(myThumbnailTexture, new Rect(0, 0, thumbnailWidth, thumbnailHeight), Vector2.zero);
        thumbnailImage.sprite = myThumbnailSprite;
    }
    private static Color32[] RotateMatrix(Color32[] matrix, int n)
    {
        Color32[] ret = new Color32[n * n];
        
        for (int i = 0; i < n; ++i) {
            for (int j = 0; j < n; ++j) {
                // Output row i reads source column i from the last row to the first, a quarter
                // turn; with n=2, ret[0] takes matrix[2] and ret[1] takes matrix[0].
                ret[i * n + j] = matrix[(n - j - 1) * n + i];
            }
        }
        return ret;
    }

	void Start () {
	
	}
}
