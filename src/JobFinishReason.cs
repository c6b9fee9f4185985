using System;
//: CLASS TO SEND ERROR/MESSAGE OBJECTS
public class JobFinishReason {
    /// <summary>
    /// This value is the key in JOB_FINISHREASON_DICT and is written to saves as a byte.
    /// </summary>
    public int ValueFinishReason;
    public String MsgFinishReason;
}
