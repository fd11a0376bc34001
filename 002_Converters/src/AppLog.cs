/*
 * Stamps each message with local time and a level, then, per call, either prints it to standard
 * error or appends it as one line to AppLog.txt in the persistent data folder.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The application log: AppLog.txt in the data folder, or the error console.
/// </summary>
public static class AppLog
{
    public static void Log(string message, bool writeToFile)
    {
        Write("INFO", message, writeToFile);
    }

    public static void LogError(string message, bool writeToFile)
    {
        Write("ERROR", message, writeToFile);
    }

    private static void Write(string level, string message, bool writeToFile)
    {
        string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}", DateTime.Now, level, message);
        if (!writeToFile)
        {
            Console.Error.WriteLine(line);
            return;
        }
        // AppendAllText creates a missing file but not a missing folder.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "AppLog.txt"), line + Environment.NewLine);
    }
}
