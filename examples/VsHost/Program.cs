// Plays the IDE for the add-in package: sites it, runs its menu command, raises build events
// and saves/loads its solution options, printing each step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using EnvDTE;
using LogicNP.CryptoObfuscator;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

// Any interface the host serves, answered by one handler (method name, arguments).
public class Fake : DispatchProxy {
    /// <summary>
    /// Set once by Make; receives the called member's name (accessors as get_X, add_X) and its
    /// arguments.
    /// </summary>
    Func<string, object[], object> handler;

    public static T Make<T>(Func<string, object[], object> handler) {
        T fake = Create<T, Fake>();
        ((Fake)(object)fake).handler = handler;
        return fake;
    }

    protected override object Invoke(MethodInfo method, object[] args) {
        Type type = method.ReturnType;
        // A null answer becomes the return type's default, so int-returning COM methods report 0
        // (success) unless the handler says otherwise.
        return handler(method.Name, args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
    }
}

// The shell's service provider: hands out COM pointers as the IDE does.
class Services : IOleServiceProvider {
    /// <summary>
    /// Keyed by service GUID, not by interface; an unlisted service answers E_NOINTERFACE with a
    /// null pointer.
    /// </summary>
    public readonly Dictionary<Guid, object> Served = new Dictionary<Guid, object>();

    public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject) {
        ppvObject = IntPtr.Zero;
        if (!Served.TryGetValue(guidService, out object service))
            return VSConstants.E_NOINTERFACE;
        // GetIUnknownForObject adds a reference and QueryInterface adds one to the pointer handed
        // out, so the finally releases only the temporary one and the caller owns ppvObject.
        IntPtr unknown = Marshal.GetIUnknownForObject(service);
        try {
            return Marshal.QueryInterface(unknown, ref riid, out ppvObject);
        }
        finally {
            Marshal.Release(unknown);
        }
    }
}

static class Program {
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    static extern ushort GlobalFindAtom(string lpString);

    /// <summary>
    /// Name of the global atom each build step checks for; it includes this process's id.
    /// </summary>
    static readonly string Marker = "cryptoobfuscator" + System.Diagnostics.Process.GetCurrentProcess().Id;
    // The menu switch as the command table (001_LogicNPCryptoObfuscator/src/*.vsct) names it.
    static Guid cmdSet = new Guid("139614B9-1275-4d10-B53D-CBC73EB9D8BB");
    const uint cmdidEnableCO = 0x100;

    class Host {
        public CryptoObfuscatorPackage Package = new CryptoObfuscatorPackage();
        /// <summary>
        /// Every handler the package adds to the build events, combined in order; Build raises
        /// them.
        /// </summary>
        Delegate buildBegin, buildDone;

        public Host(int solutionCount) {
            // The solution reports solutionCount as its Count; every other member answers its
            // default.
            Solution solution = Fake.Make<Solution>((name, args) => name == "get_Count" ? (object)solutionCount : null);
            BuildEvents buildEvents = Fake.Make<BuildEvents>((name, args) => {
                if (name == "add_OnBuildBegin") buildBegin = Delegate.Combine(buildBegin, (Delegate)args[0]);
                if (name == "add_OnBuildDone") buildDone = Delegate.Combine(buildDone, (Delegate)args[0]);
                return null;
            });
            Events events = Fake.Make<Events>((name, args) => name == "get_BuildEvents" ? buildEvents : null);
            Services services = new Services();
            services.Served[typeof(SVsActivityLog).GUID] = Fake.Make<IVsActivityLog>((name, args) => null);
            services.Served[typeof(SDTE).GUID] = Fake.Make<_DTE>((name, args) =>
                name == "get_Solution" ? solution : name == "get_Events" ? (object)events : null);
            services.Served[typeof(SVsStatusbar).GUID] = Fake.Make<IVsStatusbar>((name, args) => {
                if (name == "SetText") Console.WriteLine("Status bar: " + args[0]);
                return null;
            });
            ((IVsPackage)Package).SetSite(services);
        }

