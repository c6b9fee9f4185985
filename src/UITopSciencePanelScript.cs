/*
 * Builds and runs the science-tree screen. For each entry in ItemDataBase.DataBaseSPA it creates
 * one background panel and one select button under the same string key. It then places a slot
 * panel for each non-ignored science field on the panel named by that field's PanelId, and draws
 * elbow connectors from each required field to the field that needs it. ReInit must run its steps
 * in order because slot and connector creation look panels up by PanelId, and DestroyAll empties
 * all four collections before a rebuild. Screen positions come from grid coordinates scaled by the
 * static size and spacing constants.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITopSciencePanelScript : MonoBehaviour
{
	/// <summary>
	/// Origin of the grid in anchored coordinates, added to every slot position; rows are laid out
	/// downward from START_Y.
	/// </summary>
	public static float START_X;

	public static float START_Y;

	[SerializeField]
	public UIShiftHider uiShiftHider;

	[SerializeField]
	public Color ColorGreen;

	[SerializeField]
	public GameObject PrefabUIScienceFieldConnectionImage;

	[SerializeField]
	public GameObject PrefabUIScienceFieldSlotPanel;

	[SerializeField]
	public UITopScienceCurrentPanelScript UITopScienceCurrentPanelScript;

	[SerializeField]
	public UITopScienceCurrentInfoPanelScript UITopScienceCurrentInfoPanelScript;

	[SerializeField]
	public UITopScienceFieldDiscriptionPanelScript UITopScienceFieldDiscriptionPanelScript;

	/// <summary>
	/// Slots created by InitUIScienceFieldSlotPanels; DestroyAll destroys their GameObjects and
	/// clears the list.
	/// </summary>
	public List<UITopScienceFieldSlotPanelScript> UITopScienceFieldSlotPanelScripts = new List<UITopScienceFieldSlotPanelScript>();

	public List<UITopScienceFieldConnectorImagePanelScript> UITopScienceFieldConnectorImagePanelScripts = new List<UITopScienceFieldConnectorImagePanelScript>();

	[SerializeField]
	private GameObject prefabUISciencePanel;

	[SerializeField]
	private Transform parentUISciencePanels;

	[SerializeField]
	private GameObject prefabUISciencePanelButton;

	[SerializeField]
	private Transform parentUISciencePanelButtons;

	/// <summary>
	/// Keyed by DataBaseSPA key, the same keys as uiSciencePanelButtons; ButtonActionSwitchPanel
	/// relies on that match to show the panel for a clicked button.
	/// </summary>
	private Dictionary<string, UITopScienceBackGroundListener> uiSciencePanels = new Dictionary<string, UITopScienceBackGroundListener>();

	private Dictionary<string, UIMainSelectButtonPanelScript> uiSciencePanelButtons = new Dictionary<string, UIMainSelectButtonPanelScript>();

	/// <summary>
	/// Grid steps derive from these: a column is PANELWIDTH + PANEL_DIST_X = 337 wide and a row is
	/// PANELHEIGHT + PANEL_DIST_Y = 101 tall.
	/// </summary>
	public static float PANELHEIGHT = 68f;

	public static float PANELWIDTH = 275f;

	public static float PANEL_DIST_X = 62f;

	public static float PANEL_DIST_Y = 33f;

	/// <summary>
	/// Arrow head size; line segments ending at an arrow are shortened by half of ARROWSIZE_X so
	/// they stop under the head.
	/// </summary>
	public static float ARROWSIZE_X = 12f;

	public static float ARROWSIZE_Y = 16f;

	/// <summary>
	/// DestroyImmediate removes the objects at once rather than at frame end, so a ReInit in the
	/// same frame finds only the new children; each collection is cleared so no destroyed
	/// references remain.
	/// </summary>
	public void DestroyAll()
	{
		foreach (UITopScienceFieldSlotPanelScript uITopScienceFieldSlotPanelScript in UITopScienceFieldSlotPanelScripts)
		{
			UnityEngine.Object.DestroyImmediate(uITopScienceFieldSlotPanelScript.gameObject);
		}
		UITopScienceFieldSlotPanelScripts.Clear();
		foreach (UITopScienceFieldConnectorImagePanelScript uITopScienceFieldConnectorImagePanelScript in UITopScienceFieldConnectorImagePanelScripts)
		{
			UnityEngine.Object.DestroyImmediate(uITopScienceFieldConnectorImagePanelScript.gameObject);
		}
		UITopScienceFieldConnectorImagePanelScripts.Clear();
		foreach (KeyValuePair<string, UITopScienceBackGroundListener> uiSciencePanel in uiSciencePanels)
		{
			UnityEngine.Object.DestroyImmediate(uiSciencePanel.Value.gameObject);
		}
		uiSciencePanels.Clear();
		foreach (KeyValuePair<string, UIMainSelectButtonPanelScript> uiSciencePanelButton in uiSciencePanelButtons)
		{
			UnityEngine.Object.DestroyImmediate(uiSciencePanelButton.Value.gameObject);
		}
		uiSciencePanelButtons.Clear();
	}

	/// <summary>
	/// Panels must exist first because slot and connector creation index uiSciencePanels by
	/// PanelId; the refresh calls that follow iterate the lists those two steps fill.
	/// </summary>
	public void ReInit()
	{
		ReInitSciencePanels();
		InitUIScienceFieldSlotPanels();
		InitUIScienceFieldConnectionImages();
		ReInitCurrentScienceFieldProgressInfo();
		ReInitScienceFields();
		UITopScienceCurrentInfoPanelScript.Init();
		UITopScienceCurrentPanelScript.Init();
		UITopScienceFieldDiscriptionPanelScript.Init();
		UITopScienceCurrentInfoPanelScript.ReInitFromSet();
		UITopScienceFieldDiscriptionPanelScript.gameObject.SetActive(false);
	}

	/// <summary>
	/// Forwards ResetID to every slot; connectors are not touched.
	/// </summary>
	public void ResetIDs()
	{
		foreach (UITopScienceFieldSlotPanelScript uITopScienceFieldSlotPanelScript in UITopScienceFieldSlotPanelScripts)
		{
			uITopScienceFieldSlotPanelScript.ResetID();
		}
	}

	/// <summary>
	/// Re-applies each slot's own stored progress info; unlike ReInitScienceFields it leaves
	/// connectors alone.
	/// </summary>
	public void Reload()
	{
		foreach (UITopScienceFieldSlotPanelScript uITopScienceFieldSlotPanelScript in UITopScienceFieldSlotPanelScripts)
		{
			uITopScienceFieldSlotPanelScript.ReInit(uITopScienceFieldSlotPanelScript.ScienceFieldProgressInfo);
		}
	}

	/// <summary>
	/// Every panel and button starts hidden with the mask off; only "default" is then shown, and
	/// the indexer throws KeyNotFoundException if DataBaseSPA has no such key.
	/// </summary>
	private void ReInitSciencePanels()
	{
		foreach (KeyValuePair<string, ItemSPA> dataBaseSPA in ItemDataBase.DataBaseSPA)
		{
			UITopScienceBackGroundListener uITopScienceBackGroundListener = UITools.CreateAndLinkPanelPrefabToDict(prefabUISciencePanel.GetComponent<UITopScienceBackGroundListener>(), dataBaseSPA.Key, parentUISciencePanels, uiSciencePanels);
			uITopScienceBackGroundListener.Init(dataBaseSPA.Value);
			uITopScienceBackGroundListener.gameObject.SetActive(false);
			uITopScienceBackGroundListener.Mask.enabled = false;
			UIMainSelectButtonPanelScript uIMainSelectButtonPanelScript = UITools.CreateAndLinkPanelPrefabToDict(prefabUISciencePanelButton.GetComponent<UIMainSelectButtonPanelScript>(), dataBaseSPA.Key, parentUISciencePanelButtons, uiSciencePanelButtons);
			uIMainSelectButtonPanelScript.SetText(LanguageManager.GetEntry(dataBaseSPA.Value.Title));
			uIMainSelectButtonPanelScript.gameObject.SetActive(false);
		}
		uiSciencePanels["default"].gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides all panels and deselects all buttons, then matches u by reference to find the key of
	/// the panel to show; if u is not in the dictionary everything stays hidden but the click still
	/// plays.
	/// </summary>
	public void ButtonActionSwitchPanel(UIMainSelectButtonPanelScript u)
	{
		foreach (KeyValuePair<string, UITopScienceBackGroundListener> uiSciencePanel in uiSciencePanels)
		{
			uiSciencePanel.Value.gameObject.SetActive(false);
		}
		foreach (KeyValuePair<string, UIMainSelectButtonPanelScript> uiSciencePanelButton in uiSciencePanelButtons)
		{
			uiSciencePanelButton.Value.SetSelected(false);
		}
		foreach (KeyValuePair<string, UIMainSelectButtonPanelScript> uiSciencePanelButton in uiSciencePanelButtons)
		{
			if (uiSciencePanelButton.Value == u)
			{
				uiSciencePanelButton.Value.SetSelected(true);
				uiSciencePanels[uiSciencePanelButton.Key].gameObject.SetActive(true);
				break;
			}
		}
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Each slot is parented to the content area of its field's panel, so PanelId must be a key in
	/// uiSciencePanels or the indexer throws; the position is set before Init and ReInit run.
	/// </summary>
	private void InitUIScienceFieldSlotPanels()
	{
		ScienceFieldProgressInfosTotal mainScienceFieldProgressInfosTotal = MainManager.ScienceManager.GetMainScienceFieldProgressInfosTotal();
		foreach (KeyValuePair<int, ScienceFieldProgressInfo> scienceFieldProgressInfosDict in mainScienceFieldProgressInfosTotal.ScienceFieldProgressInfosDict)
		{
			if (!scienceFieldProgressInfosDict.Value.ItemSF.IsIgnore)
			{
				ItemSF itemSF = scienceFieldProgressInfosDict.Value.ItemSF;
				UITopScienceFieldSlotPanelScript uITopScienceFieldSlotPanelScript = UITools.CreateAndLinkPanelPrefab(PrefabUIScienceFieldSlotPanel, uiSciencePanels[scienceFieldProgressInfosDict.Value.ItemSF.PanelId].ContentUIScienceFieldSlots, UITopScienceFieldSlotPanelScripts);
				uITopScienceFieldSlotPanelScript.gameObject.SetActive(true);
				uITopScienceFieldSlotPanelScript.GetComponent<RectTransform>().anchoredPosition = GetUIScienceFieldPanelPosition(itemSF);
				uITopScienceFieldSlotPanelScript.Init();
				uITopScienceFieldSlotPanelScript.ReInit(scienceFieldProgressInfosDict.Value);
			}
		}
	}

	/// <summary>
	/// Only the "default" panel's mask follows isActive; the ContainsKey guard lets this run before
	/// ReInitSciencePanels has built any panels.
	/// </summary>
	public void SetActive(bool isActive)
	{
		uiShiftHider.SetActive(isActive);
		if (uiSciencePanels.ContainsKey("default"))
		{
			uiSciencePanels["default"].Mask.enabled = isActive;
		}
	}

	/// <summary>
	/// Builds one connector per required-to-dependent pair, placed in the dependent's panel. lTBFac
	/// shifts the start point 10 units per step and rTBFac shifts the end 19 units per step,
	/// spreading lines that share a slot. The vertical bend sits at halfDistX + 10 - |lTBFac| * 10
	/// right of the start: with PANEL_DIST_X 62, lTBFac -1 gives 31 and lTBFac 2 gives 21.
	/// </summary>
	private void InitUIScienceFieldConnectionImages()
	{
		float halfDistX = PANEL_DIST_X / 2f;
		ScienceFieldProgressInfosTotal mainScienceFieldProgressInfosTotal = MainManager.ScienceManager.GetMainScienceFieldProgressInfosTotal();
		foreach (KeyValuePair<int, ScienceFieldProgressInfo> scienceFieldProgressInfosDict in mainScienceFieldProgressInfosTotal.ScienceFieldProgressInfosDict)
		{
			if (scienceFieldProgressInfosDict.Value.ItemSF.IsIgnore)
			{
				continue;
			}
			ScienceFieldProgressInfo info = scienceFieldProgressInfosDict.Value;
			foreach (ScienceFieldProgressInfo requiredScienceFieldProgressInfo in info.RequiredScienceFieldProgressInfos)
			{
				int lTBFac = GetLeftTBFac(requiredScienceFieldProgressInfo, info);
				int rTBFac = GetRightTBFac(info, requiredScienceFieldProgressInfo);
				Vector2 startPos = GetUIScienceFieldLeftConnectionPosition(requiredScienceFieldProgressInfo.ItemSF);
				startPos += new Vector2(0f, lTBFac * 10);
				Vector2 endPos = GetUIScienceFieldRightConnectionPosition(info.ItemSF);
				endPos += new Vector2(0f, rTBFac * 19);
				Vector2 bendStart = startPos;
				Vector2 bendEnd = endPos;
				bendStart.x += halfDistX + 10f - Mathf.Abs(lTBFac) * 10;
				bendEnd.x = bendStart.x;
				UITopScienceFieldConnectorImagePanelScript uITopScienceFieldConnectorImagePanelScript = UITools.CreateAndLinkPanelPrefab(PrefabUIScienceFieldConnectionImage, uiSciencePanels[scienceFieldProgressInfosDict.Value.ItemSF.PanelId].ContentUIScienceFieldConnectors, UITopScienceFieldConnectorImagePanelScripts);
				uITopScienceFieldConnectorImagePanelScript.gameObject.SetActive(true);
				uITopScienceFieldConnectorImagePanelScript.ScienceFieldProgressInfoTop = requiredScienceFieldProgressInfo;
				uITopScienceFieldConnectorImagePanelScript.ScienceFieldProgressInfoBottom = info;
				// Line thickness is 2 units at 1920x1080 and grows as the screen shrinks, e.g. a
				// 960-wide screen gives a vertical thickness of 4.
				float verticalThickness = 1f / ((float)Screen.width / 1920f) * 2f;
				float horizontalThickness = 1f / ((float)Screen.height / 1080f) * 2f;
				// A factor of 0 draws one horizontal segment from start to end. Example: required
				// at grid (0,0) and dependent at (1,0) with START 0 give start (275,-34) and end
				// (337,-34), so Image0 is 62 - 6 = 56 long and the arrow sits at (325,-34).
				if (lTBFac == 0)
				{
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().anchoredPosition = startPos;
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().sizeDelta = new Vector2((startPos - endPos).magnitude - ARROWSIZE_X / 2f, horizontalThickness);
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().anchoredPosition = endPos + new Vector2(0f - ARROWSIZE_X, 0f);
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().sizeDelta = new Vector2(ARROWSIZE_X, ARROWSIZE_Y);
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					uITopScienceFieldConnectorImagePanelScript.Image1.enabled = false;
					uITopScienceFieldConnectorImagePanelScript.Image2.enabled = false;
				}
				// Negative factor means the dependent lies lower (larger grid y). Top-edge pivots
				// make Image1 and Image2 hang below their anchors and make Image0 grow downward
				// from bendStart to bendEnd, and the arrow drops by half the line thickness.
				if (lTBFac < 0)
				{
					uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
					uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().anchoredPosition = startPos;
					uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().sizeDelta = new Vector2((bendStart - startPos).magnitude, horizontalThickness);
					uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
					uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().anchoredPosition = bendEnd;
					uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().sizeDelta = new Vector2((endPos - bendEnd).magnitude - ARROWSIZE_X / 2f, horizontalThickness);
					uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().anchoredPosition = bendStart;
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().sizeDelta = new Vector2(verticalThickness, (bendStart - bendEnd).magnitude);
					uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().anchoredPosition = endPos + new Vector2(0f - ARROWSIZE_X, (0f - horizontalThickness) / 2f);
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().sizeDelta = new Vector2(ARROWSIZE_X, ARROWSIZE_Y);
					uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				}
				// The zero and negative cases are complete, so only a positive factor, where the
				// dependent lies higher, reaches the code below.
				if (lTBFac <= 0)
				{
					continue;
				}
				// Mirror of the negative case with bottom-edge pivots, so the vertical segment
				// grows upward from bendStart and the arrow is raised by half the line thickness.
				uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
				uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().anchoredPosition = startPos;
				uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().sizeDelta = new Vector2((bendStart - startPos).magnitude, horizontalThickness);
				uITopScienceFieldConnectorImagePanelScript.Image1.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
				uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().anchoredPosition = bendEnd;
				uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().sizeDelta = new Vector2((endPos - bendEnd).magnitude - ARROWSIZE_X / 2f, horizontalThickness);
				uITopScienceFieldConnectorImagePanelScript.Image2.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
				uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().anchoredPosition = bendStart;
				uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().sizeDelta = new Vector2(verticalThickness, (bendStart - bendEnd).magnitude);
				uITopScienceFieldConnectorImagePanelScript.Image0.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
				uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().anchoredPosition = endPos + new Vector2(0f - ARROWSIZE_X, horizontalThickness / 2f);
				uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().sizeDelta = new Vector2(ARROWSIZE_X, ARROWSIZE_Y);
				uITopScienceFieldConnectorImagePanelScript.ImageArrow.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			}
		}
	}

	/// <summary>
	/// Counts, among sStart's lead fields on the same side as sMe, those whose row gap is no larger
	/// than sMe's. Example: sStart at y 2, sMe at y 4 (diffMe -2), leads at y 3 and 4 (diffOther -1
	/// and -2) give -2. The sign says up or down, and the size pulls the bend toward the start.
	/// </summary>
	private int GetLeftTBFac(ScienceFieldProgressInfo sStart, ScienceFieldProgressInfo sMe)
	{
		if (sStart.ItemSF.ScienceTreePosition.y == sMe.ItemSF.ScienceTreePosition.y)
		{
			return 0;
		}
		int fac = 0;
		int diffMe = sStart.ItemSF.ScienceTreePosition.y - sMe.ItemSF.ScienceTreePosition.y;
		foreach (ScienceFieldProgressInfo leadScienceFieldProgressInfo in sStart.LeadScienceFieldProgressInfos)
		{
			int diffOther = sStart.ItemSF.ScienceTreePosition.y - leadScienceFieldProgressInfo.ItemSF.ScienceTreePosition.y;
			if (diffMe < 0 && diffOther < 0 && diffMe <= diffOther)
			{
				fac--;
			}
			if (diffMe > 0 && diffOther > 0 && diffMe >= diffOther)
			{
				fac++;
			}
		}
		return fac;
	}

	/// <summary>
	/// Same count over sEnd's required fields, giving 0 when the rows match or sEnd has at most one
	/// requirement, so a single incoming line always ends at the slot's midpoint.
	/// </summary>
	private int GetRightTBFac(ScienceFieldProgressInfo sEnd, ScienceFieldProgressInfo sMe)
	{
		if (sEnd.ItemSF.ScienceTreePosition.y == sMe.ItemSF.ScienceTreePosition.y || sEnd.RequiredScienceFieldProgressInfos.Count <= 1)
		{
			return 0;
		}
		int fac = 0;
		int diffMe = sEnd.ItemSF.ScienceTreePosition.y - sMe.ItemSF.ScienceTreePosition.y;
		foreach (ScienceFieldProgressInfo requiredScienceFieldProgressInfo in sEnd.RequiredScienceFieldProgressInfos)
		{
			int diffOther = sEnd.ItemSF.ScienceTreePosition.y - requiredScienceFieldProgressInfo.ItemSF.ScienceTreePosition.y;
			if (diffMe < 0 && diffOther < 0 && diffMe <= diffOther)
			{
				fac--;
			}
			if (diffMe > 0 && diffOther > 0 && diffMe >= diffOther)
			{
				fac++;
			}
		}
		return fac;
	}

	/// <summary>
	/// Slots are refreshed before connectors.
	/// </summary>
	public void ReInitScienceFields()
	{
		foreach (UITopScienceFieldSlotPanelScript uITopScienceFieldSlotPanelScript in UITopScienceFieldSlotPanelScripts)
		{
			uITopScienceFieldSlotPanelScript.ReInit(uITopScienceFieldSlotPanelScript.ScienceFieldProgressInfo);
		}
		foreach (UITopScienceFieldConnectorImagePanelScript uITopScienceFieldConnectorImagePanelScript in UITopScienceFieldConnectorImagePanelScripts)
		{
			uITopScienceFieldConnectorImagePanelScript.ReInit();
		}
	}

	/// <summary>
	/// Refreshes the current-research panel, then resets every slot's border color.
	/// </summary>
	public void ReInitCurrentScienceFieldProgressInfo()
	{
		UITopScienceCurrentPanelScript.ReInit();
		foreach (UITopScienceFieldSlotPanelScript uITopScienceFieldSlotPanelScript in UITopScienceFieldSlotPanelScripts)
		{
			uITopScienceFieldSlotPanelScript.ResetBorderColor();
		}
	}

	/// <summary>
	/// x grows with the column and y falls with the row: grid (2,1) with START 0 gives (674, -101),
	/// the top-left corner of that slot.
	/// </summary>
	public Vector2 GetUIScienceFieldPanelPosition(ItemSF itemSf)
	{
		return new Vector2(START_X + (PANELWIDTH + PANEL_DIST_X) * itemSf.ScienceTreePosition.x, START_Y - (PANELHEIGHT + PANEL_DIST_Y) * (float)itemSf.ScienceTreePosition.y);
	}

	/// <summary>
	/// Right-edge midpoint of the slot, where outgoing connectors start: the slot position plus
	/// (275, -34).
	/// </summary>
	public Vector2 GetUIScienceFieldLeftConnectionPosition(ItemSF itemSf)
	{
		return GetUIScienceFieldPanelPosition(itemSf) + new Vector2(PANELWIDTH, (0f - PANELHEIGHT) / 2f);
	}

	/// <summary>
	/// Left-edge midpoint of the slot, where incoming connectors and their arrows end.
	/// </summary>
	public Vector2 GetUIScienceFieldRightConnectionPosition(ItemSF itemSf)
	{
		return GetUIScienceFieldPanelPosition(itemSf) + new Vector2(0f, (0f - PANELHEIGHT) / 2f);
	}

	public void ButtonActionInfo()
	{
		SetDescriptionPanel();
		AudioKeys.Play("aui_ui_click00");
	}

	public void SetDescriptionPanel()
	{
		UITopScienceFieldDiscriptionPanelScript.gameObject.SetActive(true);
	}

	/// <summary>
	/// Besides hiding the description panel, passes -1 to the science manager's selection setter.
	/// </summary>
	public void ButtonActionClose()
	{
		UITopScienceFieldDiscriptionPanelScript.gameObject.SetActive(false);
		MainManager.ScienceManager.SetNewScienceFieldProgressInfoSelected(-1);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionMainClose()
	{
		// Closing goes through the main panel's close-all rather than hiding this panel directly.
		MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll();
		AudioKeys.Play("aui_ui_click00");
	}
}
