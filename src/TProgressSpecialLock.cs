/*
 * Checks lock and unlock requests against a list of lock entries. It throws when the object is
 * null, when locking an object already listed, or when unlocking one that is not listed. IsLocked
 * reports the isLocked field and GetReferencedObject returns null.
 */
using System;
using System.Collections.Generic;

public class TProgressSpecialLock
{
    private struct LockObjectInfo
    {
        public object LockObject;
        public int LockValue;
    }
    private bool isLocked;
    private List<LockObjectInfo> LockObjects = new List<LockObjectInfo>();

    public void SetMultiLockedNT(object newLockObject, bool value, int ownerID)
    {
        SetLocked(newLockObject, value);
    }

    private void SetLocked(object newLockObject, bool value)
    {
        // Looked up before the null check; a null object is then rejected just below.
        bool isContain = ContainsLockObject(newLockObject);

        if(newLockObject == null)
        {
            Log.Writeln(Log.ERROR, "ProgressLock: no lock object!");
            throw new Exception("ProgressLock: no lock object!");
        }
        if (isContain == true && value == true || isContain == false && value == false)
        {
            Log.Writeln(Log.ERROR, "ProgressLock: double set!");
            throw new Exception("ProgressLock: double set!");
        }
    }

    public bool IsLocked()
    {
        return isLocked;
    }

    public object GetReferencedObject()
    {
        return null;
    }

    private bool ContainsLockObject(object newLockObject)
    {
        // Matches by reference, not by Equals.
        for (int i = 0; i < LockObjects.Count; i++)
        {
            if(LockObjects[i].LockObject == newLockObject)
            {
                return true;
            }
        }
        return false;
    }
}
