/*
 * Holds references to every UI panel script and to the three canvas roots (main menu, game and
 * top), and drives their setup and switching. Init must run first: it activates start objects,
 * copies the dark panel colour into shared constants, initializes the panels, activates or nulls
 * them, then collects language texts and sizes the hair lines. InitAfter then cycles the canvas
 * roots and enters MAIN mode. SetUIMode and SetUIVisisble pick which canvases draw, Update tracks
 * mouse movement and the click-allowed state, and LateUpdate flushes deferred text work. The
 * colour, line and language helpers each search all marker components below this transform.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//manager script for all UI Stuff
public partial class UIManager : MonoBehaviour
{
	//custom canvas not the default one
	[SerializeField]
	public Canvas CanvasThis;

	//gameobjects from the scene
	//one big gameobject for blocking all screen with animation distance for mouse moves..
	[SerializeField] public GameObject GOUIBlocker;

	//scripts from canvas!
	[SerializeField] public UITutorialPanelScript UITutorialPanelScript;
	[SerializeField] public FpsPanelScript FpsPanelScript;
	[SerializeField] public UILoadingScreenPanelScript UILoadingScreenPanelScript;
	[SerializeField] public UIMainSurePanelScript UIMainSurePanelScript;
	[SerializeField] public UIMainSavePatternPanelScript UIMainSavePatternPanelScript;
	[SerializeField] public UIWeaponStatsPanelScript UIWeaponStatsPanelScript;
	[SerializeField] public UIPriorityStatsPanelScript UIPriorityStatsPanelScript;
	[SerializeField] public UIItemProductionPanelScript UIItemProductionPanelScript;
	[SerializeField] public UIInfoPanelScript UIInfoPanelScript;
	[SerializeField] public UIGeneralInfoPanelScript UIGeneralInfoPanelScript;
	[SerializeField] public UIMainPanelScript UIMainPanelScript;
	[SerializeField] public UITopMainPanelScript UITopMainPanelScript;
	[SerializeField] public UIMouseHitInfoPanelScript UIMouseHitInfoPanelScript;
	[SerializeField] public UINpcActionPanelScript UINpcActionPanelScript;
	[SerializeField] public UIIconsOverviewPanel UIIconsOverviewPanel;
	[SerializeField] public UIMainActionMenusPanelScript UIMainActionMenusPanelScript;
	[SerializeField] public UIResourceOverViewPanelScript UIResourceOverViewPanelScript;
	[SerializeField] public UILogPanelScript UILogPanelScript;
	[SerializeField] public UIBuildComponentPreBuildAreaPanelScript UIBuildComponentPreBuildAreaPanelScript;
	[SerializeField] public UIZoneAreaBuildPanelScript UIZoneAreaBuildPanelScript;
	[SerializeField] public UIEventPanelScript UIEventPanelScript;
	[SerializeField] public UISpeedPanelScript UISpeedPanelScript;
	[SerializeField] public UIColorPickerPanelScript UIColorPickerPanelScript;
	[SerializeField] public UIItemInfoPanelScript UIItemInfoPanelScript;
	[SerializeField] public UIRoomInfoPanelScript UIRoomInfoPanelScript;
	[SerializeField] public UIMPControlPanelScript UIMPControlPanelScript;
	[SerializeField] public UISquadMenuPanelScript UISquadMenuPanelScript;
	[SerializeField] public UINameChangePanelScript UINameChangePanelScript;
	[SerializeField] public UINpcSelectionPanelScript UINpcSelectionPanelScript;
	[SerializeField] public UIItemSelectionPanelScript UIItemSelectionPanelScript;
	[SerializeField] public UIBCSelectionPanelScript UIBCSelectionPanelScript;
	[SerializeField] public UIAIPlayerSelectionPanelScript UIAIPlayerSelectionPanelScript;
	[SerializeField] public UISurePanelScript UIIngameSurePanelScript;
	[SerializeField] public UINpcSkillInfoPanelScript UINpcSkillInfoPanelScript;
	[SerializeField] public UIContructionInfoPanelScript UIContructionInfoPanelScript;
	[SerializeField] public UIClothChangeMainPanelScript UIClothChangeMainPanelScriptIngame;
	[SerializeField] public UINetworkConnectInfoPanelScript UINetworkConnectInfoPanelScript;
	[SerializeField] public UINetworkReadyInfoPanelScript UINetworkReadyInfoPanelScript;
	[SerializeField] public UIToolTipPanelScript UIToolTipPanelScript;
	[SerializeField] public UIIngameInfoMsgMenuPanelScript UIIngameInfoMsgMenuPanelScript;
	[SerializeField] public UISavingInfoPanelScript UISavingInfoPanelScript;
	[SerializeField] public UIStartScreenMenu UIStartScreenMenu;
	[SerializeField] public UIStartCommunityMenu UIStartCommunityMenu;
	[SerializeField] public UIStartCreditsMenu UIStartCreditsMenu;
	[SerializeField] public UITradeMainPanelScript UITradeMainPanelScript;
	[SerializeField] public UIQuestMainPanelScript UIQuestMainPanelScript;
	[SerializeField] public UIExceptionHandler UIExceptionHandler;
	[SerializeField] public UIMainNTCoopPanelScript UIMainNTCoopPanelScript;
	[SerializeField] public UIPrisonerInfoPanelScript UIPrisonerInfoPanelScript;

	[SerializeField] public Color ColorLinesNormal = new Color(1, 1, 1, 1);
	/// <summary>
	/// Init passes this to SetAllColors, and ResetHairLines makes it CurrentLinesColor; each
	/// channel is 190/255, about 0.745.
	/// </summary>
	[SerializeField] public Color ColorLinesDark = new Color(190.0f / 255.0f, 190.0f / 255.0f, 190.0f / 255.0f, 1.0f);
	public float LinesColor = (50.0f / 255.0f);
	/// <summary>
	/// The last line colour applied; SetAllColors and ResetHairLines overwrite it.
	/// </summary>
	public Color CurrentLinesColor = new Color(1, 1, 1, 1);

	[SerializeField]
	public Sprite SpriteEmpty;

	//all ui canvas gameobjects
	[SerializeField] public GameObject UIMain;
	[SerializeField] public GameObject UIGame;
	[SerializeField] public GameObject UITop;

	/// <summary>
	/// Init copies this into several MainManager.Constants colours, and SetPanelColors overwrites
	/// its alpha with PanelAlpha before using it.
	/// </summary>
	[SerializeField] public Color ColorPanelsDark = new Color(0, 0, 0, 1);
	public float PanelAlpha = 1;



	/// <summary>
	/// SetUIVisisble activates this object while the UI is hidden and deactivates it when the UI is
	/// shown.
	/// </summary>
	[SerializeField] public GraphicRaycaster RayCasterUIBlockAllMode;
	/// <summary>
	/// Thickness that ResetHairLines passes to ResetHairLine; at 1920 screen pixels wide it comes
	/// out as exactly this many units.
	/// </summary>
	public float HairLineSize = 2;

	[SerializeField]
	public List<GameObject> GOsActivateOnStart = new List<GameObject>();
	[SerializeField]
	EventSystem eventSystem;
	[SerializeField]
	private List<GraphicRaycaster> graphicRaycasters;
	[SerializeField]
	private GameObject GOUIPanelIngameClickAllowed;

	/// <summary>
	/// Created once in Init and reused by every debug raycast in Update, so nothing is allocated
	/// per frame.
	/// </summary>
	PointerEventData pointerEventData;

	List<RaycastResult> raycastResults = new List<RaycastResult>(64);
	/// <summary>
	/// Cleared and refilled each debug frame; the preset capacity keeps it from growing on most
	/// frames.
	/// </summary>
	List<RaycastResult> totalRayCastResults = new List<RaycastResult>(256);

	public UIMODE UIMode;
	public enum UIMODE
	{
		/// <summary>
		/// The aliases below share these values, so NONE and MENU take the MAIN case in SetUIMode's
		/// switch and DEFAULT takes the GAME case.
		/// </summary>
		MAIN, GAME, ONLY_BACKGROUND,
		// Other names the menus use: the main-menu canvas (in game: Escape, F1, the settings' "Main menu") and the game view.
		NONE = MAIN, MENU = MAIN, DEFAULT = GAME
	}
	/// <summary>
	/// Static, so one flag covers the whole process; SetUIVisisble compares against it and returns
	/// early when it already matches.
	/// </summary>
	public static bool IS_UI_VISISBLE = true;
	// Set by panels that open a selection panel over themselves.
	public static bool IsClosingPanels;
	private Vector3 lastMousePosition;


	/// <summary>
	/// Scales a screen pixel position to a 1920x1080 reference space, for example (640,360) on a
	/// 1280x720 screen becomes (960,540).
	/// </summary>
	public static Vector2 GetUIPosition(Vector2 p)
	{
		p.x = p.x / Screen.width * 1920f;
		p.y = p.y / Screen.height * 1080f;
		return p;
	}
	GameObject UIGOCurrent;
	/// <summary>
	/// True for a frame in which Input.mousePosition differs from its value at the previous Update.
	/// </summary>
	public static bool IS_MOUSE_MOVED;
	public void Init()
	{
		// These objects are switched on before any panel Init call below runs.
		foreach (var item in GOsActivateOnStart)
		{
			item.SetActive(true);
		}

		MainManager.Constants.COLOR_BACKGROUND_GENERAL = ColorPanelsDark;
		MainManager.Constants.COLOR_BCM_NORMAL = ColorPanelsDark;
		MainManager.Constants.COLOR_MAINMENU_SCENARIO_PANEL_ENABLED = ColorPanelsDark;
		MainManager.Constants.COLOR_MAINMENU_SCENARIO_PANEL_DISABLED = ColorPanelsDark;

		// These two constants keep their own alpha and only take the red, green and blue of the
		// dark panel colour.
		MainManager.Constants.COLOR_LOGINFO_BUTTON_NORMAL = new Color(ColorPanelsDark.r, ColorPanelsDark.g, ColorPanelsDark.b, MainManager.Constants.COLOR_LOGINFO_BUTTON_NORMAL.a);
		MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_NORMAL = new Color(ColorPanelsDark.r, ColorPanelsDark.g, ColorPanelsDark.b, MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_NORMAL.a);

		UINetworkConnectInfoPanelScript.Init();
		UINetworkReadyInfoPanelScript.Init();
		UIMainSurePanelScript.Init();
		UIMainSavePatternPanelScript.Init();
		// This panel's object is activated here, before its Init call further down.
		UINpcActionPanelScript.gameObject.SetActive(true);
		UIIconsOverviewPanel.Init();
		UIMainPanelScript.Init();

		UIResourceOverViewPanelScript.Init();
		UIMainActionMenusPanelScript.Init();
		UINpcActionPanelScript.Init();
		UITopMainPanelScript.Init();
		UIClothChangeMainPanelScriptIngame.Init();
		UINpcSkillInfoPanelScript.Init();
		UIRoomInfoPanelScript.Init();

		UIMPControlPanelScript.Init();
		UISquadMenuPanelScript.Init();
		UIIngameInfoMsgMenuPanelScript.Init();

		UIEventPanelScript.Init();

		UIStartScreenMenu.Init();
		UIStartCommunityMenu.Init();
		UIStartCreditsMenu.Init();

		UISpeedPanelScript.Init();
		UIItemSelectionPanelScript.Init();
		UIAIPlayerSelectionPanelScript.Init();
		UIBCSelectionPanelScript.Init();
		UIItemInfoPanelScript.Init();
		UIPrisonerInfoPanelScript.Init();

		LoadAllTutorialHintPanels();
		UITutorialPanelScript.Init();
		UIWeaponStatsPanelScript.Init();
		UIPriorityStatsPanelScript.Init();
		UINpcSelectionPanelScript.Init();
		UITradeMainPanelScript.Init();
		UIQuestMainPanelScript.Init();
		UIItemProductionPanelScript.Init();
		UIExceptionHandler.Init();
		UIMainNTCoopPanelScript.Init();


		//now active all panels (gameobjects) after the init and after disable the script rendering on the object!!
		//active panels after activating is no valid action!
		UIMainSurePanelScript.gameObject.SetActive(true);
		UIMainSurePanelScript.SetNull();

		UIStartScreenMenu.gameObject.SetActive(true);
		UIStartCommunityMenu.gameObject.SetActive(true);
		UIStartCreditsMenu.gameObject.SetActive(true);
		UINetworkReadyInfoPanelScript.gameObject.SetActive(true);
		UINetworkConnectInfoPanelScript.gameObject.SetActive(true);
		UIRoomInfoPanelScript.gameObject.SetActive(false);
		UIContructionInfoPanelScript.SetNull();
		UINameChangePanelScript.SetNull();
		UIIngameSurePanelScript.SetNull();
		UINpcSelectionPanelScript.SetNull();
		UIItemSelectionPanelScript.SetNull();
		UIBCSelectionPanelScript.SetNull();
		UINpcSkillInfoPanelScript.SetNull();
		UIAIPlayerSelectionPanelScript.SetNull();

		// Update reuses this pointer data for its cursor raycasts, so it has to exist before
		// IS_SHOW_CURSORINFO takes effect.
		pointerEventData = new PointerEventData(eventSystem);

		// SetAllColors also runs SetPanelColors; ResetHairLines then sets CurrentLinesColor again
		// and resizes the marked lines for the current screen.
		SetAllColors(ColorLinesDark);
		GetLanguageTexts();
		ResetHairLines();
		SetAllMainSelectButtonColors();
		LoadAllTutorialHintPanels();
		// Passes isDev as true whenever Settings.IS_GAMEMODE is false.
		RGS(!Settings.IS_GAMEMODE);
	}
	/// <summary>
	/// Turns each canvas root off and on again, which makes Unity run OnDisable and then OnEnable
	/// on the active components beneath it, and then shows the main menu.
	/// </summary>
	public void InitAfter()
	{
		UIGame.gameObject.SetActive(false);
		UIGame.gameObject.SetActive(true);


		UITop.gameObject.SetActive(false);
		UITop.gameObject.SetActive(true);

		UIMain.gameObject.SetActive(false);
		UIMain.gameObject.SetActive(true);

		SetUIMode(UIMODE.MAIN);
	}
	/// <summary>
	/// Every call first disables all three canvases and the main raycaster, so each mode enables
	/// only its own set; the game root's raycaster is not touched here.
	/// </summary>
	public void SetUIMode(UIMODE uiMode)
	{
		UIMode = uiMode;
		UIMain.gameObject.GetComponent<Canvas>().enabled = false;
		UIMain.gameObject.GetComponent<GraphicRaycaster>().enabled = false;
		UIGame.gameObject.GetComponent<Canvas>().enabled = false;
		UITop.gameObject.GetComponent<Canvas>().enabled = false;

		switch (UIMode)
		{
			case UIMODE.MAIN:
				UIMain.gameObject.GetComponent<Canvas>().enabled = true;
				UIMain.gameObject.GetComponent<GraphicRaycaster>().enabled = true;
				SetCursorLock(false);

				break;
			case UIMODE.GAME:
				UIGame.gameObject.GetComponent<Canvas>().enabled = true;
				UITop.gameObject.GetComponent<Canvas>().enabled = true;
				SetCursorLock(false);
				CloseSettings();

				break;
			// Leaves all three canvases disabled and only unlocks the cursor.
			case UIMODE.ONLY_BACKGROUND:
				SetCursorLock(false);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Returns the main menu from settings to MAIN_MENU only while the settings hider is active;
	/// the top settings panel and its button are reset every time.
	/// </summary>
	private void CloseSettings()
	{
		if (UIMainPanelScript.UIMainSettingsPanelScript.uiShiftHider.IS_ACTIVE)
		{
			UIMainPanelScript.SetMainMenuMode(global::UIMainPanelScript.MAIN_MENU_MODE.MAIN_MENU);
		}
		UITopMainPanelScript.UITopSettingsPanelScript.SetActive(false);
		UITopMainPanelScript.ButtonIngameSettings.SetSelected(false);
	}

	/// <summary>
	/// Has no counting, so one call with false undoes any number of calls with true.
	/// </summary>
	public void BlockUI(bool isBlock)
	{
		GOUIBlocker.SetActive(isBlock);
	}

	/// <summary>
	/// Every SetUIMode branch passes false, so in this code the cursor stays visible and unlocked.
	/// </summary>
	private static void SetCursorLock(bool set_lock)
	{
		if (set_lock)
		{
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
		else
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}

	/// <summary>
	/// Works only in GAME mode and only when the value changes, so repeated calls do nothing; it
	/// toggles this canvas, the game canvas and the normal path visuals together.
	/// </summary>
	public void SetUIVisisble(bool value)
	{

		if (IS_UI_VISISBLE == value || MainManager.UIManager.UIMode != UIMODE.GAME)
		{
			return;
		}
		IS_UI_VISISBLE = value;
		MainManager.UIManager.CanvasThis.enabled = IS_UI_VISISBLE;
		MainManager.UIManager.UIGame.GetComponent<Canvas>().enabled = IS_UI_VISISBLE;
		MainManager.VisualisationManager.PathControllerNormal.SetVisible(IS_UI_VISISBLE);

		// While the UI is hidden the block-all raycaster is active.
		MainManager.UIManager.RayCasterUIBlockAllMode.gameObject.SetActive(!IS_UI_VISISBLE);

	}

	/// <summary>
	/// Refreshed in every Update from UIGameClickAllowedPanel.IS_ON; the debug raycast branch can
	/// also set it to true.
	/// </summary>
	public bool IsInGameClickAllowed { get; private set; }
	void Update()
	{
		IsInGameClickAllowed = UIGameClickAllowedPanel.IS_ON;
		// Compares against the position saved in the previous frame, then saves the current one
		// for the next frame.
		UIManager.IS_MOUSE_MOVED = lastMousePosition != Input.mousePosition;

		lastMousePosition = Input.mousePosition;
		if (DebugSettings.IS_SHOW_CURSORINFO)
		{
			pointerEventData.position = Input.mousePosition;

			totalRayCastResults.Clear();

			// Each raycaster appends to the same list without a shared sort, so index 0 is the
			// first hit of the first raycaster in list order that hit anything.
			foreach (var ray in graphicRaycasters)
			{
				ray.Raycast(pointerEventData, totalRayCastResults);
			}

			// With no hit, the current object is cleared and IsInGameClickAllowed keeps the value
			// copied from IS_ON.
			if (totalRayCastResults.Count == 0)
			{
				UIGOCurrent = null;
				return;
			}

			if (totalRayCastResults[0].gameObject == GOUIPanelIngameClickAllowed)
			{
				IsInGameClickAllowed = true;
			}


			UIGOCurrent = totalRayCastResults[0].gameObject;
			Log.Writeln(totalRayCastResults[0].gameObject.name);

		}
	}

	/// <summary>
	/// Colours only markers that have an Image and isResetColor set, then re-applies panel colours
	/// so both kinds change in one call.
	/// </summary>
	public void SetAllColors(Color color)
	{
		CurrentLinesColor = color;

		List<UIImageColorTool> results = new List<UIImageColorTool>();
		Tools.GetAllComponentsOfType<UIImageColorTool>(transform, results);
		foreach (var item in results)
		{
			if (item.GetComponent<Image>() != null && item.isResetColor)
			{
				item.GetComponent<Image>().color = CurrentLinesColor;
			}

		}
		SetPanelColors();
	}


	public void SetPanelColors()
	{
		// PanelAlpha is written into the shared colour itself, so the change lasts after this
		// call.
		ColorPanelsDark.a = PanelAlpha;

		List<UIPanelColorTool> results = new List<UIPanelColorTool>();
		Tools.GetAllComponentsOfType<UIPanelColorTool>(transform, results);
		foreach (var item in results)
		{
			if (item.GetComponent<Image>() == null)
			{
				continue;
			}
			// With IsUseAlpha, the image keeps its own alpha and only takes the RGB; otherwise it
			// takes ColorPanelsDark whole, including PanelAlpha as alpha.
			if (item.IsUseAlpha)
			{
				item.GetComponent<Image>().color = new Color(ColorPanelsDark.r, ColorPanelsDark.g,
					 ColorPanelsDark.b, item.GetComponent<Image>().color.a);
			}
			else
			{
				item.GetComponent<Image>().color = ColorPanelsDark;
			}
		}
	}

	/// <summary>
	/// Resets CurrentLinesColor to ColorLinesDark before the loop, then resizes and recolours only
	/// markers that have a RectTransform and isResetLine set.
	/// </summary>
	public void ResetHairLines()
	{
		List<UIImageColorTool> results = new List<UIImageColorTool>();

		Tools.GetAllComponentsOfType<UIImageColorTool>(transform, results);

		Log.Writeln(Log.INFO, "HairLines changed " + Screen.width + "x" + Screen.height);

		CurrentLinesColor = ColorLinesDark;

		foreach (var item in results)
		{
			RectTransform r = item.GetComponent<RectTransform>();
			if (r != null && item.isResetLine)
			{
				ResetHairLine(r, HairLineSize);
				item.ResetColor();
			}
		}
	}

	public void SetAllMainSelectButtonColors()
	{
		List<UIMainSelectButtonPanelScript> results = new List<UIMainSelectButtonPanelScript>();

		Tools.GetAllComponentsOfType<UIMainSelectButtonPanelScript>(transform, results);

		foreach (var item in results)
		{
			item.UpdateSelectedFromStart();
		}
	}

	static List<UILanguageText> uiLanguageTexts = new List<UILanguageText>();

	public void GetLanguageTexts()
	{
		Tools.GetAllComponentsOfType<UILanguageText>(transform, uiLanguageTexts);
	}

	public static void ResetLanguages()
	{
		foreach (var item in uiLanguageTexts)
		{
			item.InitFromUIManager();
			item.ResetEntry();
		}
	}

	public void ResetLanguageEntries()
	{
		foreach (var item in uiLanguageTexts)
		{
			item.ResetEntry();
		}
	}

	public void LoadAllTutorialHintPanels()
	{
		UITutorialPanelScript.ReInitHints();
	}

	/// <summary>
	/// Thins a line along its short axis to match the screen; rects wider than tall are horizontal,
	/// while square or taller ones are treated as vertical, and the long axis keeps its sizeDelta.
	/// </summary>
	public void ResetHairLine(RectTransform rectTransform, float size)
	{
		Vector2 sizeDeltaRect = new Vector2(rectTransform.rect.width, rectTransform.rect.height);

		float width = 1920;
		float realWidth = Screen.width;
		float realHeight = Screen.height;
		float aspectRatioSreen = (float)Screen.height / (float)Screen.width;

		// Very wide screens, with height/width under 0.45, use their real width as the reference;
		// for example 3440x1440 gives 0.419, so a vertical line gets 1/(3440/3440)*2 = 2.
		if (Screen.width > width && aspectRatioSreen < 0.45f)
		{
			width = Screen.width;
		}

		// At 1920x1080 a horizontal line gets 1/(1080/1080)*2 = 2; at 3840x2160 the reference
		// stays 1920, so it gets 1/(2160/1080)*2 = 1, the same as a vertical line's
		// 1/(3840/1920)*2.
		if (sizeDeltaRect.x > sizeDeltaRect.y)
		{
			sizeDeltaRect.x = rectTransform.sizeDelta.x;
			sizeDeltaRect.y = 1 / ((float)Screen.height / (float)Mathf.FloorToInt(width * aspectRatioSreen)) * size;

		}
		else
		{
			sizeDeltaRect.x = 1 / ((float)Screen.width / width) * size;
			sizeDeltaRect.y = rectTransform.sizeDelta.y;
		}

		rectTransform.sizeDelta = sizeDeltaRect;
		rectTransform.localScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// Public static and not readonly, so a write from anywhere changes these for every reader.
	/// </summary>
	public static Vector2 POSITION_CONSTRUCTION_INFO_ZONES = new Vector2(251, 0);
	public static Vector2 POSITION_CONSTRUCTION_INFO_BUILD = new Vector2(463, 0);
	public static Vector2 POSITION_CONSTRUCTION_INFO_MPCONTROL = new Vector2(252, 0);
	public static Vector2 POSITION_CONSTRUCTION_INFO_SQUADMENU = new Vector2(252, 0);
	public static Vector2 POSITION_CONSTRUCTION_INFO_MOVE = new Vector2(518, 0);

	public static Vector3 POSITION_BUILDMENU_NORMAL = new Vector3(463, 0, 510);
	public static Vector3 POSITION_BUILDCOMPONENTMENU_NORMAL = new Vector3(518, 0, 478);
	public static Vector3 POSITION_BUILDCOMPONENTMENU_PRISON = new Vector3(518, 0, 530);
	public static Vector3 POSITION_ITEMZONEMENU_NORMAL = new Vector3(518, 0, 478);
	public static Vector3 POSITION_NPCMENU_NORMAL = new Vector3(518, 0, 518);
	public static Vector3 POSITION_NPCMENU_CLOTHES = new Vector3(518, 0, 613);
	public static Vector3 POSITION_ITEMCONTAINERMENU_NORMAL = new Vector3(408, 0, 400);
	public static Vector3 POSITION_BUILDCOMPONENTPREMENU_NORMAL = new Vector3(408, 0, 400);
	public static Vector3 POSITION_PLANTINFOMENU_NORMAL = new Vector3(408, 0, 400);

	public static Vector3 POSITION_SQUADMENU_NAME = new Vector3(252, 0, 350);
	public static Vector3 POSITION_PLANTZONEMENU_NORMAL = new Vector3(488, 0, 359);
	public static Vector3 POSITION_PLANTZONEMENU_OUT = new Vector3(865, 0, 359);
	public static Vector3 POSITION_ITEM_MENU_CRAFT_INFO = new Vector3(896, 0, 478);

	/// <summary>
	/// Forwards to the five panels that hold dynamically built content.
	/// </summary>
	public void DestroyAll()
	{
		UIIconsOverviewPanel.DestroyAll();
		UIResourceOverViewPanelScript.DestroyAll();
		UITopMainPanelScript.DestroyAll();
		UIIngameInfoMsgMenuPanelScript.DestroyAll();
		UIEventPanelScript.DestroyAll();
	}

	/// <summary>
	/// Hands the reset over to the mode change manager; no UI state is changed here.
	/// </summary>
	public void ResetToStart()
	{
		MainManager.ModeChangeManager.ResetModes();
	}

	/// <summary>
	/// Passes the same flag to the main panel and to three nested panels.
	/// </summary>
	public void RGS(bool isDev)
	{
		UIMainPanelScript.RGS(isDev);

		UITopMainPanelScript.UITopSettingsPanelScript.RGS(isDev);
		UINpcActionPanelScript.RGS(isDev);
		UIMainActionMenusPanelScript.UIBuildComponentPanelScript.RGS(isDev);
	}

	/// <summary>
	/// Re-initializes top bar and resource panels for a new game, and ends with the overview mode
	/// reset.
	/// </summary>
	public void ResetAfterGameStarted()
	{
		UITopMainPanelScript.UITopActionsPanelScript.ReInitPanels();
		UITopMainPanelScript.UITopSettingsPanelScript.ResetAfterGameStarted();
		UIResourceOverViewPanelScript.ResetAfterGameStarted();
		UITopMainPanelScript.UITopStatisticsPanelScript.UITopStatisticsWorldPanelScript.ReInitButtonsOnNewGame();
		UITopMainPanelScript.UITopDiplomacyPanelScript.ResetAfterGameStarted();

		UITopMainPanelScript.ResetOnOverViewModeChange();
	}

	/// <summary>
	/// After a load, only the resource overview needs resetting here.
	/// </summary>
	public void ResetAfterLoadGame()
	{
		UIResourceOverViewPanelScript.ResetAfterLoadGame();
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so deferred text updates see that frame's
	/// changes.
	/// </summary>
	void LateUpdate()
	{
		UITextMeshTools.UpdateLater();
	}
}
