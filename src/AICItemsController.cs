/*
 * Tracks the buildings an AI controller owns, from placed pre-build to finished component. Each
 * AICBuildComponentInfo entry first holds a BuildComponentPre; AddBuildComponent swaps it for the
 * built BuildComponent, and RemoveBuildComponent empties it. Components are linked back to the
 * controller through LinkedAIController as they are added. Query helpers return the first open
 * pre-build, a component needing repair, or all of either kind. Save and Load store the entries as
 * identity IDs, with -1 for an empty slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class AICItemsController
{
	public HashSet<int> ItemContainerIDs;

	/// <summary>
	/// Entries are never removed from this list; an emptied entry stays with both references null.
	/// </summary>
	public List<AICBuildComponentInfo> AICBuildComponentInfos = new List<AICBuildComponentInfo>();

	public AICItemsController()
	{
	}

	public void AddBuildComponentPre(BuildComponentPre buildComponentPre, AIControllerBase aiController)
	{
		var info = new AICBuildComponentInfo();
		info.BuildComponentPre = buildComponentPre;
		buildComponentPre.LinkedAIController = aiController;
		AICBuildComponentInfos.Add(info);
	}

	public void AddBuildComponentInstant(BuildComponent buildComponent, AIControllerBase aiController)
	{
		var info = new AICBuildComponentInfo();
		info.BuildComponent = buildComponent;
		var b = buildComponent;
		b.LinkedAIController = aiController;
		AICBuildComponentInfos.Add(info);
	}

	/// <summary>
	/// Only the first entry whose pre-build matches is converted. A null buildComponentPre matches
	/// the first entry whose pre is already null, such as one added with AddBuildComponentInstant
	/// or emptied by removal.
	/// </summary>
	public bool AddBuildComponent(BuildComponentPre buildComponentPre, BuildComponent buildComponent, AIControllerBase aiController)
	{
		foreach (AICBuildComponentInfo a in AICBuildComponentInfos)
		{
			if (a.TrySetBuildComponent(buildComponentPre, buildComponent))
			{
				buildComponent.LinkedAIController = aiController;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Clears the first entry holding the component; it does not reset the component's
	/// LinkedAIController.
	/// </summary>
	public bool RemoveBuildComponent(BuildComponent buildComponent, AIControllerBase aiController)
	{
		foreach (AICBuildComponentInfo a in AICBuildComponentInfos)
		{
			if (a.TryRemoveBuildComponent(buildComponent))
			{
				return true;
			}
		}

		return false;
	}

	public void AddItemContainer(ItemContainer itemContainer)
	{
	}

	public void Load(SaveAICItemsController save, AIControllerBase aiController)
	{
		foreach (SaveAICBuildComponentInfo saveAICBuildComponentInfo in save.AICBuildComponentInfos)
		{
			var a = new AICBuildComponentInfo();
			a.Load(saveAICBuildComponentInfo);
			// The null checks cover slots that loaded without an object.
			if (a.BuildComponentPre != null)
				a.BuildComponentPre.LinkedAIController = aiController;
			if (a.BuildComponent != null)
				a.BuildComponent.LinkedAIController = aiController;
			AICBuildComponentInfos.Add(a);
		}
	}

	public SaveAICItemsController Save()
	{
		var data = new SaveAICItemsController();
		foreach (AICBuildComponentInfo a in AICBuildComponentInfos)
		{
			data.AICBuildComponentInfos.Add(a.Save());
		}

		return data;
	}

	public BuildComponentPre GetValidBuildComponentPre()
	{
		// The first entry that still holds a pre-build; null when no entry holds one.
		foreach (AICBuildComponentInfo a in AICBuildComponentInfos)
		{
			if (a.BuildComponentPre != null)
				return a.BuildComponentPre;
		}

		return null;
	}

	/// <summary>
	/// Walks finished components in entry order and returns the first that needs repair and is
	/// either valid to repair or locked in NPC progress; null when none qualifies.
	/// </summary>
	public BuildComponent GetBuildComponentToRepair()
	{
		List<BuildComponent> list = GetBuildComponentsSL();

		foreach (BuildComponent b in list)
		{
			if (b.BCR.IsToRepair() && (b.BCR.IsRepairValid() || b.ProgressLockInNpcProgress.IsLocked()))
				return b;
		}

		return null;
	}

	/// <summary>
	/// Static buffers shared by every instance. Each GetBuildComponentsSL or
	/// GetBuildComponentsPreSL call, on any controller, clears and refills the same list, so
	/// callers must copy it before calling again.
	/// </summary>
	private static List<BuildComponent> buildComponents = new List<BuildComponent>();
	private static List<BuildComponentPre> buildComponentsPre = new List<BuildComponentPre>();

	public List<BuildComponent> GetBuildComponentsSL()
	{
		buildComponents.Clear();
		foreach (AICBuildComponentInfo a in AICBuildComponentInfos)
		{
			if (a.BuildComponent != null)
				buildComponents.Add(a.BuildComponent);
		}

		return buildComponents;
	}

	public List<BuildComponentPre> GetBuildComponentsPreSL()
	{
		buildComponentsPre.Clear();
		foreach (AICBuildComponentInfo a in AICBuildComponentInfos)
		{
			if (a.BuildComponentPre != null)
				buildComponentsPre.Add(a.BuildComponentPre);
		}

		return buildComponentsPre;
	}

	/// <summary>
	/// Sets the new owner on every held pre-build and component and reinitialises each one through
	/// PlayerBuildComponentController.
	/// </summary>
	public void ReassignOwner(int ownerID)
	{
		foreach (AICBuildComponentInfo aicBuildComponentInfo in AICBuildComponentInfos)
		{
			if (aicBuildComponentInfo.BuildComponentPre != null)
			{
				BuildingManager.ResetOwnerID(aicBuildComponentInfo.BuildComponentPre, ownerID);
				PlayerBuildComponentController.TryReInitBuildComponentPreS(aicBuildComponentInfo.BuildComponentPre);
			}

			if (aicBuildComponentInfo.BuildComponent != null)
			{
				BuildingManager.ResetOwnerID(aicBuildComponentInfo.BuildComponent, ownerID);
				PlayerBuildComponentController.TryReInitBuildComponent(aicBuildComponentInfo.BuildComponent);
			}
		}
	}

	public class AICBuildComponentInfo
	{
		public BuildComponentPre BuildComponentPre;
		public BuildComponent BuildComponent;
		public bool IsValid;

		public AICBuildComponentInfo()
		{
		}

		public bool TrySetBuildComponent(BuildComponentPre buildComponentPre, BuildComponent buildComponent)
		{
			// Reference comparison; on a match the entry moves from the pre-build stage to the
			// built stage.
			if (this.BuildComponentPre == buildComponentPre)
			{
				this.BuildComponentPre = null;
				this.BuildComponent = buildComponent;
				return true;
			}

			return false;
		}

		public bool TryRemoveBuildComponent(BuildComponent buildComponent)
		{
			if (this.BuildComponent == buildComponent)
			{
				this.BuildComponentPre = null;
				this.BuildComponent = null;
				return true;
			}

			return false;
		}

		public void Load(SaveAICBuildComponentInfo save)
		{
			BuildComponentPre = NTIdentityManager.GetObjectAs<BuildComponentPre>(save.BuildComponentPreID);
			BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentID);
			IsValid = save.IsValid;
		}

		public SaveAICBuildComponentInfo Save()
		{
			// -1 marks an empty slot in the saved record.
			var data = new SaveAICBuildComponentInfo()
			{
				BuildComponentPreID = BuildComponentPre == null ? -1 : BuildComponentPre.NTIdentity.ID,
				BuildComponentID = BuildComponent == null ? -1 : BuildComponent.NTIdentity.ID,
				IsValid = IsValid,
			};
			return data;
		}
	}
}
