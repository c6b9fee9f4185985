/*
 * Extends creature interaction state with npc dialog entries, a default-dialog flag, icon type,
 * keep-icon flag and remember controller, all created on construction.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcInteractController : SaveCreatureInteractController
{
	/// <summary>
	/// Holds one record per dialog.
	/// </summary>
	public List<SaveAIDialogController> SaveAIDialogControllers = new List<SaveAIDialogController>();

	public bool IsDefaultDialog;

	public UIIconNpcNamePanelScript.DIALOG_ICON_TYPE DialogIconType;

	public bool IsKeepIconAfterEvent;

	public SaveNpcRememberController SaveNpcRememberController = new SaveNpcRememberController();
}
