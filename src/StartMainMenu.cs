/// <summary>
/// Two data holders with public fields and no methods: one groups an NPC's init info, five clothing
/// slots, hair settings and passport head sprites, the other a pet's item, init info and sprite.
/// </summary>
public class NpcMainMenuInitInfo
{
	public NpcInitInfo NpcInitInfo = null;
	public ItemClothes ItemClothesH = null;
	public ItemClothes ItemClothesS = null;
	public ItemClothes ItemClothesT = null;
	public ItemClothes ItemClothes0 = null;
	public ItemClothes ItemClothes1 = null;
	/// <summary>
	/// Both hair indices start at -1 and stay there unless a caller assigns another value.
	/// </summary>
	public int ColorIndexHair           = -1;
	public int HairCutIndex             = -1;
	public UnityEngine.Sprite SpritePassportHead;
	public UnityEngine.Sprite SpritePassportHeadFar;
	public int START_COLONIST_CURRENT_SKILL_LEVEL = 0;
}
public class PetMainMenuInitInfo
{
	public ItemAnimal ItemPet;
	public AnimalInitInfo AnimalInitInfo = null;
	public UnityEngine.Sprite SpritePassportHead;
}