        public void RunCommand() {
            ((IOleCommandTarget)Package).Exec(ref cmdSet, cmdidEnableCO, 0, IntPtr.Zero, IntPtr.Zero);
            OLECMD[] command = { new OLECMD { cmdID = cmdidEnableCO } };
            ((IOleCommandTarget)Package).QueryStatus(ref cmdSet, 1, command, IntPtr.Zero);
            // QueryStatus fills cmdf for the one command; the latched flag is what the menu shows
            // as a check mark.
            Console.WriteLine("Menu check mark: " + ((command[0].cmdf & (uint)OLECMDF.OLECMDF_LATCHED) != 0));
        }

        public void Build() {
            // Needs handlers on both events; with none added, buildBegin or buildDone is null and
            // the call throws.
            buildBegin.DynamicInvoke(vsBuildScope.vsBuildScopeSolution, vsBuildAction.vsBuildActionBuild);
            // GlobalFindAtom answers 0 when the global atom table has no atom of that name.
            Console.WriteLine("Build begun: marker held: " + (GlobalFindAtom(Marker) != 0));
            buildDone.DynamicInvoke(vsBuildScope.vsBuildScopeSolution, vsBuildAction.vsBuildActionBuild);
            Console.WriteLine("Build done: marker held: " + (GlobalFindAtom(Marker) != 0));
        }
    }

    // An OLE stream over a MemoryStream, as the IDE passes for a solution's options.
    static IStream StreamOver(MemoryStream memory) {
        return Fake.Make<IStream>((name, args) => {
            switch (name) {
                // args holds buffer, count and the out byte count in IStream's order; Read reports
                // how many bytes the MemoryStream gave, fewer near its end.
                case "Read": args[2] = (uint)memory.Read((byte[])args[0], 0, (int)(uint)args[1]); break;
                // Every requested byte is written, so the reported count equals the requested one.
                case "Write": memory.Write((byte[])args[0], 0, (int)(uint)args[1]); args[2] = args[1]; break;
                case "Seek":
                    // The seek-origin values 0, 1 and 2 match SeekOrigin's, so the origin casts
                    // directly; the new position is returned only when the caller passed an array.
                    long position = memory.Seek(((LARGE_INTEGER)args[0]).QuadPart, (SeekOrigin)(uint)args[1]);
                    if (args[2] is ULARGE_INTEGER[] newPosition) newPosition[0].QuadPart = (ulong)position;
                    break;
                // Only the size is filled; the rest of STATSTG keeps its defaults.
                case "Stat": ((Microsoft.VisualStudio.OLE.Interop.STATSTG[])args[0])[0].cbSize.QuadPart = (ulong)memory.Length; break;
            }
            return null;
        });
    }

    static void Main() {
        Console.WriteLine("Solution open: sited package, running the menu command twice with builds.");
        Host host = new Host(1);
        host.RunCommand();
        host.Build();
        MemoryStream options = new MemoryStream();
        ((IVsPersistSolutionOpts)host.Package).WriteUserOptions(StreamOver(options), "CryptoObfuscator");
        Console.WriteLine("Options saved: " + options.Length + " byte(s).");
        // This second command and build come after the save, so the saved options hold the state
        // after the first command only.
        host.RunCommand();
        host.Build();

        Console.WriteLine("New package: loading the saved options.");
        Host reloaded = new Host(1);
        // Rewinds the shared stream, which the write left at its end, so the new package reads the
        // saved bytes from the start.
        options.Position = 0;
        ((IVsPersistSolutionOpts)reloaded.Package).ReadUserOptions(StreamOver(options), "CryptoObfuscator");
        // No RunCommand here: the build shows what the loaded options alone leave set.
        reloaded.Build();

        Console.WriteLine("No solution: running the menu command.");
        new Host(0).RunCommand();
    }
}
