/*
 * Makes an NPC blink by switching between two timer phases and swapping eye textures on the face
 * material. Each update advances only the timer of the current phase. When the open-eye timer
 * ends, the blink texture is shown, and when the 0.1-second blink timer ends, open eyes are
 * restored. Turning blinking off through EnableBlinking stops updates and forces open eyes.
 */
using UnityEngine;
using System;
using static Tools;

public class NpcFaceController
{
    public bool IsBlinking = false;
    public bool IsEnabled = true;

    public Texture TextureEyes;
    public Texture TextureEyesBlink;
    public Texture TextureBrowes;

    private bool isToBlinking = true;

    public SyncTimerCoolDown syncTimerCDBlinkTo = new SyncTimerCoolDown(6f);
    public SyncTimerCoolDown syncTimerCDBlinkFrom = new SyncTimerCoolDown(0.1f);

    public void UpdateNpcFaceController(MeshRenderer meshRendererFace)
    {
        if (!IsEnabled) return;
        if (isToBlinking)
        {
            syncTimerCDBlinkTo.Update(false);
            if (syncTimerCDBlinkTo.CheckWithReset())
            {
                IsBlinking = true;
                isToBlinking = false;
                SetFace(meshRendererFace, IsBlinking);

                // The first wait is 6 seconds, and after each blink a new random wait between 4
                // and 6.5 seconds keeps the blinks irregular.
                syncTimerCDBlinkTo.MaxTime = UnityEngine.Random.Range(4f, 6.5f);
            }
        }
        else
        {
            syncTimerCDBlinkFrom.UpdateAsync();
            if (syncTimerCDBlinkFrom.CheckWithReset())
            {
                IsBlinking = false;
                isToBlinking = true;
                SetFace(meshRendererFace, IsBlinking);
            }
        }
    }

    public void SetFace(MeshRenderer meshRendererFace, bool isBlinking = false)
    {
        meshRendererFace.material.SetTexture("_TexEyes", isBlinking ? TextureEyesBlink : TextureEyes);
        meshRendererFace.material.SetTexture("_TexBrowes", TextureBrowes);
    }

    public void EnableBlinking(MeshRenderer meshRendererFace, bool isEnabled)
    {
        IsEnabled = isEnabled;
        SetFace(meshRendererFace, false);
    }
}
