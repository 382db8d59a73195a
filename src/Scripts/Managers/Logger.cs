/*
 * Appends text lines to named .txt files under GameManager.persistentDataPath; Initialize creates
 * that directory so later appends have somewhere to write.
 */
using System.IO;
using UnityEngine;

public static class Logger
{
    public static void Initialize()
    {
        Directory.CreateDirectory(GameManager.persistentDataPath);
    }

    public static void Log(string textToLog, string logFileName = "log")
    {
        // Log("hi") appends "hi\n" to persistentDataPath/log.txt, creating the file if absent.
        File.AppendAllText(GameManager.persistentDataPath + Path.DirectorySeparatorChar + logFileName + ".txt", textToLog + "\n");
    }
}
