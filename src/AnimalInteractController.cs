/// <summary>
/// Keeps a typed Animal reference for the base interaction controller and saves and loads whether
/// the animal is heading to an interaction or doing one, and of which kind, alongside the base
/// data.
/// </summary>
public class AnimalInteractController : CreatureInteractController
{
    public Animal Animal { get; private set; }

    public void Init(Animal animal)
    {
        this.Animal = animal;
        InitBase(animal);
    }

    public void Load(SaveAnimalInteractController save)
    {
        LoadBase(save);
        IsOnWayToInteraction = save.IsOnWayToInteraction;
        IsInteracting = save.IsInteracting;
        InteractType = save.InteractType;
    }

    public SaveAnimalInteractController Save()
    {
        // The derived fields are filled first, and SaveBase then adds the base part to the same
        // object.
        SaveAnimalInteractController save = new SaveAnimalInteractController
        {
            IsOnWayToInteraction = IsOnWayToInteraction,
            IsInteracting = IsInteracting,
            InteractType = InteractType
        };
        SaveBase(save);
        return save;
    }
}
