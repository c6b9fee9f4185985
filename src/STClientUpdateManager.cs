/*
 * Queues Steam users whose avatar needs refreshing and, while the Steam invite panel is active,
 * fetches one queued avatar per 0.15-second tick, favouring users whose IsMenuVisible is true. A
 * fetch reads the medium avatar as raw RGBA bytes, builds a texture, flips its rows, wraps it in a
 * sprite, stores it on the STUser and asks the invite panel to redraw that user.
 * UpdateSTClientUpdateManager must be called repeatedly to drain the queue, and
 * TryUpdateSTUserDirect skips the queue and drops any pending entry for the same user.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class STClientUpdateManager
{
	private class STClientUpdateInfo
	{
		public STUser STUser;
	}

	private static SyncTimerCoolDown syncTimerUpdate = new SyncTimerCoolDown(0.15f);
	private static SyncTimerOneLoop syncTimerLoadingImages = new SyncTimerOneLoop(0.5f);
	public static Quaternion rotationLoadingImages = new Quaternion();
	/// <summary>
	/// Pending users; holds at most one entry per STUser reference.
	/// </summary>
	private static List<STClientUpdateInfo> STClientUpdateInfos = new List<STClientUpdateInfo>();

	public static void TryAddSteamClientUpdateInfo(STUser stUser)
	{
		if (!SteamManager.Initialized) { return; }
		// Only users flagged IsAvatarToUpdate are queued; TryUpdateSTUser clears the flag once
		// done.
		if (stUser.IsAvatarToUpdate == false) { return; }
		foreach (STClientUpdateInfo info in STClientUpdateInfos) 
		{
			// Reference comparison, so the same STUser is never queued twice.
			if (info.STUser == stUser) { return; }
		}
		STClientUpdateInfo stUpdateInfo = new STClientUpdateInfo() { STUser = stUser };
		STClientUpdateInfos.Add(stUpdateInfo);
	}

	public static void UpdateSTClientUpdateManager()
	{
		if (STClientUpdateInfos.Count == 0) { return; }
		if (!SteamManager.Initialized) { return; }
		if (!MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UINetworkSteamInvitePanelScript.isActive)
		{ return; }
		UpdateLoadingImages();
		syncTimerUpdate.UpdateAsync();
		if (syncTimerUpdate.CheckWithReset())
		{
			syncTimerUpdate.SetMin();
			STClientUpdateInfos.Sort(delegate (STClientUpdateInfo x, STClientUpdateInfo y)
			{ 
				// Comparing y to x sorts descending, and true compares above false, so visible
				// users move to the front; List.Sort is not stable, so order among equally visible
				// users may change.
				return y.STUser.IsMenuVisible.CompareTo(x.STUser.IsMenuVisible); 
			});
			if (STClientUpdateInfos.Count == 0) { return; }
			// After the sort, a non-visible head means no queued user is visible, so nothing is
			// fetched until one becomes visible.
			if (!STClientUpdateInfos[0].STUser.IsMenuVisible) { return; }
			STClientUpdateInfo info = STClientUpdateInfos[0];
			TryUpdateSTUser(info.STUser);
			STClientUpdateInfos.RemoveAt(0);
		}
	}

	private static void UpdateLoadingImages()
	{
		syncTimerLoadingImages.UpdateAsync();
		// Angle about Z is 360 times the timer's CurrentTime, e.g. 0.25 gives 90 degrees.
		rotationLoadingImages = Quaternion.Euler(0f, 0f, 360 * syncTimerLoadingImages.CurrentTime);
	}

	public static void TryUpdateSTUserDirect(STUser stUser)
	{
		if (!SteamManager.Initialized) { return; }
		TryUpdateSTUser(stUser);
		for (int i = 0; i < STClientUpdateInfos.Count; i++) 
		{
			if (STClientUpdateInfos[i].STUser == stUser) 
			{
				STClientUpdateInfos.RemoveAt(i);
				return;
			}
		}
	}

	private static void TryUpdateSTUser(STUser stUser)
	{
		if (stUser == null) { return; }

		Texture2D texMedium = GetMediumAvatar(stUser.CSteamID);

		// Falls back to the default avatar sprite when no image is returned; the sprite pivot is
		// centred at 100 pixels per unit.
		Sprite spriteMedium = texMedium == null ? MainManager.Constants.SPRITE_AVATAR_DEFAULT :
			Sprite.Create(texMedium, new Rect(0f, 0f, texMedium.width, texMedium.height), new Vector2(0.5f, 0.5f), 100f);

		stUser.SpriteAvatarMedium = spriteMedium;

		stUser.IsAvatarToUpdate = false;

		MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UINetworkSteamInvitePanelScript.UpdateSTUser(stUser, false);
	}

	private static Texture2D GetMediumAvatar(CSteamID user)
	{
		int avatar = SteamFriends.GetMediumFriendAvatar(user);

		uint width, height;
		bool success = SteamUtils.GetImageSize(avatar, out width, out height);

		if (success && width > 0 && height > 0)
		{
			// Four bytes per pixel, e.g. a 64 by 64 avatar needs 16384 bytes.
			byte[] image = new byte[width * height * 4];
			Texture2D t = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
			success = SteamUtils.GetImageRGBA(avatar, image, (int)(width * height * 4));
			if (success)
			{
				t.LoadRawTextureData(image);
				t.Apply();
			}
			return FlipTexture(t);
		}

		return null;
	}

	private static Texture2D FlipTexture(Texture2D original)
	{
		Texture2D flipped = new Texture2D(original.width, original.height);

		int xN = original.width;
		int yN = original.height;


		for (int i = 0; i < xN; i++)
		{
			for (int j = 0; j < yN; j++)
			{
				// Row j goes to row yN - j - 1, e.g. with height 64 row 0 lands on row 63,
				// mirroring the image vertically.
				flipped.SetPixel(i, yN - j - 1, original.GetPixel(i, j));
			}
		}
		flipped.Apply();

		return flipped;
	}
}
