/*
 * Pushes the inspector-chosen Language into I2 Localization's current language at start and again
 * whenever the field changes at runtime. Update compares the field with the value remembered last
 * frame and, on a difference, calls setLanguage, which maps each handled enum value to its
 * language-name string; values without a branch leave the current language unchanged.
 */
using UnityEngine;

using I2.Loc;

public class LocalizationTesting : MonoBehaviour {

	public Language currentLanguage;

	private bool changingLanguage;
	private Language previousLang;

	// Use this for initialization
	void Start () {
		setLanguage ();
	}
	
	// Update is called once per frame
	void Update () {

		// previousLang starts at the enum's default, so the first Update may reapply the language
		// Start already set.
		if (previousLang != currentLanguage) {
			changingLanguage = true;
		}
	
		if (changingLanguage) {
			setLanguage ();

			changingLanguage = false;
		}

		previousLang = currentLanguage;
	}

	void setLanguage(){
		if (currentLanguage == Language.English) {
			I2.Loc.LocalizationManager.CurrentLanguage = "English"; 
		}
		if (currentLanguage == Language.Chinese) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Chinese"; 
		}

		if (currentLanguage == Language.Russian) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Russian"; 
		}

		if (currentLanguage == Language.French) {
			I2.Loc.LocalizationManager.CurrentLanguage = "French"; 
		}

		if (currentLanguage == Language.German) {
			I2.Loc.LocalizationManager.CurrentLanguage = "German"; 
		}

		if (currentLanguage == Language.Italian) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Italian"; 
		}

		if (currentLanguage == Language.Korean) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Korean"; 
		}

		if (currentLanguage == Language.Spanish) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Spanish"; 
		}

		if (currentLanguage == Language.Portuguese) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Portuguese"; 
		}

		if (currentLanguage == Language.Thai) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Thai"; 
		}

		if (currentLanguage == Language.Vietnamese) {
			I2.Loc.LocalizationManager.CurrentLanguage = "Vietnamese"; 
		}
	}
}
