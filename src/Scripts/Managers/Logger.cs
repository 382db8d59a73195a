using UnityEngine;

public static class Logger
{
    public static void Initialize()
    {
        
    }

    public static void Log(string textToLog, string logFileName = "log")
    {
        
    }
}
