using UnityEngine;

/// <summary>
/// The scene's holder of the UI screens, read by the scripts that show and hide them.
/// </summary>
public class UIScreenController : MonoBehaviour {

	public GameObject levelStartScreen;
	public GameObject gameOverlayScreen;
	public GameObject pauseScreen;
	public GameObject circularProgress;
	public GameObject endScreen;
	public GameObject loadScreen;
	public GameObject levelArtPanel;
	public GameObject[] endStars;
	public GameObject screenshotScreen;
}
