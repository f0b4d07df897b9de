/*
 * Keeps three companion executables running next to the host process, and stops starting them
 * again on application exit or session disconnect. The constructor records their paths next to the
 * host executable, starts a background retry loop, and waits up to two seconds for the first
 * launch check. Only then does it hook the application-closing and session-switch events. Every
 * launch round runs under one lock and is skipped while IsExitingOrDisconnecting is set. A console
 * or remote connect clears that flag, unless the application is exiting, and starts a shorter
 * retry loop. A program is launched only when no process with its exact path is running and its
 * named mutex cannot be opened.
 */
using System;
using Wcct.Infrastructure;
using Pritebex.Toolkit;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using Pritebex.Toolkit.Win32;
namespace Wcct.WirelessConfiguration.Services
{
    public class StartStopAwic
    {
        /// <summary>
        /// Names of the global mutexes the companion programs are checked against; if a mutex can
        /// be opened, that program is not started.
        /// </summary>
        private const string AWIC_GUID = "{6A66FC10-9949-4501-931B-86D5278110F4}";
        private const string AWICDIAG_GUID = "{39D9FD02-8DF2-4aa1-B905-850F013B3A5A}";
        private const string AWICMGR_GUID = "{DDF41B6D-2229-488e-BE54-D88ACAD7259D}";

        /// <summary>
        /// Flag checked before each launch round; it is set on disconnect or exit and recomputed
        /// from IsExiting on reconnect.
        /// </summary>
        private bool IsExitingOrDisconnecting = false;

        /// <summary>
        /// Set only by StopAwic and never cleared, so after exit a later reconnect cannot allow
        /// launches again.
        /// </summary>
        private bool IsExiting = false;
        
        private object LockAccessIsExitingOrDisconnecting = new object();

        private string awicImage = "AWiC";
        private string awicPath = null;//awic path
        private string awicDiagImage = "AWiCDiag";
        private string awicDiagPath = null;
        private string awicMgrImage = "AWiCMgr";
        private string awicMgrPath = null;
        /// <summary>
        /// Signaled by StartAwic after the first program's check so the constructor can stop
        /// waiting; it is closed when that loop ends.
        /// </summary>
        AutoResetEvent eventForStartAwic=new AutoResetEvent(false);
        public StartStopAwic()
        {
           RecordPath();
            System.Threading.ThreadPool.QueueUserWorkItem(StartAwic);
            // Blocks the constructing thread for at most 2000 ms; either outcome is only logged
            // and construction goes on.
            if(eventForStartAwic.WaitOne(2000))
                Logging.Info("eventForStartAwic.WaitOne(2000)==true");
            else
                Logging.Info("eventForStartAwic.WaitOne(2000)!=true");
            #region register object for system events
           

            IAppClosable appClosable = ServiceLocator.GetInstance<IAppClosable>();
            appClosable.Disposing += StopAwic;
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
            #endregion register object for system events
        }
        /// <summary>
        /// Runs on the thread pool after a reconnect. It waits 5 s, then makes three rounds with 1
        /// s before and after each, about 11 s in all, and checks the flag under the lock each
        /// round.
        /// </summary>
        private void SessionStartAwic(object o)
        {
            Logging.Info("SessionStartAwic threadpool");
            Thread.Sleep(5000);
            
            for (int j = 0; j < 3; ++j)
            {
                Thread.Sleep(1000);
                lock (LockAccessIsExitingOrDisconnecting)
                {
                    if (!IsExitingOrDisconnecting)
                    {
                        ValidateMutexAndStart(AWIC_GUID, awicPath, awicImage);
                        ValidateMutexAndStart(AWICDIAG_GUID, awicDiagPath, awicDiagImage);
                        ValidateMutexAndStart(AWICMGR_GUID, awicMgrPath, awicMgrImage);
                    }
                }

                Thread.Sleep(1000);
            }
        }
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            Logging.Info("StartStopAwic SessionSwitchReason=" + e.Reason.ToString());
            switch (e.Reason)
            {
                case SessionSwitchReason.ConsoleConnect:
                case SessionSwitchReason.RemoteConnect:
                    lock (LockAccessIsExitingOrDisconnecting)
                    {
                        // Copying IsExiting instead of writing false keeps launches blocked after
                        // StopAwic has run.
                        this.IsExitingOrDisconnecting = this.IsExiting;
                    }
                    Logging.Info("StartStopAwic SessionSwitchReason.ConsoleConnect");
                    System.Threading.ThreadPool.QueueUserWorkItem(SessionStartAwic);

                    break;
                case SessionSwitchReason.ConsoleDisconnect:
                case SessionSwitchReason.RemoteDisconnect:
                    Logging.Info("StartStopAwic SessionSwitchReason.ConsoleDisconnect");
                    lock (LockAccessIsExitingOrDisconnecting)
                    {
                        // Only sets the flag; retry loops that are already running keep sleeping
                        // but skip their launch rounds.
                        this.IsExitingOrDisconnecting = true;
                    }

                    break;
                default:

                    break;
            }
        }
       
