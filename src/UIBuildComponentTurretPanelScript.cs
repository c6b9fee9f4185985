/*
 * Shows the stats and four targeting toggles of the turret currently selected in the main player's
 * build-component controller. Init registers the click handlers once. ReInit caches the turret,
 * enables the toggles only when the local side is the main owner of the turret's network identity,
 * and syncs each checkmark from the turret's current and wanted flags. Update redraws the stat
 * texts every frame. Each click handler requests the negated wanted flag through the turret's
 * client setter, then redraws its checkmark by reading the turret back.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBuildComponentTurretPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkShootNpcsMain;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkShootNpcsHostile;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkShootAnimalsMain;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkShootAnimalsHostile;
    [SerializeField]
    private TextMeshProUGUI textValueDamage;
    [SerializeField]
    private TextMeshProUGUI textValueForce;
    [SerializeField]
    private TextMeshProUGUI textValueShootRange;
    [SerializeField]
    private TextMeshProUGUI textValueVerticalAngle;
    [SerializeField]
    private TextMeshProUGUI textValueHorizontalAngle;
    [SerializeField]
    private TextMeshProUGUI textValueCurrentTarget;

    /// <summary>
    /// Set only by ReInit. While it is null, UpdateStats and every click handler return without
    /// doing anything.
    /// </summary>
    public BuildComponentTurret BuildComponentTurret;

    /// <summary>
    /// Handlers are registered only here and not in ReInit, so Init must run before clicks have any
    /// effect.
    /// </summary>
    public void Init()
    {
        uiButtonCheckMarkShootNpcsMain.SetActionClick(ButtonActionShootNpcsMain);
        uiButtonCheckMarkShootNpcsHostile.SetActionClick(ButtonActionShootNpcsHostile);
        uiButtonCheckMarkShootAnimalsMain.SetActionClick(ButtonActionShootAnimalsMain);
        uiButtonCheckMarkShootAnimalsHostile.SetActionClick(ButtonActionShootAnimalsHostile);
    }

    public void ReInit()
    {

        // The turret is cached, so later frames and clicks keep using it even if the controller's
        // selection changes before the next ReInit.
        this.BuildComponentTurret = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTurret;

        if (this.BuildComponentTurret == null) { return; }

        uiButtonCheckMarkShootNpcsMain.SetEnabled(this.BuildComponentTurret.NTIdentity.IsMainOwner());
        uiButtonCheckMarkShootNpcsHostile.SetEnabled(this.BuildComponentTurret.NTIdentity.IsMainOwner());
        uiButtonCheckMarkShootAnimalsMain.SetEnabled(this.BuildComponentTurret.NTIdentity.IsMainOwner());
        uiButtonCheckMarkShootAnimalsHostile.SetEnabled(this.BuildComponentTurret.NTIdentity.IsMainOwner());

        // Each checkmark receives both the current and the wanted value of the turret's flag, not
        // a single bool.
        uiButtonCheckMarkShootNpcsMain.SetFromWantBool(this.BuildComponentTurret.WantBoolShootNpcsMain.CurrentValue, this.BuildComponentTurret.WantBoolShootNpcsMain.WantValue);
        uiButtonCheckMarkShootNpcsHostile.SetFromWantBool(this.BuildComponentTurret.WantBoolShootNpcsHostile.CurrentValue, this.BuildComponentTurret.WantBoolShootNpcsHostile.WantValue);
        uiButtonCheckMarkShootAnimalsMain.SetFromWantBool(this.BuildComponentTurret.WantBoolShootAnimalsMain.CurrentValue, this.BuildComponentTurret.WantBoolShootAnimalsMain.WantValue);
        uiButtonCheckMarkShootAnimalsHostile.SetFromWantBool(this.BuildComponentTurret.WantBoolShootAnimalsHostile.CurrentValue, this.BuildComponentTurret.WantBoolShootAnimalsHostile.WantValue);


        // Fills the texts at once so the panel does not show stale values until the next Update.
        UpdateStats();
    }

    /// <summary>
    /// Runs every frame while the panel is active, so the angles and the target name follow the
    /// turret live.
    /// </summary>
    private void Update()
    {
        UpdateStats();
    }


    private void UpdateStats()
    {

        if (this.BuildComponentTurret == null) { return; }

        // Damage and force come from the turret's item definition, which is cast to
        // ItemBuildComponentTurret. Shoot range instead comes from the instance's CombatInfoRange.
        textValueDamage.text = ((ItemBuildComponentTurret)this.BuildComponentTurret.ItemBuildComponent).PSICombatInfoRange.PSICombatSEinjuryInfo.Damage.ToString("0.0");
        textValueForce.text = ((ItemBuildComponentTurret)this.BuildComponentTurret.ItemBuildComponent).PSICombatInfoRange.WeaponRangeForce.ToString("0.0");
        // The "#.#" format prints no leading zero, so 12.34 shows as "12.3" and 0.5 as ".5".
        textValueShootRange.text = this.BuildComponentTurret.CombatInfoRange.RangeMax.ToString("#.#");
        textValueVerticalAngle.text = this.BuildComponentTurret.CurrentXAngle.ToString("0.0") + "°";
        // Offsets the Y angle by the integer value of RotationType plus 90 before mapping. For
        // example, a Y angle of 200 with a RotationType value of 90 gives 200 - 90 + 90 = 200
        // before MapDegreeM180.
        textValueHorizontalAngle.text = MathFunctions.MapDegreeM180(this.BuildComponentTurret.CurrentYAngle - (int)this.BuildComponentTurret.RotationType + 90f).ToString("0.0") + "°";
        // With no status-controller target, the localized "none" entry is shown instead of a name.
        textValueCurrentTarget.text = this.BuildComponentTurret.BCCombatController.StatusControllerTarget == null ? LanguageManager.GetEntry("ui_ingame_bc_menu_turret_msg_current_none") : this.BuildComponentTurret.BCCombatController.StatusControllerTarget.GetName();
    }



    private void ButtonActionShootNpcsMain(UIButtonCheckMark u)
    {
        if (this.BuildComponentTurret == null) { return; }

        // Negates the wanted value rather than the current one, so a second click before the
        // change takes effect flips the request back (want false, then a request for true, then a
        // request for false).
        this.BuildComponentTurret.NTSetShootNpcsMainClient(!this.BuildComponentTurret.WantBoolShootNpcsMain.WantValue);
        // The checkmark is redrawn from the turret's state after the request, not from an assumed
        // new value.
        uiButtonCheckMarkShootNpcsMain.SetFromWantBool(this.BuildComponentTurret.WantBoolShootNpcsMain.CurrentValue, this.BuildComponentTurret.WantBoolShootNpcsMain.WantValue);

        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ButtonActionShootNpcsHostile(UIButtonCheckMark u)
    {
        if (this.BuildComponentTurret == null) { return; }

        // Same request-then-read-back pattern for the hostile NPC flag.
        this.BuildComponentTurret.NTSetShootNpcsHostileClient(!this.BuildComponentTurret.WantBoolShootNpcsHostile.WantValue);
        uiButtonCheckMarkShootNpcsHostile.SetFromWantBool(this.BuildComponentTurret.WantBoolShootNpcsHostile.CurrentValue, this.BuildComponentTurret.WantBoolShootNpcsHostile.WantValue);

        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ButtonActionShootAnimalsMain(UIButtonCheckMark u)
    {
        if (this.BuildComponentTurret == null) { return; }

        // Same pattern for the animal flag.
        this.BuildComponentTurret.NTSetShootAnimalsMainClient(!this.BuildComponentTurret.WantBoolShootAnimalsMain.WantValue);
        uiButtonCheckMarkShootAnimalsMain.SetFromWantBool(this.BuildComponentTurret.WantBoolShootAnimalsMain.CurrentValue, this.BuildComponentTurret.WantBoolShootAnimalsMain.WantValue);

        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ButtonActionShootAnimalsHostile(UIButtonCheckMark u)
    {
        if (this.BuildComponentTurret == null) { return; }

        // Same pattern for the hostile animal flag.
        this.BuildComponentTurret.NTSetShootAnimalsHostileClient(!this.BuildComponentTurret.WantBoolShootAnimalsHostile.WantValue);
        uiButtonCheckMarkShootAnimalsHostile.SetFromWantBool(this.BuildComponentTurret.WantBoolShootAnimalsHostile.CurrentValue, this.BuildComponentTurret.WantBoolShootAnimalsHostile.WantValue);

        AudioKeys.Play("aui_ui_checkbox00");
    }
}
