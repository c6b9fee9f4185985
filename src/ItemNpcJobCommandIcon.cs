/*
 * Holds the pair of sprites shown for a job command when it is valid or invalid.
 */
using UnityEngine;

public class ItemNpcJobCommandIcon {

    public Sprite SpriteValid;
    public Sprite SpriteInvalid;

    public ItemNpcJobCommandIcon() {
    }
}
