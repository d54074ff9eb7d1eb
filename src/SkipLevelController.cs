using UnityEngine;

public class SkipLevelController : MonoBehaviour {

	public static SkipLevelController instance;
	public GameObject skipLevelButton;
	public GameObject unlockLevelsButton;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Skipping is offered on the highest unlocked level, and unlocking while levels stay locked.
	/// </summary>
	public void showAvailableButtons () {
		int activatedLevels = PlayerPrefs.GetInt("ActivatedLevels");
		int currentLevelNumber = int.Parse(Application.loadedLevelName.Replace("Level", string.Empty));
		skipLevelButton.SetActive(activatedLevels <= currentLevelNumber && activatedLevels < 12);
		unlockLevelsButton.SetActive(activatedLevels < 12);
	}
}
