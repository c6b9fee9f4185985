/*
 * Lists Steam friends as invite slots with search, status ordering and scroll-based visibility.
 * AddSTUser creates slots and RemoveSTUser destroys them. ResetOrder regroups users as online,
 * other states, then offline by rebinding the existing slots in that order. ReShowUsersBySearch
 * hides non-matching slots and the local user, highlights matches and resizes the scroll content.
 * Each frame Update sets STUser.IsMenuVisible for users inside the scrolled window, and opening or
 * closing toggles the invite-selected state on the Steam network panel.
 */
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINetworkSteamInvitePanelScript : MonoBehaviour {
    // Editor vars
    [SerializeField] private RectTransform rectTransform; 
    [SerializeField] private GameObject prefabUISteamInviteSlot;
    [SerializeField] private RectTransform contentUISteamInviteSlots;
    [SerializeField] private float fullLengthPanel = 460f;
    /// <summary>
    /// Height step per shown slot used by ResetVisibility to place slots inside the scroll content.
    /// </summary>
    [SerializeField] private float lengthOnePanel = 65f;
    [SerializeField] private UIScrollViewExtender uiScrollViewExtender;
    [SerializeField] private TMP_InputField inputFieldSearch;
    
    [SerializeField] private Scrollbar scrollBarView;


    // Logic vars
    public bool isActive;
    private List<UINetworkSteamInviteSlotPanelScript> uiNetworkSteamInviteSlotPanelScripts = new List<UINetworkSteamInviteSlotPanelScript>();
    /// <summary>
    /// Scratch lists that ResetOrder fills and clears again within one call.
    /// </summary>
    private List<STUser> sortedSTUsersOnline = new List<STUser>();
    private List<STUser> sortedSTUsersAway = new List<STUser>();
    private List<STUser> sortedSTUsersOffline = new List<STUser>();
    
    //####################################################################################
    // Init
    //####################################################################################

    public void ReInit() {
        gameObject.SetActive(true);
        isActive = true;

        // An empty search shows every slot except the local user's and clears all highlights.
        inputFieldSearch.text = string.Empty;
        ReShowUsersBySearch();

        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.SetInviteSelected(true);
    }
    
    //####################################################################################
    // Steam
    //####################################################################################

    public void UpdateSTUser(STUser stUser, bool isChangeOrder = false) {
        // Every slot bound to this user is refreshed, not just the first one.
        foreach (UINetworkSteamInviteSlotPanelScript item in this.uiNetworkSteamInviteSlotPanelScripts) {
            if (item.STUser == stUser) {
                item.ReInit(stUser);
            }
        }

        if (isChangeOrder) {
            ResetOrder();
        }
    }

    public void AddSTUser(STUser stUser, bool isUpdateUI) {
        UINetworkSteamInviteSlotPanelScript script = UITools.CreateAndLinkPanelPrefab<UINetworkSteamInviteSlotPanelScript>(prefabUISteamInviteSlot, contentUISteamInviteSlots, uiNetworkSteamInviteSlotPanelScripts);
        // The local user's own slot is created hidden.
        script.gameObject.SetActive(stUser != STUserManager.STUserMain);
        script.ReInit(stUser);

        // With isUpdateUI false the new slot is neither filtered nor reordered;
        // UpdateAfterAllLoaded runs the same two steps later.
        if (isUpdateUI) {
            ReShowUsersBySearch();
            ResetOrder();
        }
    }

    public void UpdateAfterAllLoaded() {
        ReShowUsersBySearch();
        ResetOrder();
    }
    
    public void RemoveSTUser(STUser stUser) {
        for (int i = 0; i < uiNetworkSteamInviteSlotPanelScripts.Count; i++) {
            if (uiNetworkSteamInviteSlotPanelScripts[i].STUser == stUser) {
                // Stops at the first match; the refresh below then runs.
                uiNetworkSteamInviteSlotPanelScripts[i].gameObject.SetActive(false);
                Destroy(uiNetworkSteamInviteSlotPanelScripts[i].gameObject);
                // Removing the entry keeps the list in step with the live slots that ResetOrder
                // and ResetVisibility walk.
                uiNetworkSteamInviteSlotPanelScripts.RemoveAt(i--);
                break;
            }
        }

        ReShowUsersBySearch();
        ResetOrder();
    }
    
    //###########################################################################################
    // Set orders etc
    //###########################################################################################

    public void ResetOrder() {

        // Sort
        foreach (UINetworkSteamInviteSlotPanelScript uiNetworkSteamInviteSlotPanelScript in uiNetworkSteamInviteSlotPanelScripts) {
            // Online and offline get their own groups; every other persona state goes into the
            // away list.
            if (uiNetworkSteamInviteSlotPanelScript.STUser.EPersonaState == EPersonaState.k_EPersonaStateOnline) { // Online
                this.sortedSTUsersOnline.Add(uiNetworkSteamInviteSlotPanelScript.STUser);
            } else if (uiNetworkSteamInviteSlotPanelScript.STUser.EPersonaState == EPersonaState.k_EPersonaStateOffline) {
                this.sortedSTUsersOffline.Add(uiNetworkSteamInviteSlotPanelScript.STUser);
            }
            else { // Others
                this.sortedSTUsersAway.Add(uiNetworkSteamInviteSlotPanelScript.STUser);
            }
        }

        // Reset the order
        int count = 0;
        // Slots are not moved; each slot in list order is rebound to the next user, so with slots
        // [X offline, Y online], slot 0 shows Y and slot 1 shows X. Each slot adds exactly one
        // user, so count never passes the slot count.
        for (int i = 0; i < sortedSTUsersOnline.Count; i++) {
            uiNetworkSteamInviteSlotPanelScripts[count].ReInit(this.sortedSTUsersOnline[i]);
            count++;
        }
        for (int i = 0; i < sortedSTUsersAway.Count; i++) {
            uiNetworkSteamInviteSlotPanelScripts[count].ReInit(this.sortedSTUsersAway[i]);
            count++;
        }
        for (int i = 0; i < sortedSTUsersOffline.Count; i++) {
            uiNetworkSteamInviteSlotPanelScripts[count].ReInit(this.sortedSTUsersOffline[i]);
            count++;
        }

        // Reset
        this.sortedSTUsersOnline.Clear();
        this.sortedSTUsersAway.Clear();
        this.sortedSTUsersOffline.Clear();

        // The search runs again because rebinding changed which user each slot shows.
        ReShowUsersBySearch();
    }

    //####################################################################################
    // Update
    //####################################################################################

    private void Update() {
        ResetVisibility();
    }

    private void ResetVisibility() {
        // The visible window is 460 high; its top offset is (content height - 460) * (1 -
        // scrollbar value). Content 1000 at value 0.25 gives 540 * 0.75 = 405, so the window spans
        // 405 to 865.
        float size = contentUISteamInviteSlots.sizeDelta.y;
        float lenghtPanel = 460f;

        float value = 1 - this.scrollBarView.value;

        float sizeDif = size - lenghtPanel;
        float panelPosByScrollBar = sizeDif * value;

        float yTop = panelPosByScrollBar + lenghtPanel;
        // Content shorter than the window gives a negative offset, clamped to 0, and the window
        // end is capped at the content height.
        if (panelPosByScrollBar < 0) {
            panelPosByScrollBar = 0f;
        }
        if (yTop > size) {
            yTop = size;
        }

        float yCount = 0;

        foreach (UINetworkSteamInviteSlotPanelScript item in uiNetworkSteamInviteSlotPanelScripts) {
            // Every user is cleared first, so users in hidden slots stay not visible.
            item.STUser.IsMenuVisible = false;

            if (item.gameObject.activeSelf == false) {
                continue;
            }

            // An active slot spans yCount to yCount + lengthOnePanel; min is its far edge plus 5
            // and max its near edge minus 5. With window 405 to 865 and a step of 65, the slot at
            // yCount 130 fails (min 200 < 405) and the one at 390 passes (min 460, max 385).
            float min = Mathf.Clamp(yCount + lengthOnePanel + 5f, 0f, size);
            float max = Mathf.Clamp(yCount - 5f, 0f, size);

            // Only active slots advance yCount, so hidden slots take no space.
            yCount += lengthOnePanel;

            if (min >= panelPosByScrollBar && max <= yTop) {
                item.STUser.IsMenuVisible = true;
            }
            
        }
    }

    //#########################################################################################
    // Utils
    //#########################################################################################

    public void ReShowUsersBySearch() {
        string searchText = inputFieldSearch.text;
        // Both search and name are uppercased, making the match case-insensitive.
        searchText = searchText.ToUpper();

        foreach (UINetworkSteamInviteSlotPanelScript item in uiNetworkSteamInviteSlotPanelScripts) {
            if (searchText == string.Empty) {
                if (item.gameObject.activeSelf == false) {
                    item.gameObject.SetActive(true);
                }
                // -1, -1 clears any highlight.
                item.ReInitHighLightText(-1, -1);

                if (item.STUser == STUserManager.STUserMain) {
                    item.gameObject.SetActive(false);
                }
                continue;
            }

            string userName = item.STUser.Name.ToUpper();
            int index = userName.IndexOf(searchText);

            if (index != -1) {
                // Found
                if (item.gameObject.activeSelf == false) {
                    item.gameObject.SetActive(true);
                }
                // The highlight runs from index to index plus search length; "ob" in "Bob" matches
                // "OB" in "BOB" at 1, giving 1 to 3.
                item.ReInitHighLightText(index, index + searchText.Length);
            } else {
                // Not Found
                if (item.gameObject.activeSelf) {
                    item.gameObject.SetActive(false);
                }

            }

            // The local user's slot is hidden whether or not it matches.
            if (item.STUser == STUserManager.STUserMain) {
                item.gameObject.SetActive(false);
            }
        }

        // Force update of content size fitter
        uiScrollViewExtender.Resize(this.gameObject);
    }

    //#########################################################################################
    // Actions
    //#########################################################################################

    public void InputFieldActionSearch() {
        ReShowUsersBySearch();
    }

    public void ButtonActionInvite() {
        // Inviting only closes this panel here.
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose() {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull() {
        this.isActive = false;
        gameObject.SetActive(false);

        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.SetInviteSelected(false);
    }

    public void CheckMouseClickInRect() {
        if (this.isActive == false) {
            return;
        }

        Vector2 mousePos = Input.mousePosition;

        // A click outside this panel's rect closes it; the check uses the mouse screen position
        // and passes no camera.
        if (RectTransformUtility.RectangleContainsScreenPoint(this.rectTransform, mousePos) == false) {
            SetNull();
        }
    }

}
