/*
 * Tracks a player's current clothes build component, and a secondary-fire press while one is set
 * resets the game mode through the mode change manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerClothesController : MonoBehaviour
{
    public BuildComponentClothes BuildComponentClothesCurrent = null;

	public Player Player { get; private set; }

	public void Init(Player player)
	{
		Player = player;
	}

    public void SetBuildComponentClothes(BuildComponentClothes buildComponentClothes)
    {
        BuildComponentClothesCurrent = buildComponentClothes;
    }

    public void OnFire2Down()
    {
        // Without a component the press does nothing.
        if (BuildComponentClothesCurrent != null)
        {
            MainManager.ModeChangeManager.SetModeNull();
        }
    }
}
