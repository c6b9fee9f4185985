/*
 * Saves whether a build component is forbidden, as a single flag.
 */
using System;

[Serializable]
public class SaveBCMForbidController
{
    public bool IsForbid;
}
