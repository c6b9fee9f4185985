/*
 * Runs the billiard turn cycle of an entertainment building. While the game is active, a timer
 * paces the turns. Each turn plays the current player's ball animation, rearranges the ball meshes
 * to where the previous animation left them, and moves on to the next slot with a linked npc.
 * SetActive switches the cycle on or off from the linked-npc count. Save and Load persist the
 * turn, the timer and the mesh each ball shows, and most entry points return early when no
 * Animator is assigned.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BilliardGameController
{
    public BuildComponent BuildComponent;

    public bool IsActive;
    public int CurrentPlayerIndex;
    /// <summary>
    /// MeshfiltersBalls, MeshRendererBalls and MeshesBalls are matched by index, so ball i's
    /// default mesh is MeshesBalls[i].
    /// </summary>
    [SerializeField] public List<MeshFilter> MeshfiltersBalls = new List<MeshFilter>();
    [SerializeField] public List<MeshRenderer> MeshRendererBalls = new List<MeshRenderer>();
    [SerializeField] public List<Mesh> MeshesBalls = new List<Mesh>();
    [SerializeField] public List<AnimationStateChange> AnimationStateChanges = new List<AnimationStateChange>();

    private const string FLOAT_SPEED_TOOL = "FloatSpeedTool";
    private const string BALLZ_MOVE = "ac_billiardballz_move";
    private const string BALLZ_DEFAULT = "ac_billiardballz_default";

    [SerializeField] public Animator Animator;

    public bool isMadePreAnimAction; //one loop prepare for npc turn
    public NTTimerCoolDown NTTimerNextTurn = new NTTimerCoolDown(5000L);
    public int LastAnimIndex = -1;

    public void Init()
    {

    }

    public void Init(BuildComponent buildComponent)
    {
        this.BuildComponent = buildComponent;
        if (!IsInit()) { return; }

        ResetTransparency();
    }

    public void Load(BuildComponent buildComponent, SaveBuildComponentEntertainment.SaveBilliardGameController save)
    {
        // Returns before BuildComponent is assigned when no Animator is set, so nothing from the
        // save is applied.
        if (!IsInit()) { return; }
        this.BuildComponent = buildComponent;

        IsActive = save.IsActive;
        NTTimerNextTurn.Load(save.NTTimerNextTurn);
        CurrentPlayerIndex = save.CurrentPlayerIndex;
        LastAnimIndex = save.LastAnimIndex;
        isMadePreAnimAction = save.isMadePreAnimAction;
        //INIT MESH Save
        for (int i = 0; i < save.CurrentMeshIndices.Count; i++)
        {
            // Each saved entry is an index into MeshesBalls, so ball i shows again the mesh it
            // showed when saved.
            MeshfiltersBalls[i].sharedMesh = MeshesBalls[save.CurrentMeshIndices[i]];
        }
        //INIT STANDARD ANIM
        Animator.Play(BALLZ_MOVE + CurrentPlayerIndex, 0, 1); //for FF compat
    }

    public SaveBuildComponentEntertainment.SaveBilliardGameController Save()
    {
        SaveBuildComponentEntertainment.SaveBilliardGameController save = new SaveBuildComponentEntertainment.SaveBilliardGameController()
        {
            IsActive = IsActive,
            NTTimerNextTurn = NTTimerNextTurn.Save(),
            CurrentPlayerIndex = CurrentPlayerIndex,
            LastAnimIndex = LastAnimIndex,
            isMadePreAnimAction = isMadePreAnimAction
        };
        foreach (MeshFilter meshf in MeshfiltersBalls)
        {
            // Stores, for each ball, the position of its current mesh in MeshesBalls; Load
            // reverses this lookup.
            save.CurrentMeshIndices.Add(MeshesBalls.IndexOf(meshf.sharedMesh));
        }
        return save;
    }


    public void UpdateBilliardController(EntertainmentSlotController e)
    {
        if (!IsInit() || !IsActive) { return; }

        // Ticks the turn timer, passing 2 divided by Settings.SPEED_MODIFIER_FF as its fast
        // modifier.
        NTTimerNextTurn.UpdateWithFastModifier(2.0f / Settings.SPEED_MODIFIER_FF);
        // Fires once per turn when less than 2.15 is left, letting the current npc start its own
        // animation before the shot; TryMakeTurnAction clears the flag again.
        if (!isMadePreAnimAction && NTTimerNextTurn.GetTimeLeftFloat() < 2.15f)
        {
            TryMakePreAnimAction(e);
        }
        if (NTTimerNextTurn.CheckWithReset())
        {
            TryMakeTurnAction(e);
        }
    }

    private void TryMakePreAnimAction(EntertainmentSlotController e)
    {
        // The flag is set before the null check, so an empty slot also counts as prepared for this
        // turn.
        isMadePreAnimAction = true;
        if (e.EntertainmentSlots[CurrentPlayerIndex].LinkedNpc != null)
        {
            e.EntertainmentSlots[CurrentPlayerIndex].LinkedNpc.NpcEffectController.TryMakeAniamtionActionFromOutside();
        }
    }

    private void TryMakeTurnAction(EntertainmentSlotController e)
    {
        isMadePreAnimAction = false;

        if (e.EntertainmentSlots[CurrentPlayerIndex].LinkedNpc != null)
        {
            Log.Writeln(CurrentPlayerIndex + " INDEX");
            // The state name is the move prefix plus the slot index, so index 2 plays
            // "ac_billiardballz_move2" from its start on layer 0.
            Animator.Play(BALLZ_MOVE + CurrentPlayerIndex, 0, 0);   //#### TIME PARAMETER AND INDEX IS FOR COMPATIBILITY WITH FF
            // Must run before LastAnimIndex is overwritten: it applies the end arrangement of the
            // previous animation, so the balls start this shot where the last one finished.
            ResetMeshes(LastAnimIndex);
            LastAnimIndex = CurrentPlayerIndex;
        }


        // Advances even when the current slot was empty and no shot was played; the value may
        // reach EntertainmentSlots.Count, which SearchNextValidPlayerIndex wraps.
        CurrentPlayerIndex++;
        SearchNextValidPlayerIndex(e);
    }

    /// <summary>
    /// Checks every slot once, starting at CurrentPlayerIndex and wrapping, and stops at the first
    /// linked npc. For example, with 4 slots and CurrentPlayerIndex 4, i = 0 checks slot 0, then
    /// slot 1. If no slot has an npc, CurrentPlayerIndex is left unchanged.
    /// </summary>
    private void SearchNextValidPlayerIndex(EntertainmentSlotController e)
    {
        //search from CurrentPlayerIndex for a valid npc
        for (int i = 0; i < e.EntertainmentSlots.Count; i++)
        {
            int index = CurrentPlayerIndex + i;
            if (index >= e.EntertainmentSlots.Count) { index -= e.EntertainmentSlots.Count; }
            if (e.EntertainmentSlots[index].LinkedNpc != null) { CurrentPlayerIndex = index; return; }
        }
    }

    public void SetActive(int npcsCount, EntertainmentSlotController e)
    {
        if (!IsInit()) { return; }

        // Acts only on a change: off when the last npc leaves, on when the first arrives. Both
        // branches rewind the timer, restore the default meshes and animation, and refresh ball
        // visibility.
        if (IsActive && npcsCount == 0)
        {
            IsActive = false;
            NTTimerNextTurn.SetMin();
            isMadePreAnimAction = false;
            ResetMeshes(-1);
            LastAnimIndex = -1;
            Animator.Play(BALLZ_DEFAULT, 0, 0f);
            ResetTransparency();
        }
        else if (!IsActive && npcsCount != 0)
        {
            IsActive = true;
            NTTimerNextTurn.SetMin();
            // The first player is the first linked slot at or after the stored index.
            SearchNextValidPlayerIndex(e);
            isMadePreAnimAction = false;
            ResetMeshes(-1);
            LastAnimIndex = -1;
            Animator.Play(BALLZ_DEFAULT, 0, 0f);
            ResetTransparency();
        }
    }

    private List<Mesh> meshesSwitch = new List<Mesh>(); //temp data for direct mesh copy, avoid alloc
    /// <summary>
    /// With index -1, every ball goes back to its default MeshesBalls entry; otherwise ball i takes
    /// the mesh that ball IndicesEnd[i] held before the call. The snapshot in meshesSwitch stops
    /// later balls from reading meshes already overwritten, so IndicesEnd [1, 0] swaps balls 0 and
    /// 1 instead of giving both of them ball 1's mesh.
    /// </summary>
    public void ResetMeshes(int index)
    {
        //copy states, avoid switch conflict
        meshesSwitch.Clear();
        for (int i = 0; i < MeshfiltersBalls.Count; i++)
        {
            meshesSwitch.Add(MeshfiltersBalls[i].sharedMesh);
        }
        //switch
        for (int i = 0; i < MeshfiltersBalls.Count; i++)
        {
            if (index == -1) { MeshfiltersBalls[i].sharedMesh = MeshesBalls[i]; continue; }
            MeshfiltersBalls[i].sharedMesh = meshesSwitch[AnimationStateChanges[index].IndicesEnd[i]];
        }
    }

    public void SetAllSpeeds(float speed)
    {
        if (!IsInit()) { return; }

        // Any speed above 1 is sent as 2.0: 1.5 becomes 2.0, while 0.5 and 1.0 pass unchanged.
        Animator.SetFloat(FLOAT_SPEED_TOOL, speed > 1.0f ? 2.0f : speed); //for FF
    }

    public bool IsInit()
    {
        return Animator != null;
    }

    public void ResetTransparency()
    {
        // Renderers are touched only while the building is visible; then the balls show exactly
        // when the game is active.
        if (BuildComponent != null && BuildComponent.BuildComponentTransparentConroller.IsVisible)
        {
            foreach (MeshRenderer meshR in MeshRendererBalls)
            {
                meshR.enabled = IsActive;
            }
        }
    }

    [System.Serializable]
    public class AnimationStateChange
    {
        public List<int> IndicesStart = new List<int>();
        /// <summary>
        /// For ball i, the index of the ball whose mesh it takes when this animation ends, as read
        /// by ResetMeshes.
        /// </summary>
        public List<int> IndicesEnd = new List<int>();
    }

}
