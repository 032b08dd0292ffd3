#region

using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Process = System.Diagnostics.Process;
using System.IO;

#endregion

namespace LogicNP.CryptoObfuscator {
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// <para>The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell. This package uses
    /// the helper classes defined inside the Managed Package Framework (MPF) to do it: it derives from
    /// the Package class that provides the implementation of the IVsPackage interface and uses the
    /// registration attributes defined in the framework to register itself and its components with
    /// the shell.
    /// </para>
    /// </remarks>
    // This attribute tells the registration utility (regpkg.exe) that this class needs
    // to be registered as package.
    [PackageRegistration(UseManagedResourcesOnly = true)]

    // A Visual Studio component can be registered under different regitry roots; for instance
    // when you debug your package you want to register it in the experimental hive. This
    // attribute specifies the registry root to use if no one is provided to regpkg.exe with
    // the /root switch.
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\9.0Exp")]

    // In order be loaded inside Visual Studio in a machine that has not the VS SDK installed, 
    // package needs to have a valid load key (it can be requested at http://msdn.microsoft.com/vstudio/extend/). This attributes
    // tells the shell that this package has a load key embedded in its resources.
    [ProvideLoadKey("Standard", "3.0", "Crypto Obfuscator Add-in", "LogicNP Software", 200)]

    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource(1000, 1)]

    [Guid("67B9A8B8-1F4C-45d2-8C73-A8FC427C0E57")]
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]
    [InstalledProductRegistration(false, "#110", "#112", "3.0", IconResourceID = 400)]
    public sealed class CryptoObfuscatorPackage : Package {
        [DllImport("kernel32.dll", EntryPoint = "GlobalDeleteAtom", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern ushort GlobalDeleteAtom(ushort nAtom);

        [DllImport("kernel32.dll", EntryPoint = "GlobalAddAtom", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern ushort GlobalAddAtom(string lpString);

        [DllImport("kernel32.dll", EntryPoint = "GlobalFindAtom", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern ushort GlobalFindAtom(string lpString);

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public CryptoObfuscatorPackage() {
            try {
                // Registers the name under which OnLoadOptions and OnSaveOptions store the switch
                // in the solution's options.
                AddOptionKey("CryptoObfuscator");

                // Adding the process ID keeps each IDE instance's marker apart, so disabling the
                // step in one instance does not affect builds in another. If this throws, the key
                // stays without an ID.
                key = "cryptoobfuscator" + Process.GetCurrentProcess().Id.ToString();
            }
            catch {
            }
        }

        private bool runCryptoObfuscator = true;
        private string key = "cryptoobfuscator";

        /// <summary>
        /// Called once the package is sited: adds the menu switch and subscribes to the build events.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            IMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            MenuCommand menuCommand = new MenuCommand(MenuItemCallback, new CommandID(GuidList.guidCOPkgCmdSet, (int)PkgCmdIDList.cmdidEnableCO));
            menuCommand.Checked = this.runCryptoObfuscator;
            mcs.AddCommand(menuCommand);

            dte = (EnvDTE._DTE)GetService(typeof(SDTE));
            events = dte.Events;
            buildEvents = events.BuildEvents;
            buildEvents.OnBuildBegin += buildEvents_OnBuildBegin;
            buildEvents.OnBuildDone += buildEvents_OnBuildDone;
        }

        /// <summary>
        /// Runs after every build whatever the setting, so no marker outlives the build that set
        /// it.
        /// </summary>
        private void buildEvents_OnBuildDone(vsBuildScope Scope, vsBuildAction Action) {
            try {
                DeleteAtom();
            }
            catch {
            }
        }

        /// <summary>
        /// The marker exists only while the step is off; with the step on, nothing is added and the
        /// tool runs normally.
        /// </summary>
        private void buildEvents_OnBuildBegin(vsBuildScope Scope, vsBuildAction Action) {
            try {
                if (runCryptoObfuscator == false) {
                    AddAtom();
                }
            }
            catch {
            }
        }

        private EnvDTE._DTE dte;
        private Events events;
        private BuildEvents buildEvents;
        /// <summary>
        /// Zero means no atom is held by this package, matching the zero that the atom calls return
        /// on failure or when nothing is found.
        /// </summary>
        private ushort runCryptoObfuscatorAtomKey;

        protected override void OnLoadOptions(string key, Stream stream) {
            try {
                BinaryReader br = new BinaryReader(stream);
                // Reads exactly the one Boolean written by OnSaveOptions; the two must stay in the
                // same format and order. On a read failure the current value is kept.
                this.runCryptoObfuscator = br.ReadBoolean();
                base.OnLoadOptions(key, stream);
            }
            catch {
            }
        }

        protected override void OnSaveOptions(string key, Stream stream) {
            try {
                BinaryWriter bw = new BinaryWriter(stream);
                bw.Write(this.runCryptoObfuscator);
                base.OnSaveOptions(key, stream);
            }
            catch {
            }
        }

        private void DeleteAtom() {
            try {
                // Looks the atom up by name rather than trusting the stored value, so a marker is
                // still removed if the field was reset.
                this.runCryptoObfuscatorAtomKey = GlobalFindAtom(key);
                if (this.runCryptoObfuscatorAtomKey != 0) {
                    GlobalDeleteAtom(this.runCryptoObfuscatorAtomKey);
                    this.runCryptoObfuscatorAtomKey = 0;
                }
            }
            catch {
            }
        }

        private void AddAtom() {
            try {
                // Global atoms are reference counted, so adding twice would need two deletes. This
                // check keeps it to a single reference per build.
                if (this.runCryptoObfuscatorAtomKey == 0) {
                    this.runCryptoObfuscatorAtomKey = GlobalAddAtom(key);
                }
            }
            catch {
            }
        }

        private void MenuItemCallback(object sender, EventArgs e) {
            try {
                // The setting is saved with the solution, so toggling is refused when no solution
                // is open.
                if (dte.Solution != null && dte.Solution.Count > 0) {
                    MenuCommand menuCommand = (MenuCommand)sender;

                    // Flips the setting and shows the new state as the menu check mark. It takes
                    // effect at the next build start.
                    this.runCryptoObfuscator = this.runCryptoObfuscator == false;

                    menuCommand.Checked = this.runCryptoObfuscator;

                    IVsStatusbar statusBar = (IVsStatusbar)GetService(typeof(SVsStatusbar));

                    statusBar.SetText("Crypto Obfuscator " + (this.runCryptoObfuscator ? "enabled." : "disabled."));
                }
                else {
                    IVsStatusbar statusBar = (IVsStatusbar)GetService(typeof(SVsStatusbar));

                    statusBar.SetText("No solution loaded.");
                }
            }
            catch {
            }
        }
    }
}