        /// <summary>
        /// record awic path
        /// </summary>
        private void RecordPath()
        {
            // Example: a host at D:\Tools\host.exe gives D:\Tools\AWiC\AWiC.exe,
            // D:\Tools\ihvs\AWiCDiag.exe and D:\Tools\AWiC\AWiCMgr.exe. These must match the
            // running processes' module paths exactly for IsProcessRunning to find them.
            string path = Process.GetCurrentProcess().MainModule.FileName;
            string subPath = path.Substring(0, path.LastIndexOf("\\"));
            awicPath = subPath + "\\AWiC\\" + awicImage + ".exe";
            awicDiagPath = subPath + "\\ihvs\\" + awicDiagImage + ".exe";
            awicMgrPath = subPath + "\\AWiC\\" + awicMgrImage + ".exe";
        }

        /// <summary>
        /// Five rounds 5 s apart, about 25 s in all. The lock is held for each whole round,
        /// including process start, so a session switch or StopAwic waits for a round in progress
        /// to finish.
        /// </summary>
        private void StartAwic(object o)
        {
            for (int i = 0; i < 5; ++i)
            {
                lock (LockAccessIsExitingOrDisconnecting)
                {
                    if (!this.IsExitingOrDisconnecting)
                    { 
                         ValidateMutexAndStart(AWIC_GUID, awicPath, awicImage);
                         // Set after the first program only, so the constructor resumes before the
                         // other two are checked. When the flag blocks the round, no Set happens
                         // and the constructor times out.
                         eventForStartAwic.Set();
                        ValidateMutexAndStart(AWICDIAG_GUID, awicDiagPath, awicDiagImage);
                        ValidateMutexAndStart(AWICMGR_GUID, awicMgrPath, awicMgrImage);

                    }
                   
                }
                Thread.Sleep(5000);
                
            }
            // Closed after the last round; nothing signals it after that.
            eventForStartAwic.Close();
        }
        /// <summary>
        /// check process handle is exist for need
        /// </summary>
        /// <param name="path">awic absolute path</param>
        /// <param name="image">awic image name</param>
        /// <returns></returns>
        private bool IsProcessRunning(string path, string image)
        {
            // Returns true for the first process with that name whose main module path equals path
            // exactly. An exception while reading module information is logged and gives false,
            // which lets ValidateMutexAndStart go on to the mutex check. Every returned Process
            // object is disposed.
            bool ret = false;
            Process[] array=null;
            try
            {
                
                array = Process.GetProcessesByName(image);
                if (array != null && array.Length != 0)
                {
                    foreach (Process p in array)
                    {
                        if (p.MainModule.FileName.Equals(path))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Info("IsProcessRunning"+image+","+path+",exception=" + e.Message);
            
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
            return ret;
        }
        /// <summary>
        /// check GUID Mutex is exist for need
        /// </summary>
        /// <param name="guid">awic process gloal mutex id</param>
        /// <param name="imagePath">awic absolute path</param>
        /// <param name="imageName">awic image name</param>
        private void ValidateMutexAndStart(string guid, string imagePath, string imageName)
        {
            // Checks for a running process first, then the mutex. Any exception from
            // Mutex.OpenExisting, not only a missing mutex, leads to a launch; when the mutex
            // opens, it is disposed at once and nothing is started.
            bool exists = IsProcessRunning(imagePath, imageName);
            if (exists)
            {
                Logging.Info("wcct IsProcessRunning==true," + imageName + " path=" + imagePath);
                return;
            
            }
            else
                Logging.Info("wcct IsProcessRunning!=true," + imageName + " path=" + imagePath);

           try
           {
               using (var mutex = Mutex.OpenExisting(guid))
               {
                   Logging.Info("wcct start" + imagePath + " Mutex is exist, guid= " + guid);
               }              
           }
           catch (Exception e)
           {
               Logging.Info("wcct start " + imagePath+ " exception=" + e.Message);
               StartOneAwic(imagePath);
           }
          

         }
              /// <summary>
        /// start one image
        /// </summary>
        /// <param name="path">awic path</param>
        private void StartOneAwic(string path)
        {
            // Launch failures are logged and swallowed; the next retry round tries again.
            try
            {
                Process.Start(path);
                Logging.Info("wcct start finished " + path);
            }
            catch (Exception e)
            {
                Logging.Info(e.Message);
            }
        }
        /// <summary>
        /// Handler for the application's Disposing event. It does not end the programs; it only
        /// sets both flags so no further launch round runs.
        /// </summary>
        private void StopAwic(object sender, EventArgs e)
        {
            Logging.Info("StopAwic" );

            lock (LockAccessIsExitingOrDisconnecting)
            {
                this.IsExiting = true;
                this.IsExitingOrDisconnecting = true;
            }
        }
        private void StopAwicDelay( )
        {

        }
        private void KillImageMatchPath(string image, string path)
        {
            // Kills each process with that name whose main module path equals path. Unlike the
            // ProcessHanlde version, one exception ends the whole loop; every Process object is
            // disposed in finally.
            Process[] array=null;
          
            try
            {
                array = Process.GetProcessesByName(image);
                Logging.Info("kill awic count=" + array.Length);
                if (array != null && array.Length != 0)
                {
                    foreach (Process p in array)
                    {
                        if (p.MainModule.FileName.Equals(path))
                        {
                            p.Kill();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Info("kill awic"+e.Message);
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
    }
}
