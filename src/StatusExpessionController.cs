/*
 * Tracks face expression requests keyed by an id, each with a face set and a priority, and reports
 * the face set of the highest-priority request. The update and remove methods change the table
 * and, only when something actually changed, reset the creature's NPC look controller. Init or
 * Load must run first so CreatureStatusController is set before any reset. Save and Load convert
 * the table to and from its save form one entry at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusExpessionController {
    /// <summary>
    /// One expression request; SEID is also its key in FaceExpressionInfos.
    /// </summary>
    public class FaceExpressionInfo
    {
        public int SEID;
        public NpcCustomizationManager.FACESET FaceSet;
        public float Priority;

        public FaceExpressionInfo()
        {

        }

        public void Load(SaveStatusExpessionController.SaveStatusFaceExpessionInfo save)
        {
            SEID = save.SEID;
            Priority = save.Priority;
            FaceSet = save.FaceSet;
        }
        public SaveStatusExpessionController.SaveStatusFaceExpessionInfo Save()
        {
            SaveStatusExpessionController.SaveStatusFaceExpessionInfo save = new SaveStatusExpessionController.SaveStatusFaceExpessionInfo();
            save.SEID = SEID;
            save.Priority = Priority;
            save.FaceSet = FaceSet;
            return save;
        }
    }

    public CreatureStatusController CreatureStatusController;

    /// <summary>
    /// Keyed by SEID, so each id holds at most one request.
    /// </summary>
    public Dictionary<int, FaceExpressionInfo> FaceExpressionInfos = new Dictionary<int, FaceExpressionInfo>();

    public StatusExpessionController()
    {

    }

    public void Init(CreatureStatusController sController)
    {
        CreatureStatusController = sController;
    }

    /// <summary>
    /// Entries are added to any that already exist; a repeated SEID makes Dictionary.Add throw.
    /// </summary>
    public void Load(CreatureStatusController sController, SaveStatusExpessionController save)
    {
        CreatureStatusController = sController;
        FaceExpressionInfo bufferFaceExpressionInfo;
        foreach(var v in save.SaveStatusFaceExpessionInfos)
        {
            bufferFaceExpressionInfo = new FaceExpressionInfo();
            bufferFaceExpressionInfo.Load(v);
            FaceExpressionInfos.Add(bufferFaceExpressionInfo.SEID, bufferFaceExpressionInfo);
        }
    }

    public SaveStatusExpessionController Save()
    {
        SaveStatusExpessionController save = new SaveStatusExpessionController();
        foreach (var v in FaceExpressionInfos)
        {
            save.SaveStatusFaceExpessionInfos.Add(v.Value.Save());
        }

        return save;
    }

    public void TryUpdateFaceExpessionInfo(int id, PSIFaceExpression psi)
    {
        if (!FaceExpressionInfos.ContainsKey(id))
        {
            FaceExpressionInfo bufferFaceExpressionInfo = new FaceExpressionInfo();
            bufferFaceExpressionInfo.SEID = id;
            bufferFaceExpressionInfo.FaceSet = psi.FaceSet;
            bufferFaceExpressionInfo.Priority = psi.Priority;
            FaceExpressionInfos.Add(id, bufferFaceExpressionInfo);

            TryReinitExpression();
            return;
        }
        
        // Only a different priority or face set counts as a change; an identical update returns
        // without a reset.
        bool isChanged = FaceExpressionInfos[id].Priority != psi.Priority || FaceExpressionInfos[id].FaceSet != psi.FaceSet;

        if (!isChanged)
            return;

        FaceExpressionInfos[id].Priority = psi.Priority;
        FaceExpressionInfos[id].FaceSet = psi.FaceSet;

        TryReinitExpression();
        
    }

    /// <summary>
    /// An unknown id is ignored and triggers no reset.
    /// </summary>
    public void TryRemoveFaceExpressionInfo(int id)
    {
        if (!FaceExpressionInfos.ContainsKey(id))
            return;

        FaceExpressionInfos.Remove(id);

        TryReinitExpression();
    }

    /// <summary>
    /// An empty table yields FACESET.NULL. The scan uses strict greater-than, so on a tie the entry
    /// met first in enumeration wins; for example, priorities 2, 5, 5 give the first 5's face set.
    /// </summary>
    public NpcCustomizationManager.FACESET GetFaceSet()
    {
        if (FaceExpressionInfos.Count == 0)
            return NpcCustomizationManager.FACESET.NULL;

        float value = float.MinValue;
        FaceExpressionInfo highestFaceExpressionInfo = null;
        foreach (var v in FaceExpressionInfos)
        {
            if (v.Value.Priority > value)
            {
                value = v.Value.Priority;
                highestFaceExpressionInfo = v.Value;
            }
        }
        return highestFaceExpressionInfo.FaceSet;
    }

    void TryReinitExpression()
    {
        // The as-cast gives null when the look controller is not an NpcLookController, and the
        // reset is then skipped.
        NpcLookController controller  = Creature.TryGetLookControllerOfCreature(CreatureStatusController.ReferencedObject) as NpcLookController;
        if (controller != null)
        {
            controller.ResetLookController();
        }
    }
}
