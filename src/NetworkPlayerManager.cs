/*
 * Keeps one NTPlayer object per remote client, keyed by client ID, and forwards movement updates
 * to it. CreateNTPlayers builds them from the client pool and skips the main client. ResetToNull
 * destroys them, and it must run before CreateNTPlayers is called again, because Dictionary.Add
 * throws on a key already present.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkPlayerManager : MonoBehaviour
{
    [SerializeField]
    GameObject prefabNTPlayer;

    public Dictionary<int, NTPlayer> NTPlayers = new Dictionary<int, NTPlayer>();

    // Use this for initialization
    public void Init()
    {

    }

    public void CreateNTPlayers()
    {
        foreach (var item in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            if (item.Value.IsMain)
                continue;

            NTPlayer ntPlayer = (Instantiate(prefabNTPlayer, this.transform)).GetComponent<NTPlayer>();
            ntPlayer.gameObject.SetActive(true);
            ntPlayer.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            ntPlayer.Init(item.Value.Name);
            NTPlayers.Add(item.Key, ntPlayer);
        }
    }

    public void ResetToNull()
    {
        foreach (var item in NTPlayers)
        {
            DestroyImmediate(item.Value.gameObject);
        }

        NTPlayers.Clear();
    }

    /// <summary>
    /// Updates for IDs without an entry, such as the main client's, are ignored.
    /// </summary>
    public void UpdateNTPlayerMovement(NTS_NTPlayerMovement nts)
    {
        if (NTPlayers.ContainsKey(nts.ClientID))
            NTPlayers[nts.ClientID].UpdateWants(nts.Position, nts.Rotation);
    }
}
