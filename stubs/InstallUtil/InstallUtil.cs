// STAND-IN for Windows' InstallUtil.exe. Mono's installutil.exe gives the installer no Context
// (Installer.Context stays null) and rejects every /NAME=VALUE option, and Mono's
// InstallContext(log, args) keeps the leading "/" in each key and turns "1" into "true".
// This runner does what Windows' InstallUtil does for an install: each "/NAME=VALUE" or
// "-NAME=VALUE" becomes Context.Parameters[NAME] = VALUE ("/NAME" alone gives "true"),
// "assemblypath" is the full path of the assembly, and each [RunInstaller(true)] Installer
// in it gets Install and then Commit with one saved-state dictionary.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

static class InstallUtil
{
    static int Main(string[] args)
    {
        InstallContext context = new InstallContext();
        string path = null;
        foreach (string arg in args)
        {
            if (!arg.StartsWith("/") && !arg.StartsWith("-"))
            {
                path = Path.GetFullPath(arg);
                continue;
            }
            string option = arg.Substring(1);
            int i = option.IndexOf('=');
            if (i < 0)
                context.Parameters[option] = "true";
            else
                context.Parameters[option.Substring(0, i).Trim()] = option.Substring(i + 1).Trim();
        }
        if (path == null)
        {
            Console.Error.WriteLine("Usage: installutil [/NAME=VALUE ...] ASSEMBLY");
            return 1;
        }
        context.Parameters["assemblypath"] = path;

        try
        {
            foreach (Type type in Assembly.LoadFrom(path).GetTypes())
            {
                if (!type.IsSubclassOf(typeof(Installer)) || type.IsAbstract)
                    continue;
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (run == null || !run.RunInstaller)
                    continue;
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = context;
                IDictionary state = new Hashtable();
                installer.Install(state);
                installer.Commit(state);
                Console.WriteLine("Installed: " + type.FullName);
            }
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
            return 1;
        }
    }
}
