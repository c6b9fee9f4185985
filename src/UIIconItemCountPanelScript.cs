/*
 * Shows a count label and a transport-type badge for an item panel linked to an item container.
 * SetCount writes a plain number into TextName, or a currency string when the item is currency.
 * ReInitQuality can then overwrite that same text with a quality string, so whichever of the two
 * runs last decides the label. ReInit tints the background panel with the owner's name-panel
 * colour. ReInitTransportType picks a badge sprite and colour from the container's transport type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIIconItemCountPanelScript : MonoBehaviour
{
	// World point the icon follows on screen.
	public Vector3 LinkedPosition;

	[SerializeField]
	private Sprite spriteForbid;

	[SerializeField]
	private Sprite spriteForbidPrisoner;

	[SerializeField]
	private Sprite spritePriority;

	[SerializeField]
	private Sprite spriteQuestMarked;

	[SerializeField]
	private Color colorForbid;

	[SerializeField]
	private Color colorForbidPrisoner;

	[SerializeField]
	private Color colorPriority;

	[SerializeField]
	private Color colorQuestMarked;

	[SerializeField]
	private Color colorOtherPlayer;

	[SerializeField]
	public Image ImagePanel;

	[SerializeField]
	public RectTransform RectTransform;

	[SerializeField]
	public CanvasGroup canvasGroup;

	[SerializeField]
	public int OwnerID;

	[SerializeField]
	public TextMeshProUGUI TextName;

	[SerializeField]
	private Image imageTransportType;

	public ItemSlot LinkedItemSlot;

	public ItemContainer LinkedItemContainer;

	[SerializeField]
	public bool IsVisible = true;

	/// <summary>
	/// A null item falls back to the plain number, so a count of 5 shows as "5" whether or not an
	/// item is given.
	/// </summary>
	public void SetCount(Item item, int count)
	{
		if (item != null)
		{
			if (item.IsCurrency())
			{
				TextName.text = AITradeManager.ConvertToCurrencyStringItemPanel(count);
			}
			else
			{
				TextName.text = count.ToString();
			}
		}
		else
		{
			TextName.text = count.ToString();
		}
	}

	public void ReInit()
	{
		Color colorNamePanels = AIPlayerManager.GetGeneralMaterials(OwnerID).MCs.ColorNamePanels;
		// Alpha is forced to 0.8 so the panel stays partly see-through whatever alpha the owner's
		// colour carries.
		colorNamePanels.a = 0.8f;
		ImagePanel.color = colorNamePanels;
	}

	public void ReInitTransportType()
	{
		// The badge is hidden first, so a null container or a transport type outside the four
		// handled cases leaves no badge from an earlier call.
		imageTransportType.enabled = false;
		if (LinkedItemContainer == null)
		{
			return;
		}
		// The container's stored TransportType value is cast to the enum so it can be compared
		// against the handled cases below.
		ItemFunctions.ITEM_TRANSPORT_TYPE value = (ItemFunctions.ITEM_TRANSPORT_TYPE)LinkedItemContainer.ItemSlot.ItemUnit.Status.TransportType;
		if (value == ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN)
		{
			imageTransportType.enabled = true;
			imageTransportType.sprite = spriteForbid;
			// In each case, containers of the main owner get the type's own colour and any other
			// owner's containers get colorOtherPlayer.
			imageTransportType.color = (LinkedItemContainer.NTIdentity.IsMainOwner() ? colorForbid : colorOtherPlayer);
		}
		else if (value == ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN_PRISONER)
		{
			imageTransportType.enabled = true;
			imageTransportType.sprite = spriteForbidPrisoner;
			imageTransportType.color = (LinkedItemContainer.NTIdentity.IsMainOwner() ? colorForbidPrisoner : colorOtherPlayer);
		}
		else if (value == ItemFunctions.ITEM_TRANSPORT_TYPE.PRIORITY)
		{
			imageTransportType.enabled = true;
			imageTransportType.sprite = spritePriority;
			imageTransportType.color = (LinkedItemContainer.NTIdentity.IsMainOwner() ? colorPriority : colorOtherPlayer);
		}
		else if (value == ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED)
		{
			imageTransportType.enabled = true;
			imageTransportType.sprite = spriteQuestMarked;
			imageTransportType.color = (LinkedItemContainer.NTIdentity.IsMainOwner() ? colorQuestMarked : colorOtherPlayer);
		}
	}

	public void ReInitQuality()
	{
		// Returns without touching the text when there is no container, the item cannot be
		// upgraded, or quality is 0, so the count written by SetCount stays.
		if (!(LinkedItemContainer != null) || !LinkedItemContainer.ItemSlot.ItemUnit.Item.PSIUpgrade.IsUpgrade || LinkedItemContainer.ItemSlot.ItemUnit.Status.Quality == 0)
		{
			return;
		}
		// The main owner sees the coloured quality string; containers of other players get the
		// grey variant.
		if (LinkedItemContainer.NTIdentity.IsMainOwner())
		{
			TextName.text = ItemQualityManager.CreateQualityLevelStringColored(LinkedItemContainer.ItemSlot.ItemUnit.Status.Quality);
			return;
		}
		TextName.text = ItemQualityManager.CreateQualityLevelStringColoredGrey(LinkedItemContainer.ItemSlot.ItemUnit.Status.Quality);
	}
}
