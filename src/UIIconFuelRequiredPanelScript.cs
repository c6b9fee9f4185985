/*
 * Keeps a small floating panel of status icons for one owner, either a BuildComponent or a
 * TerrainZone, and shows it only while at least one icon applies. Outside code flips single
 * conditions through the SetIs... setters, and each real change calls ReInitPanel. ReInitPanel
 * hides every slot, rebuilds iconListItems from all the flags in a fixed order, and fills slots by
 * index, reusing existing ones and instantiating more from prefabSlot when needed. It then
 * switches the whole panel on or off. UpdatePanel and UpdateColor later act on every slot in
 * uiSlots, hidden ones included, and blinking slots all read one static timer for their alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UIIconFuelRequiredPanelScript : MonoBehaviour
{
    // World point the icon follows on screen.
    public Vector3 LinkedPosition;

    [SerializeField]
    public RectTransform RectTransform;

    //-SubPanel-Example-------------------------------

    [SerializeField]
    GameObject prefabSlot;

    [SerializeField]
    Transform parentSlots;

    [SerializeField]
    List<UIIconFuelRequiredSlotPanelScript> uiSlots = new List<UIIconFuelRequiredSlotPanelScript>();


    //-DataElements------------------------------
    [SerializeField]
    public Sprite spriteFuelRequired;

	[SerializeField]
	public Sprite spritePowerRequired;

	[SerializeField]
	public Sprite spriteOverPowered;

	[SerializeField]
	public Sprite spriteShortCircuit;

	[SerializeField]
	public Sprite spriteRadiationShock;

	[SerializeField]
	public Sprite spriteCorrosionAcid;

	[SerializeField]
    public Sprite spriteRepairRequired;

    [SerializeField]
    public Sprite spriteRain;

    [SerializeField]
    public Sprite spriteMineralResourceRequired;

    [SerializeField]
    public Sprite spriteMineralResourceFull;

    [SerializeField]
    public Sprite spriteStateToSwitch;

    [SerializeField]
    public Sprite spritePowerOff;

    [SerializeField]
    public Sprite spritePowerOffSpecial;

    [SerializeField]
    public Sprite spriteFuelRodEmpty;

    [SerializeField]
    public Sprite spriteFuelRodDone;

    [SerializeField]
    public Sprite spriteNest;

    [SerializeField]
    public Sprite spriteMakeRadioCall;

    [SerializeField]
    public Sprite spriteRadioSignalBlocked;

	[SerializeField]
	public Sprite spritePlayerTradeOffer;

    [SerializeField]
    public Sprite spriteIsForbid;

    [SerializeField]
    public Sprite spriteIsPaused;

    [SerializeField]
    public Sprite spriteIsMoveFurniture;

    public bool IsActive = true;
    public BuildComponent BuildComponent;
    public TerrainZone TerrainZone;

    bool isFuelRequired;
    bool isPowerRequired;
    bool isOverPowered;
    bool isRepairRequired;
    bool isMineralResourceRequired;
    bool isMineralResourceFull;
    bool isInRain;
    bool isPowerOff;
    bool isPowerOffSpecial;

    bool isFuelRodEmpty;
    bool isFuelRodDone;
    bool isStateToSwitch;

    bool isNest;
    bool isMakeRadioCall;
    bool isRadioSignalBlocked;

	bool isPlayerTradeOffer;

    bool isForbid;

    bool isPaused;

    bool isMoveFurniture;

    /// <summary>
    /// This timer is static, so every panel instance reads the same one and all blinking icons on
    /// screen get the same alpha at any moment; UpdatePanel only reads CurrentTime from it.
    /// </summary>
    public static SyncTimerUpDown SyncTimerUDAlpha = new SyncTimerUpDown(1.50f, 1.50f, SyncTimerUpDown.MODE.AUTOSWITCH);

    /// <summary>
    /// Holds the visibility last passed to UpdatePanel; nothing in this class reads it back.
    /// </summary>
    public bool IsUpdate;

	/// <summary>
	/// The overpower type last given to SetIsOverPowered. CreateIconList uses it to pick one of
	/// four sprites, and the setter compares it to detect changes.
	/// </summary>
	BCMOverPoweredController.TYPE lastType;

    /// <summary>
    /// Starts hidden: the slot template, the panel and IsActive are all switched off, and the panel
    /// stays off until a setter change makes ReInitPanel find at least one icon. Only
    /// BuildComponent is assigned here, so TerrainZone keeps whatever value it had.
    /// </summary>
    public void Init(BuildComponent buildComponent)
    {		
        prefabSlot.gameObject.SetActive(false);
        gameObject.SetActive(false);
        IsActive = false;
        BuildComponent = buildComponent;

    }

    /// <summary>
    /// Gives the same hidden start as the BuildComponent overload, but records a TerrainZone as the
    /// owner instead.
    /// </summary>
    public void Init(TerrainZone terrainZone)
    {
        prefabSlot.gameObject.SetActive(false);
        gameObject.SetActive(false);
        IsActive = false;
        TerrainZone = terrainZone;
    }

    public void ReInitLinkedPosition(Vector3 position)
    {
        LinkedPosition = position;
    }

    /// <summary>
    /// Applies alpha to all slots. Blinking ones get 0.45 + 0.55 * CurrentTime: CurrentTime 0 gives
    /// 0.45 and CurrentTime 1 gives 1.0, so they pulse without fading fully out. Steady ones get 1,
    /// and visible false sets every slot to 0.
    /// </summary>
    public void UpdatePanel(bool visible)
    {
        IsUpdate = visible;
        foreach (var item in uiSlots)
        {
            item.UpdateThis(visible, 0.45f + 0.55f*SyncTimerUDAlpha.CurrentTime);
        }
    }

    /// <summary>
    /// Tints every slot image, hidden ones included; ReInit on a slot does not touch colour, so the
    /// tint persists across rebuilds.
    /// </summary>
    public void UpdateColor(Color color)
    {
        foreach(UIIconFuelRequiredSlotPanelScript slotPanelIcon in uiSlots)
        {
            slotPanelIcon.Image.color = color;
        }
    }

    /// <summary>
    /// One entry of the rebuilt icon list: the sprite a slot shows and whether that slot pulses
    /// with the shared timer.
    /// </summary>
    struct IconListItem
    {
        public Sprite Sprite;
        public bool IsBlinking;

        public IconListItem(Sprite sprite, bool isBlinking)
        {
            Sprite = sprite;
            IsBlinking = isBlinking;
        }
    }

    /// <summary>
    /// CreateIconList rebuilds this from scratch on every ReInitPanel. Its order is the
    /// left-to-right slot order, and its count decides how many slots are active.
    /// </summary>
    List<IconListItem> iconListItems = new List<IconListItem>();

    /// <summary>
    /// Every SetIs... setter follows this pattern. An unchanged value returns at once, so callers
    /// may call it every frame without rebuilding the panel; only a real change stores the flag and
    /// runs ReInitPanel.
    /// </summary>
    public void SetIsFuelRequired(bool value)
    {
        if (isFuelRequired == value)
        {
            return;
        }
        this.isFuelRequired = value;
        ReInitPanel();
    }

    public void SetIsPowerRequired(bool value)
    {
        if (isPowerRequired == value)
        {
            return;
        }
        this.isPowerRequired = value;
        ReInitPanel();
    }

    /// <summary>
    /// Compares both the flag and the type, so switching from one overpower type to another while
    /// still overpowered also rebuilds. The type is stored even when value is false, though
    /// CreateIconList ignores it then.
    /// </summary>
    public void SetIsOverPowered(bool value, BCMOverPoweredController.TYPE type)
    {
        if (isOverPowered == value && lastType == type)
        {
            return;
        }
        this.isOverPowered = value;
        this.lastType = type;
        ReInitPanel();
    }

    public void SetIsRepairRequired(bool value)
    {
        if (isRepairRequired == value)
        {
            return;
        }
        isRepairRequired = value;
        ReInitPanel();

    }

    public void SetIsMineralResourceRequired(bool value)
    {
        if (isMineralResourceRequired == value)
        {
            return;
        }
        this.isMineralResourceRequired = value;
        ReInitPanel();
    }

    public void SetIsMineralResourceFull(bool value)
    {
        if (isMineralResourceFull == value)
        {
            return;
        }
        this.isMineralResourceFull = value;
        ReInitPanel();
    }

    public void SetIsInRain(bool value)
    {
        if (isInRain == value)
        {
            return;
        }
        this.isInRain = value;
        ReInitPanel();
    }


    public void SetIsPowerOff(bool value)
    {
        if (isPowerOff == value)
        {
            return;
        }
        this.isPowerOff = value;
        ReInitPanel();
    }

    public void SetIsPowerOffSpecial(bool value)
    {
        if (isPowerOffSpecial == value)
        {
            return;
        }
        this.isPowerOffSpecial = value;
        ReInitPanel();
    }

    public void SetIsFuelRodEmpty(bool value)
    {
        if (isFuelRodEmpty == value)
        {
            return;
        }
        this.isFuelRodEmpty = value;
        ReInitPanel();
    }

    public void SetIsFuelRodDone(bool value)
    {
        if (isFuelRodDone == value)
        {
            return;
        }
        this.isFuelRodDone = value;
        ReInitPanel();
    }

    public void SetIsStateToSwitch(bool value)
    {
        if (isStateToSwitch == value)
        {
            return;
        }
        this.isStateToSwitch = value;
        ReInitPanel();
    }


    public void SetIsNest(bool value)
    {
        if (isNest == value)
        {
            return;
        }
        this.isNest = value;
        ReInitPanel();
    }

    public void SetIsMakeRadioCall(bool value)
    {
        if (isMakeRadioCall == value)
        {
            return;
        }
        this.isMakeRadioCall = value;
        ReInitPanel();
    }

    public void SetIsRadioSignalBlocked(bool value)
    {
        if (isRadioSignalBlocked == value)
        {
            return;
        }
        this.isRadioSignalBlocked = value;
        ReInitPanel();
    }

    public void SetIsPlayerTradeOffer(bool value)
    {
        if (isPlayerTradeOffer == value)
        {
            return;
        }
        this.isPlayerTradeOffer = value;
        ReInitPanel();
    }

    public void SetIsForbid(bool value)
    {
        if (isForbid == value)
        {
            return;
        }
        this.isForbid = value;
        ReInitPanel();
    }

    public void SetIsPaused(bool value)
    {
        if (isPaused == value)
        {
            return;
        }
        this.isPaused = value;
        ReInitPanel();
    }

    public void SetIsMoveFurniture(bool value)
    {
        if (isMoveFurniture == value)
        {
            return;
        }
        this.isMoveFurniture = value;
        ReInitPanel();
    }

    /// <summary>
    /// The order matters. Slots are hidden first so that a shorter list leaves no stale icons:
    /// going from three icons to one hides slots 0 to 2 and then reactivates only slot 0.
    /// ResetActive runs last so it sees the final count.
    /// </summary>
    public void ReInitPanel()
    {
        SetAllActiveFalse();
        CreateIconList();
        CreatePanels();
        ResetActive();
    }

    /// <summary>
    /// Maps list entry i to slot i, activating it and giving it its sprite and blink flag; slots
    /// past the list length stay hidden from SetAllActiveFalse.
    /// </summary>
    void CreatePanels()
    {
        for (int i = 0; i < iconListItems.Count; i++)
        {
            // Existing slots are reused by index. When the list is longer than uiSlots, UITools
            // instantiates a new slot from prefabSlot under parentSlots and is handed uiSlots;
            // nothing here removes slots.
            UIIconFuelRequiredSlotPanelScript uiSlot = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIIconFuelRequiredSlotPanelScript>(prefabSlot, parentSlots, uiSlots);
            uiSlot.gameObject.SetActive(true);
            // ReInit sets the slot's alpha to 0, so a rebuilt icon stays invisible until the next
            // UpdatePanel call gives it an alpha.
            uiSlot.ReInit(iconListItems[i].Sprite, iconListItems[i].IsBlinking);
        }	
	}	

    /// <summary>
    /// Shows the panel only when the icon list has entries and hides it when the list is empty.
    /// </summary>
    void ResetActive()
    {
        bool active = !(iconListItems.Count == 0);

        // Returns early when the GameObject already matches, so IsActive is written only on an
        // actual change.
        if (active == gameObject.activeSelf)
        {
            return;
        }

        gameObject.SetActive(active);
        IsActive = active;
    }

    void SetAllActiveFalse()
    {
        foreach (UIIconFuelRequiredSlotPanelScript writer in uiSlots)
        {
            writer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Appends entries in a fixed priority order, which becomes the slot order. For example, with
    /// fuel required, power required and in rain all set and not overpowered, the list is fuel then
    /// power; rain is dropped because power is required.
    /// </summary>
    void CreateIconList()
    {
        iconListItems.Clear();
        if (isFuelRequired)
        {
            iconListItems.Add(new IconListItem(spriteFuelRequired, true));
        }
        // An overpower condition replaces the power-required icon instead of showing both.
        if (!isOverPowered && isPowerRequired)
        {
            iconListItems.Add(new IconListItem(spritePowerRequired, true));
        }
        // Adds exactly one sprite for the types LS, SC, RS and CA; any other type adds nothing,
        // even though isOverPowered is true.
        if (isOverPowered)
        {
            if (lastType == BCMOverPoweredController.TYPE.LS)
            {
                iconListItems.Add(new IconListItem(spriteOverPowered, true));
            }
            if (lastType == BCMOverPoweredController.TYPE.SC)
            {
                iconListItems.Add(new IconListItem(spriteShortCircuit, true));
            }
            if (lastType == BCMOverPoweredController.TYPE.RS)
            {
                iconListItems.Add(new IconListItem(spriteRadiationShock, true));
            }
            if (lastType == BCMOverPoweredController.TYPE.CA)
            {
                iconListItems.Add(new IconListItem(spriteCorrosionAcid, true));
            }
        }
        if (isRepairRequired)
        {
            iconListItems.Add(new IconListItem(spriteRepairRequired, true));
        }
        if (isMineralResourceRequired)
        {
            iconListItems.Add(new IconListItem(spriteMineralResourceRequired, true));
        }
        if (isMineralResourceFull)
        {
            iconListItems.Add(new IconListItem(spriteMineralResourceFull, true));
        }
        // Rain appears only when neither the power-required nor the overpower flag is set, so it
        // never shares the panel with those icons.
        if (!isPowerRequired && !isOverPowered && isInRain)
        {
            iconListItems.Add(new IconListItem(spriteRain, true));
        }

        // From here the power-off, state-switch, nest, radio, forbid, paused and move-furniture
        // icons are added with IsBlinking false and show at full opacity; the fuel-rod and
        // trade-offer icons still blink.
        if (isPowerOff)
        {
            iconListItems.Add(new IconListItem(spritePowerOff, false));
        }

        if (isPowerOffSpecial)
        {
            iconListItems.Add(new IconListItem(spritePowerOffSpecial, false));
        }

        if (isFuelRodEmpty)
        {
            iconListItems.Add(new IconListItem(spriteFuelRodEmpty, true));
        }

        if (isFuelRodDone)
        {
            iconListItems.Add(new IconListItem(spriteFuelRodDone, true));
        }

        if (isStateToSwitch)
        {
            iconListItems.Add(new IconListItem(spriteStateToSwitch, false));
        }

        if (isNest)
        {
            iconListItems.Add(new IconListItem(spriteNest, false));
        }

        if (isMakeRadioCall)
        {
            iconListItems.Add(new IconListItem(spriteMakeRadioCall, false));
        }

        if (isRadioSignalBlocked)
        {
            iconListItems.Add(new IconListItem(spriteRadioSignalBlocked, false));
        }

        if (isPlayerTradeOffer)
        {
            iconListItems.Add(new IconListItem(spritePlayerTradeOffer, true));
        }

        if (isForbid)
        {
            iconListItems.Add(new IconListItem(spriteIsForbid, false));
        }

        if (isPaused)
        {
            iconListItems.Add(new IconListItem(spriteIsPaused, false));
        }

        if (isMoveFurniture)
        {
            iconListItems.Add(new IconListItem(spriteIsMoveFurniture, false));
        }

    }
}
