/*
 * Static process helpers: one ends running instances of an executable only when their full path
 * matches, and the other reports whether the current process's session is active.
 */
using Pritebex.Toolkit.Win32;
using System;
using System.Diagnostics;
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration.Services
{
    public static class ProcessHanlde
    {
        /// <summary>
        /// image is a process name without extension, and path must equal the main module's file
        /// name exactly, compared case-sensitively. Each process has its own try block, so one that
        /// cannot be inspected or killed does not stop the rest. The finally block disposes every
        /// returned Process object.
        /// </summary>
        public static void KillImageMatchPath(string image, string path)
        {
            Process[] array = null;

            try
            {
                array = Process.GetProcessesByName(image);
                Logging.Info("kill " + image + " in ProcessHanlde" + " count=" + array.Length);
                if (array != null && array.Length != 0)
                {
                    foreach (Process p in array)
                    {
                        try
                        {
                            if (p.MainModule.FileName.Equals(path))
                            {
                                p.Kill();
                                Logging.Info("finished kill " + image + " in ProcessHanlde" );
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Info("kill " + image + " in ProcessHanlde" + " first catch"+ex.Message);
                        }
                       
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Info("kill "+image+" in ProcessHanlde"+" sencond catch"+ e.Message);
            }
            finally
            {
                if (array != null && array.Length != 0)
                {
                    foreach (Process p in array)
                    {
                        p.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the current process is in the Active state.
        /// </summary>
        /// <returns></returns>
        static public  bool GetIsProcessSessionActive()
        {
            // An unknown session state (null) counts as inactive.
            bool? b = TerminalServices.IsCurrentProcessSessionActive;
            return b.HasValue && b.Value;
            
        }


    }
}
