using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

public class InitDll
{
    public InitDll()
    {
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }

    public void InitManagedLayer()
    {
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }

    /// <summary>
    /// Runs only for assemblies the runtime could not find itself. Returning null lets the runtime
    /// report the original load failure once every location has missed.
    /// </summary>
    internal static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        string runtimePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string dllname;
        RegistryKey key;

        int i = args.Name.IndexOf(',');
        if (i > 0)
            dllname = args.Name.Substring(0, i);
        else
            dllname = args.Name;
        string path = Path.Combine(runtimePath, dllname + ".dll");

        // check if file exists in the same directory as executing assembly
        if (File.Exists(path)) return Assembly.LoadFrom(path);

        // look in the signdoc subdirectory of the executing assembly
        path = Path.Combine(runtimePath, "signdoc");
        path = Path.Combine(path, dllname + ".dll");

        if (File.Exists(path)) return Assembly.LoadFrom(path);

        // search for KPAS installation directory in (HKLM)
        // if HKLM\Software\Galtarix\PDF\V1\InstallPath = c:\program files\Galtarix\PAS Embedded\
        // then path = c:\program files\Galtarix\PAS Embedded\bin\plug-ins\signdoc
        string registry_key = "Software\\Galtarix\\PDF\\V1";
        string signdocpath = null;
        // The key is opened read-only. If the key or the InstallPath value is missing, signdocpath
        // stays null and this location is skipped.
        key = Registry.LocalMachine.OpenSubKey(registry_key, false);
        if (key != null)
            signdocpath = (string)key.GetValue("InstallPath");

        if (signdocpath != null)
        {
            signdocpath = Path.Combine(signdocpath, "bin\\plug-ins\\signdoc");
            path = Path.Combine(signdocpath, dllname + ".dll");
            if (File.Exists(path)) return Assembly.LoadFrom(path);
        }

        // look in the SignDoc subdirectory of the executing assembly
        path = Path.Combine(runtimePath, "SignDoc", dllname + ".dll");
        if (File.Exists(path)) return Assembly.LoadFrom(path);

        // A request for this assembly's own exact full name is answered with the running assembly.
        if (Assembly.GetExecutingAssembly().FullName == args.Name)
            return Assembly.GetExecutingAssembly();

        return null;
    }
}
