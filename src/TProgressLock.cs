/*
 * Tracks which object holds a progress lock, with two separate bookkeeping paths chosen by
 * NTSettings.IsServer. On the server a single lockObject/isLocked pair allows one holder. A lock
 * by another object, a second lock or an unlock without a lock throws. Elsewhere each locking
 * object is appended to a list, so several can hold at once; adding a duplicate or removing an
 * absent object throws. IsLocked and GetReferencedObject read whichever path matches the current
 * side.
 */
using System;
using System.Collections.Generic;

public class TProgressLock
{
    private object lockObject;
    private bool isLocked;

    /// <summary>
    /// Non-server lock holders in the order they locked; List.Contains and Remove match by Equals.
    /// </summary>
    private List<object> fakeLockedObjects = new List<object>();

    public void SetLockedNT(object newLockObject, bool value, int ownerID)
    {
        if(NTSettings.IsServer() == false)
        {
            SetFakeLocked(newLockObject, value);
            return;
        }
        SetLocked(newLockObject, value);
    }

    private void SetFakeLocked(object newLockObject, bool value)
    {
        if(newLockObject == null)
        {
            Log.Writeln(Log.ERROR, "ProgressLock: FAKE no lock object!");
            throw new Exception("ProgressLock: FAKE no lock object!");
        }
        if(value)
        {
            if(fakeLockedObjects.Contains(newLockObject))
            {
                Log.Writeln(Log.ERROR, "ProgressLock: FAKE double set!");
                throw new Exception("ProgressLock: FAKE double set!");
            }
            fakeLockedObjects.Add(newLockObject);
        }
        else
        {
            if(fakeLockedObjects.Contains(newLockObject) == false)
            {
                Log.Writeln(Log.ERROR, "ProgressLock: FAKE double remove!");
                throw new Exception("ProgressLock: FAKE double remove!");
            }
            fakeLockedObjects.Remove(newLockObject);
        }
    }

    private void SetLocked(object newLockObject, bool value)
    {
        if(newLockObject == null)
        {
            Log.Writeln(Log.ERROR, "ProgressLock: no lock object!");
            throw new Exception("ProgressLock: no lock object!");
        }
        // Compares by reference, so while locked only the holding object may call this.
        if (isLocked && newLockObject != lockObject)
        {
            Log.Writeln(Log.ERROR, "ProgressLock: other object try access active lock!");
            throw new Exception("ProgressLock: other object try access active lock!");
        }
        // Rejects locking twice and unlocking when already free, even by the same object.
        if (isLocked && value == true || isLocked == false && value == false)
        {
            Log.Writeln(Log.ERROR, "ProgressLock: double set!");
            throw new Exception("ProgressLock: double set!");
        }

        lockObject = newLockObject;
        isLocked = value;
        if(!isLocked)
        {
            // Clearing the holder on unlock lets the next lock come from any object.
            lockObject = null;
        }
    }

    public bool IsLocked()
    {
        if(NTSettings.IsServer() == false)
        {
            return fakeLockedObjects.Count != 0;
        }
        return isLocked;
    }

    public object GetReferencedObject()
    {
        if (NTSettings.IsServer() == false)
        {
            if (fakeLockedObjects.Count == 0) return null;
            // Returns the most recently added holder.
            return fakeLockedObjects[fakeLockedObjects.Count-1];
        }
        return lockObject;
    }
}
