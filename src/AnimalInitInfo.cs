/*
 * Holds the starting data for an animal and converts it to and from its save form: Save copies
 * each field into a new SaveAnimalInitInfo, and Load builds a fresh instance from one, passing the
 * first name and color set through their own save helpers.
 */
using UnityEngine;

public partial class AnimalInitInfo
{
	[SerializeField]
	public int ItemID;
	[SerializeField]
	public string FirstName;
	[SerializeField]
	public float Age;
	[SerializeField]
	public Creature.GENDER Gender;
	public AnimalColorSetInitInfo AnimalColorSetInitInfo;
    public bool IsNone;

    /// <summary>
    /// Starts at -1 unless assigned; Save and Load carry the value across unchanged.
    /// </summary>
    public int CreatureOwnerID = -1;

    public AnimalInitInfo()
    {
        // Built in the constructor so that Save can call AnimalColorSetInitInfo.Save on a freshly
        // created instance.
        AnimalColorSetInitInfo = new AnimalColorSetInitInfo();
    }

    public SaveAnimalInitInfo Save()
    {
        SaveAnimalInitInfo save = new SaveAnimalInitInfo();
        save.ItemID = this.ItemID;
        save.FirstName = this.FirstName;
        save.SBFirstName = SBString.Save(this.FirstName);
        save.Age = this.Age;
        save.Gender = this.Gender;
        save.SaveAnimalColorSetInitInfo = this.AnimalColorSetInitInfo.Save();
        save.CreatureOwnerID = this.CreatureOwnerID;
        save.IsNone = this.IsNone;
        return save;
    }

    public static AnimalInitInfo Load(SaveAnimalInitInfo save)
	{
		AnimalInitInfo info = new AnimalInitInfo();
		info.ItemID = save.ItemID;
		// The name is read through SBString.Load from both the SB form and the plain string,
		// matching Save, which writes both.
		info.FirstName = SBString.Load(save.SBFirstName, save.FirstName);
		info.Age = save.Age;
		info.Gender = save.Gender;
		info.AnimalColorSetInitInfo = global::AnimalColorSetInitInfo.Load(save.SaveAnimalColorSetInitInfo);
		info.CreatureOwnerID = save.CreatureOwnerID;
		info.IsNone = save.IsNone;
		return info;
	}
}
