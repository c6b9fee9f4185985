/*
 * Holds a creature's display name, gender and sprite. Only the names and gender go through Save
 * and Load, and Load prefers the item's title over the saved names.
 */
using UnityEngine;

[System.Serializable]
public class CreatureControlInfo
{
    public string FirstName = "Name";
    public string LastName = string.Empty;

    public Creature.GENDER Gender;

    public Sprite Sprite;


    public CreatureControlInfo()
    {

    }


    public string GetFullName()
    {
        // An empty LastName leaves a trailing space after FirstName.
        return FirstName + " " + LastName;
    }

    public SaveCreatureControlInfo Save()
    {
        SaveCreatureControlInfo save = new SaveCreatureControlInfo()
        {
            FirstName = FirstName,
            LastName = LastName,
            Gender = Gender
        };

        return save;
    }

    public void Load(SaveCreatureControlInfo save, ItemCreature item)
    {
        // When an item is given, the saved names are ignored. Gender always comes from the save.
        if (item != null)
        {
            FirstName = item.PSIItem.Title;
            LastName = string.Empty;
        }
        else
        {
            FirstName = save.FirstName;
            LastName = save.LastName;
        }
        Gender = save.Gender;
    }
}
