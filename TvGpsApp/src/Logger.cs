using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

/// <summary>
/// Log of both programs (ZalneRia GPS and ZalneRia Maps share this file). Lines go to
/// LocalApplicationData\GPSEnabler\GpsLog.txt. logmessage always writes; the other calls write
/// only while LoggingEnabled is 1 under Software\Evritra\GpsEnabler, or when told so.
/// </summary>
internal static class Logger
{
    public static bool IsGpsLoggingEnabled()
    {
        try
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler");
            return key != null && Convert.ToUInt32(key.GetValue("LoggingEnabled")) == 1;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static void logmessage(string strMessage)
    {
        Write("ERROR", strMessage);
    }

    public static void LogMessageDebug(string strMessage, bool bEnabled)
    {
        if (bEnabled) Write("DEBUG", strMessage);
    }

    public static void LogMessageDebug(string strMessage)
    {
        LogMessageDebug(strMessage, IsGpsLoggingEnabled());
    }

    public static void LogMessageInfo(string strMessage)
    {
        if (IsGpsLoggingEnabled()) Write("INFO", strMessage);
    }

    public static void LogMessageTrace(string strMessage)
    {
        if (IsGpsLoggingEnabled()) Write("TRACE", strMessage);
    }

    /// <summary>Marks the start of a program run in the log.</summary>
    public static void PrintHeader()
    {
        if (IsGpsLoggingEnabled())
            Write("INFO", "---- " + Process.GetCurrentProcess().ProcessName + " started, " + Environment.OSVersion + " ----");
    }

    private static void Write(string strLevel, string strMessage)
    {
        try
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GPSEnabler");
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "GpsLog.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strLevel + " " + strMessage + Environment.NewLine);
        }
        catch (Exception)
        {
            // A log that cannot be written is not reported further.
        }
    }
}
