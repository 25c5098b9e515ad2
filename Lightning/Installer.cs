/*
 * Installer component whose Install step, after the base install, adds the USB driver INF from a
 * Drivers folder beside the installed assembly by running PnPutil through cmd.exe. The other
 * install steps defer to the base class.
 */
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.Diagnostics;
using System;

namespace Lightning
{
    /// <summary>
    /// RunInstaller(true) lets installation tools find this class and call its Install, Commit,
    /// Rollback and Uninstall overrides.
    /// </summary>
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Read once when the class loads; every tool path in DriverInstall is built from it.
        /// </summary>
        static readonly string winDir = Environment.GetEnvironmentVariable("windir");

        public Installer()
            : base()
        {

            // This call is required by the Designer.
            InitializeComponent();

        }

        public override void Install(IDictionary savedState)
        {
            base.Install(savedState);

            // Any exception from reading the parameters or from the driver step is caught below,
            // so Install itself completes.
            try
            {
                string action = "";
                string assemblypath = "";

                System.Collections.Specialized.StringDictionary argsDictionary = Context.Parameters;

                if (Context.Parameters.Count > 0)
                {
                    foreach (string param in Context.Parameters.Keys)
                    {
                        if (param.ToLower().Equals("action"))
                        {
                            action = Context.Parameters[param];
                        }
                        if (param.ToLower().Equals("assemblypath"))
                        {
                            assemblypath = Context.Parameters[param];
                        }
                    }
                    // Drops the file name from the assembly path, for example C:\App\Lightning.exe
                    // becomes C:\App.
                    assemblypath = assemblypath.Substring(0, assemblypath.LastIndexOf("\\"));
                }
                // Quoted so that a folder name containing spaces reaches PnPutil as one argument.
                string driverpath = "\"" + assemblypath + "\\Drivers\\MirevelFlashUSB.inf\"";
                DriverInstall(driverpath);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// These defer to the base class, so nothing DriverInstall added is removed here.
        /// </summary>
        public override void Rollback(IDictionary savedState) { base.Rollback(savedState); }

        public override void Commit(IDictionary savedState) { base.Commit(savedState); }

        public override void Uninstall(IDictionary savedState) { base.Uninstall(savedState); }

        private static void DriverInstall(string driverInfPath) 
        {
            Process AddDriver = new Process();
            AddDriver.StartInfo.UseShellExecute = false;
            AddDriver.StartInfo.CreateNoWindow = true;
            AddDriver.StartInfo.RedirectStandardOutput = true;
            AddDriver.StartInfo.RedirectStandardError = true;

            // The cmd.exe in SysWOW64 starts the native cmd.exe through the sysnative alias, which
            // lets a 32-bit process reach the 64-bit System32. That cmd.exe then runs PnPutil
            // /add-driver on the quoted INF path.
            AddDriver.StartInfo.FileName = winDir + "\\SysWOW64\\cmd.exe";
            AddDriver.StartInfo.Arguments = "/c " + winDir + "\\sysnative\\cmd.exe /c " + winDir + "\\System32\\PnPutil.exe /add-driver " + driverInfPath;

            AddDriver.Start();
            // Blocks until the whole chain of processes has exited.
            AddDriver.WaitForExit();
            AddDriver.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
