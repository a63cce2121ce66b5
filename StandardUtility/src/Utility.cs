/*
 * Gives the folder used to locate appsettings.json and the default database. This is the
 * application's base directory on Windows and the current working directory on every other
 * platform.
 */
using System;

namespace StandardUtility
{
   /// <summary>
    /// utility class
    /// </summary>
   public static class Utility
   {

      public static string GetSoftwarePath()
      {
         string folderPath = null;
         PlatformID platform = Environment.OSVersion.Platform;

         if (platform == PlatformID.Win32S || platform == PlatformID.Win32Windows || platform == PlatformID.Win32NT || platform == PlatformID.WinCE)
         {
            folderPath = AppContext.BaseDirectory;
         }
         else
         {
            folderPath = ".";
         }
         return folderPath;
      }
   }
}
