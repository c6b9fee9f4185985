/*
 * Tracks open menus as a static stack without duplicates, so that an exit key can close the most
 * recently opened one. Menus register with AddMenu and deregister with RemoveMenu. OnKeyExit pops
 * the last entry, calls the matching close method on MainManager.UIManager and reports whether
 * anything was closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UIExitKeyManager
{

    public enum MENU
    {
        SCIENCE,
        SETTINGS,
        WORLD,
        DIPLOMACY,
        STATS,
        PRIORITY,
        TUTORIAL,
        TRADING,
        AIEVENT,
        AIQUEST,
        ITEMPRODUCTION,
    }


    /// <summary>
    /// The last element is the one closed next. The list is static, so all callers share it until
    /// DestroyAll clears it.
    /// </summary>
    public static List<UIExitKeyManager.MENU> OpenMenus = new List<UIExitKeyManager.MENU>();

    public static void DestroyAll()
    {
        OpenMenus.Clear();
    }

    public static void AddMenu(UIExitKeyManager.MENU menu)
    {
        // A menu that is already present keeps its old position, so opening it again does not move
        // it to the top.
        if (OpenMenus.Contains(menu))
        {
            return;
        }
        OpenMenus.Add(menu);
    }

    public static void RemoveMenu(UIExitKeyManager.MENU menu)
    {
        // Does nothing if the menu is absent.
        OpenMenus.Remove(menu);
    }

    public static bool OnKeyExit()
    {
        // Returns false when no menu is registered.
        if (OpenMenus.Count == 0)
        {
            return false;
        }
        UIExitKeyManager.MENU item = OpenMenus[OpenMenus.Count - 1];
        // The entry is removed before its close method runs, so a close method that calls
        // RemoveMenu for the same menu finds nothing left to remove.
        OpenMenus.RemoveAt(OpenMenus.Count - 1);
        switch (item)
        {
            // SCIENCE, SETTINGS, WORLD and DIPLOMACY share SetAllActiveFalse. TUTORIAL, STATS,
            // PRIORITY and ITEMPRODUCTION share SetAllActiveFalseLeft. TRADING, AIEVENT and
            // AIQUEST each call their own panel's close method.
            case UIExitKeyManager.MENU.SCIENCE:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalse();
                break;
            case UIExitKeyManager.MENU.SETTINGS:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalse();
                break;
            case UIExitKeyManager.MENU.WORLD:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalse();
                break;
            case UIExitKeyManager.MENU.DIPLOMACY:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalse();
                break;
            case UIExitKeyManager.MENU.TUTORIAL:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
                break;
            case UIExitKeyManager.MENU.STATS:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
                break;
            case UIExitKeyManager.MENU.PRIORITY:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
                break;
            case UIExitKeyManager.MENU.ITEMPRODUCTION:
                MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
                break;
            case UIExitKeyManager.MENU.TRADING:
                MainManager.UIManager.UITradeMainPanelScript.ClosePanel();
                break;
            case UIExitKeyManager.MENU.AIEVENT:
                MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.SetNullWithTryCloseDialog();
                break;
            case UIExitKeyManager.MENU.AIQUEST:
                MainManager.UIManager.UIQuestMainPanelScript.SetNull();
                break;
        }
        return true;
    }
}
