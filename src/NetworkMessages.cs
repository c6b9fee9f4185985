/*
 * Defines messages that carry game time, timestamps and the speed mode over the network; each one
 * is written and read field by field through Unity's NetworkWriter and NetworkReader. Names come
 * in NTMC_ and NTMS_ pairs, some with identical layouts. Deserialize must read the fields in
 * exactly the order and encoding that Serialize writes them. Signed 64-bit stamps are cast to
 * unsigned for packed writing and cast back on read, which round-trips any value bit for bit.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class NTMC_SyncTime : NTMessageBase
{
    public NTTimeManager.SPEEDMODE SpeedMode;
    public Int64 NTTimeStampGeneral;


    public NTMC_SyncTime()
    {

    }



    public override void Serialize(NetworkWriter writer)
    {
        // The enum travels as a plain 32-bit int and is cast back on read.
        writer.Write((int)SpeedMode);
        writer.WritePackedUInt64((ulong)NTTimeStampGeneral);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SpeedMode = (NTTimeManager.SPEEDMODE)reader.ReadInt32();
        NTTimeStampGeneral = (long)reader.ReadPackedUInt64();
    }
}

public class NTMC_SyncTimeVerification : NTMessageBase
{
    public Int64 NTTimeGame;


    public NTMC_SyncTimeVerification()
    {

    }


    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt64((ulong)NTTimeGame);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTTimeGame = (long)reader.ReadPackedUInt64();
    }
}

public class NTMS_SyncTime : NTMessageBase
{
    /// <summary>
    /// Sent as a packed unsigned value, so small IDs take few bytes; a negative ID still
    /// round-trips through the casts.
    /// </summary>
    public Int32 SequenzID;
    public NTTimeManager.SPEEDMODE SpeedMode;
    public Int64 NTTimeStampGameSync;
    public Int64 NTTimeStampGeneralSync;
    public bool IsEmergencyStop;


    public NTMS_SyncTime()
    {

    }



    /// <summary>
    /// Wire order: sequence id, speed mode, game stamp, general stamp, then the stop flag, read
    /// back in the same order.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((UInt32)SequenzID);
        writer.Write((int)SpeedMode);
        writer.WritePackedUInt64((ulong)NTTimeStampGameSync);
        writer.WritePackedUInt64((ulong)NTTimeStampGeneralSync);
        writer.Write(IsEmergencyStop);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (Int32)reader.ReadPackedUInt32();
        SpeedMode = (NTTimeManager.SPEEDMODE)reader.ReadInt32();
        NTTimeStampGameSync = (long)reader.ReadPackedUInt64();
        NTTimeStampGeneralSync = (long)reader.ReadPackedUInt64();
        IsEmergencyStop = reader.ReadBoolean();
    }
}

public class NTMS_SyncTimeRegistered : NTMessageBase
{
    public Int32 SequenzID;
    public Int32 OwnerID;
    public NTTimeManager.SPEEDMODE SpeedMode;


    public NTMS_SyncTimeRegistered()
    {

    }



    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((UInt32)SequenzID);
        writer.WritePackedUInt32((UInt32)OwnerID);
        writer.Write((int)SpeedMode);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (Int32)reader.ReadPackedUInt32();
        OwnerID = (Int32)reader.ReadPackedUInt32();
        SpeedMode = (NTTimeManager.SPEEDMODE)reader.ReadInt32();
    }
}

public class NTMC_SyncTimeAlways : NTMessageBase
{
    public Int32 SequenzID;
    public Int32 CommandID;
    public Int64 NetworkTimeStampAlways;


    public NTMC_SyncTimeAlways()
    {

    }


    /// <summary>
    /// Same three-field layout as NTMS_SyncTimeAlways.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((UInt32)SequenzID);
        writer.WritePackedUInt32((UInt32)CommandID);
        writer.WritePackedUInt64((ulong)NetworkTimeStampAlways);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (Int32)reader.ReadPackedUInt32();
        CommandID = (Int32)reader.ReadPackedUInt32();
        NetworkTimeStampAlways = (long)reader.ReadPackedUInt64();
    }
}

public class NTMS_SyncTimeAlways : NTMessageBase
{
    public Int32 SequenzID;
    public Int32 CommandID;
    public Int64 NetworkTimeStampAlways;


    public NTMS_SyncTimeAlways()
    {

    }


    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((UInt32)SequenzID);
        writer.WritePackedUInt32((UInt32)CommandID);
        writer.WritePackedUInt64((ulong)NetworkTimeStampAlways);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (Int32)reader.ReadPackedUInt32();
        CommandID = (Int32)reader.ReadPackedUInt32();
        NetworkTimeStampAlways = (long)reader.ReadPackedUInt64();
    }
}

public class NTMS_SpeedInterruptUpdate : NTMessageBase
{
    public Int32 SequenzID;
    public Int64 TimeStamp;
    public Int32 ID;
    public byte Type;
    public float TimeShown;
    public float TimeRemove;


    //ids
    public int NTIdentityIDReferencedObject;
    public bool IsRemove;

    public NTMS_SpeedInterruptUpdate()
    {

    }




    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((UInt32)SequenzID);
        writer.WritePackedUInt64((UInt64)TimeStamp);
        writer.WritePackedUInt32((UInt32)ID);
        // The byte is widened to a packed uint32 and narrowed back on read.
        writer.WritePackedUInt32(Type);
        // The floats are written as raw 4-byte singles.
        writer.Write(TimeShown);
        writer.Write(TimeRemove);
        writer.WritePackedUInt32((UInt32)NTIdentityIDReferencedObject);
        writer.Write(IsRemove);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (Int32)reader.ReadPackedUInt32();
        TimeStamp = (Int64)reader.ReadPackedUInt64();
        ID = (Int32)reader.ReadPackedUInt32();
        Type = (byte)reader.ReadPackedUInt32();
        TimeShown = reader.ReadSingle();
        TimeRemove = reader.ReadSingle();
        NTIdentityIDReferencedObject = (int)reader.ReadPackedUInt32();
        IsRemove = reader.ReadBoolean();
    }
}

/// <summary>
/// Declares no fields and overrides neither Serialize nor Deserialize.
/// </summary>
public class NTMC_SyncTimeNotify : NTMessageBase
{

    public NTMC_SyncTimeNotify()
    {

    }
}
public class NTMS_SyncTimeNotify : NTMessageBase
{
    public Int32 OwnerID;    


    public NTMS_SyncTimeNotify()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((UInt32)OwnerID);
    }

    public override void Deserialize(NetworkReader reader)
    {
        OwnerID = (Int32)reader.ReadPackedUInt32();
    }
}
