/*
 * Drives the startup loading screen. A coroutine waits until a language is chosen if settings ask
 * for it. It then loads the static scene additively and mirrors MainManager's load message and
 * progress until its loaded flag is set, then makes that scene active. Update shows clamped
 * progress meanwhile, and afterwards runs a cool-down that fades the overlay, removes the
 * background at halfway and destroys this object. IS_NOT_STEAM_INIT swaps progress for an error
 * text in both loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class StartManager : MonoBehaviour
{
	[SerializeField] Image imageLoad;
	[SerializeField] RectTransform rectTransformFill;
	[SerializeField] RectTransform rectTransformLanguage;
	[SerializeField] Image imageFade;
	[SerializeField] TextMeshProUGUI textMsg;
	[SerializeField] TextMeshProUGUI textProgress;
	[SerializeField] TextMeshProUGUI textVersion;
	[SerializeField] GameObject goUI;
	[SerializeField] GameObject goBack;
	[SerializeField] AnimationCurve acFade;
	[SerializeField] TextMeshProUGUI textError;
	[SerializeField] TextMeshProUGUI textErrorSteamClient;

	[SerializeField] string ScencePath = "Scenees/StaticScence";

	private bool IsFinished = false;
	private bool isHalfTime = false;
	private bool isUpdateMenu = false;



	[SerializeField] SyncTimerCoolDown syncTimerCD = new SyncTimerCoolDown(10);

	void Start()
    {
		Init();
	}


	private void Init()
    {
		OpenLanguagePanel();

		textVersion.text = Settings.GetVersionStrWithV();
        textErrorSteamClient.enableAutoSizing = false;
		
		StartCoroutine(LoadStaticScene());
	}



	//Language
	private void OpenLanguagePanel()
    {
		textError.enabled = ItemLoader.CheckIfInitIsCorrupted();
		ItemLoader.LoadLanguageInit();
		isSelectLanguage = Settings.IS_LANGUAGESELECT_START;
		rectTransformLanguage.gameObject.SetActive(isSelectLanguage);
	}
	bool isSelectLanguage = true;
	public void SelectLanguage(int value) {
		// The int is cast to LANGUAGE_TYPE and its lowercase name is passed on; clearing
		// isSelectLanguage releases the waiting coroutine.
		LanguageManager.InitLanguageType(((LanguageManager.LANGUAGE_TYPE)value).ToString().ToLower(), true);
		isSelectLanguage = false;
		rectTransformLanguage.gameObject.SetActive(false);
	}

	public static bool IS_NOT_STEAM_INIT = false;

	IEnumerator LoadStaticScene()
	{
		while (isSelectLanguage) {
			Debug.Log("IS_LANGUAGESELECT_START "+ Settings.IS_LANGUAGESELECT_START);
			yield return null;
		}

		isUpdateMenu = true;
		// Additive mode keeps this loading scene alive beside the static scene.
		asyncLoad = SceneManager.LoadSceneAsync(ScencePath, LoadSceneMode.Additive);

		while (!asyncLoad.isDone) {
			yield return null;
		}

		goUI.SetActive(false);
		goUI.SetActive(true);

		while (!MainManager.IS_MAIN_LOADED) {
			// After this yield, execution continues into the progress updates below in the same
			// iteration.
			if(IS_NOT_STEAM_INIT) {
				textMsg.enabled = false;
				textProgress.enabled = false;
				imageLoad.enabled = false;
				SetBar(0);
				textErrorSteamClient.enabled = true;
				yield return null;
			}
			textMsg.text = MainManager.CURRENT_MAIN_LOAD_MSG;
			// FloorToInt rounds down, e.g. 0.456 shows [45%].
			textProgress.text = "[" + Mathf.FloorToInt(100f * MainManager.CURRENT_MAIN_LOAD_VALUE)  +"%]";
			SetBar(MainManager.CURRENT_MAIN_LOAD_VALUE);
			imageLoad.transform.Rotate(new Vector3(0,0,1), Time.deltaTime * -100);

			yield return null;
		}
		IsFinished = true;
		textProgress.text = "[100%]";
		SetBar(1);

		SceneManager.SetActiveScene(SceneManager.GetSceneByName(ScencePath));

		goUI.SetActive(false);
		goUI.SetActive(true);
		yield break;
	}

	AsyncOperation asyncLoad;
	// Update is called once per frame
	void Update()
    {
		if (!isUpdateMenu) {
			return;
		}

		if (!IsFinished || !MainManager.IS_MAIN_LOADED) {
			if (IS_NOT_STEAM_INIT) {
				textMsg.enabled = false;
				textProgress.enabled = false;
				imageLoad.enabled = false;
				SetBar(0);
				textErrorSteamClient.enabled = true;
				return;
			}
			imageLoad.transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * -100);
			// Clamping keeps this bar between 15% and 50%, e.g. progress 0.9 shows [50%];
			// asyncLoad is assigned in the same step that sets isUpdateMenu.
			textProgress.text = "["+((int)(100f * Mathf.Clamp(asyncLoad.progress, 0.15f, 0.5f))).ToString() + "%]";
			SetBar(Mathf.Clamp(asyncLoad.progress, 0.15f, 0.5f));
			return;
		}

	
		
		syncTimerCD.UpdateAsync();

		// isHalfTime makes this run once: the background is destroyed and the timer factor is set
		// to 0.5 for the rest of the fade.
		if (syncTimerCD.GetValue01() > 0.5f && !isHalfTime) {
			isHalfTime = true;
			DestroyImmediate(goBack);
			syncTimerCD.SetTimeFactor(0.5f);
		}

		imageFade.color = new Color(0, 0, 0, acFade.Evaluate(syncTimerCD.GetValue01()));
		// Needs the halfway step to have run, so this object goes only after the background.
		if (syncTimerCD.Check() && isHalfTime) {
			DestroyImmediate(gameObject);
		}
	}

	void SetBar(float value)
    {
		// 490 is the full bar width: value 0.5 gives 245, and the height is kept.
		rectTransformFill.sizeDelta = new Vector2(value * 490f, rectTransformFill.sizeDelta.y);
	}
}
