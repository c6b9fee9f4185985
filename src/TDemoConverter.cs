/*
 * Editor-time component that, in demo mode, flags asset paths lying under any listed folder;
 * ticking Start in the inspector runs its Update step once.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TDemoConverter : MonoBehaviour {

    public enum DIRECTION {
        CONVERT_TO_DEMO, CONVERT_BACK
    }

    public const string RES_FOLD = "assets/resources/";
    public const string RES_FOLD_DEMO = "assets/zdemoresources/";

    [SerializeField]
    public List<string> FoldersToRemove;

    public bool Start;
    public DIRECTION Direction;

    [SerializeField]
    public List<string> MoveLocations = new List<string>();

    public bool IsPathInvalid(string path) {
        if (!Settings.IS_DEMOMODE) {
            return false;
        }
        foreach (string s in FoldersToRemove) {
            // Skipping longer prefixes keeps Substring in range; the match is a plain
            // case-sensitive prefix comparison.
            if (s.Length > path.Length) {
                continue;
            }
            if (path.Substring(0, s.Length) == s) {
                return true;
            }
        }
        return false;
    }

    private void Update() {
        if (Start) {
            // Cleared first, so the step runs once per tick.
            Start = false;
            foreach (var move in MoveLocations) {

            }
        }
    }
}
