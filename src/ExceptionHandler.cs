/*
 * Keeps a capped, newest-first list of exceptions from Unity's log and of warnings added by hand,
 * asking UIExceptionHandler to ReInit after each entry. Nothing is recorded from the log until
 * Init is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExceptionHandler : MonoBehaviour
{
    /// <summary>
    /// Running counter that gives each entry a rising ID; ClearLog does not reset it.
    /// </summary>
    int ID;
    public List<ExceptionInfo> ExceptionInfos = new List<ExceptionInfo>();

    public class ExceptionInfo
    {
        public string LogString;
        public string StrackTrace;
        public LogType LogType;
        public int ID;
        
    }

    public void Init()
    {
        // Each call adds another subscription, so call it once or each exception is recorded
        // several times.
        Application.logMessageReceived += HandleException;
    }

    public void HandleException(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            AddExceptionInfo(logString, stackTrace, type);
            MainManager.UIManager.UIExceptionHandler.ReInit();
        }
    }

    public void AddWarning(string logString)
    {
        AddExceptionInfo("Warning: " + logString, string.Empty, LogType.Warning);
        MainManager.UIManager.UIExceptionHandler.ReInit();
    }
    
    public void ClearLog()
    {
        ExceptionInfos.Clear();
    }

    private void AddExceptionInfo(string logString, string stackTrace, LogType type)
    {
        var exeInfo = new ExceptionInfo()
        {
            LogString = logString,
            StrackTrace = stackTrace,
            LogType = type,
            ID = ID++
        };
        // Newest entry goes to index 0; past 15 entries the one at index 15, the oldest, is
        // dropped, so at most 15 remain.
        ExceptionInfos.Insert(0,exeInfo);
        
        if (ExceptionInfos.Count > 15)
        {
            ExceptionInfos.RemoveAt(15);
        }
    }
}
