/*
 * Tracks an item an animal carries: ItemHolderTransport holds the spawned GameObject and
 * ItemUnitTransport holds the item data, and putting the item down or clearing drops both
 * together.
 */
using UnityEngine;

public class AnimalItemUseController : MonoBehaviour
{
    [System.Serializable]
    public class ItemHolder
    {
        public Transform Transform;
        public GameObject GOItem;

        public void Destroy()
        {
            UnityEngine.Object.Destroy(GOItem);
        }
    }

    public Animal Animal { get; private set; }

    public ItemHolder ItemHolderTransport;

    public ItemUnit ItemUnitTransport = default(ItemUnit);

    public void Init(Animal animal)
    {
        this.Animal = animal;
    }

    public void PickUpMultiItemContainer(ItemContainer itemContainer)
    {
    }

    public void PickUpItemUnit(ItemUnit itemUnit)
    {
    }

    public void PutDownItemContainer()
    {
        // Nothing is carried, so there is nothing to destroy or reset.
        if (ItemUnitTransport.IsNull())
        {
            return;
        }

        Clear();
    }

    /// <summary>
    /// Destroys the held item's GameObject and marks the carried unit null, so the two stay in
    /// step.
    /// </summary>
    public void Clear()
    {
        ItemHolderTransport.Destroy();
        ItemUnitTransport.SetNull();
    }
}
