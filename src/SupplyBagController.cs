/// <summary>
/// Controller for such things as: Food and drink capacity
/// </summary>
public class SupplyBagController
{
    /// <summary>
    /// Units of each supply held; the ConsumeValue and ConsumeTime pairs are not read inside this
    /// class, only carried through Load and Save.
    /// </summary>
    public int UnitsFood;
    public float ConsumeValueFood = 1400f;
    public float ConsumeTimeFood = 10f;

    public int UnitsDrink;
    public float ConsumeValueDrink = 1400f;
    public float ConsumeTimeDrink = 20f;
    /// <summary>
    /// -1 is the default when no drink item is recorded, and it is saved and loaded as is.
    /// </summary>
    public int ItemSEIDDrink = -1;

    public int UnitsAnimalFeed;
    public float ConsumeValueAnimalFeed = 2600f;
    public float ConsumeTimeAnimalFeed = 15f;

    public SupplyBagController()
    {

    }

    /// <summary>
    /// Copies every field from the save record; Save mirrors this field for field, so a new field
    /// must be added to both methods.
    /// </summary>
    public void Load(SaveSupplyBagController save)
    {
        this.UnitsFood = save.UnitsFood;
        this.ConsumeValueFood = save.ConsumeValueFood;
        this.ConsumeTimeFood = save.ConsumeTimeFood;

        this.UnitsDrink = save.UnitsDrink;
        this.ConsumeValueDrink = save.ConsumeValueDrink;
        this.ConsumeTimeDrink = save.ConsumeTimeDrink;
        this.ItemSEIDDrink = save.ItemSEIDDrink;

        this.UnitsAnimalFeed = save.UnitsAnimalFeed;
        this.ConsumeValueAnimalFeed = save.ConsumeValueAnimalFeed;
        this.ConsumeTimeAnimalFeed = save.ConsumeTimeAnimalFeed;
    }

    public SaveSupplyBagController Save()
    {
        var save = new SaveSupplyBagController
        {
            UnitsFood = this.UnitsFood,
            ConsumeValueFood = this.ConsumeValueFood,
            ConsumeTimeFood = this.ConsumeTimeFood,

            UnitsDrink = this.UnitsDrink,
            ConsumeValueDrink = this.ConsumeValueDrink,
            ConsumeTimeDrink = this.ConsumeTimeDrink,
            ItemSEIDDrink = this.ItemSEIDDrink,

            UnitsAnimalFeed = this.UnitsAnimalFeed,
            ConsumeValueAnimalFeed = this.ConsumeValueAnimalFeed,
            ConsumeTimeAnimalFeed = this.ConsumeTimeAnimalFeed,
        };
        return save;
    }

    /// <summary>
    /// Empties only the three unit counts; consume values, consume times and ItemSEIDDrink keep
    /// their current values.
    /// </summary>
    public void SetNull()
    {
        this.UnitsFood = 0;
        this.UnitsDrink = 0;
        this.UnitsAnimalFeed = 0;
    }
}
