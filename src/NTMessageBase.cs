/*
 * Common base type that the message manager constrains, stores and dispatches on.
 */
using UnityEngine.Networking;

public class NTMessageBase : MessageBase
{
}
