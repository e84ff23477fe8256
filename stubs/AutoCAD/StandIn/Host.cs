// Stand-in only (no such type in the CAD program): what the CAD program does with a managed add-in.
// It loads the add-in's assemblies, registers their [CommandMethod]s, calls each start class's
// Initialize, runs the commands typed on the command line and calls Terminate at the end. Two of the
// CAD program's own commands are built in: NEW (a new, empty drawing) and LIST (prints the selected
// entities, so a run's result can be read).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Host
    {
        private readonly Dictionary<string, MethodInfo> _dicCommands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Type, object> _dicCommandObjects = new Dictionary<Type, object>();
        private readonly List<IExtensionApplication> _lstApplications = new List<IExtensionApplication>();
        private readonly List<string> _lstFolders = new List<string>();

        public Host()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string sFileName = new AssemblyName(args.Name).Name + ".dll";
            foreach (string sFolder in _lstFolders)
            {
                string sPath = Path.Combine(sFolder, sFileName);
                if (File.Exists(sPath))
                {
                    return Assembly.LoadFrom(sPath);
                }
            }
            return null;
        }

        /// <summary>
        /// Loads an add-in assembly from its file: registers its commands, then initializes it.
        /// </summary>
        public void Load(string sPath)
        {
            string sFullPath = Path.GetFullPath(sPath);
            _lstFolders.Add(Path.GetDirectoryName(sFullPath));
            Load(Assembly.LoadFrom(sFullPath));
        }

        public void Load(Assembly objAssembly)
        {
            foreach (Type objType in LoadableTypes(objAssembly))
            {
                foreach (MethodInfo objMethod in objType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance))
                {
                    foreach (CommandMethodAttribute objCommand in CommandAttributes(objMethod))
                    {
                        _dicCommands[objCommand.GlobalName] = objMethod;
                    }
                }
            }

            ExtensionApplicationAttribute objStart = objAssembly.GetCustomAttribute<ExtensionApplicationAttribute>();
            Type objStartType = objStart != null ? objStart.Type
                : LoadableTypes(objAssembly).FirstOrDefault(objType => typeof(IExtensionApplication).IsAssignableFrom(objType) && !objType.IsAbstract);
            if (objStartType != null)
            {
                IExtensionApplication objApplication = (IExtensionApplication)Activator.CreateInstance(objStartType);
                _lstApplications.Add(objApplication);
                objApplication.Initialize();
            }
        }

        /// <summary>
        /// The types of the assembly that load here; the CAD program passes over those it cannot load
        /// (under Mono: the windows, whose framework is missing).
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(Assembly objAssembly)
        {
            Type[] arrTypes;
            try
            {
                arrTypes = objAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException objException)
            {
                arrTypes = objException.Types.Where(objType => objType != null).ToArray();
            }
            List<Type> lstTypes = new List<Type>();
            foreach (Type objType in arrTypes)
            {
                try
                {
                    // Setting the type up (as a cast check does) loads the types of its fields, and
                    // listing its methods loads their signatures.
                    typeof(IExtensionApplication).IsAssignableFrom(objType);
                    objType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
                    lstTypes.Add(objType);
                }
                catch (System.Exception objException) when (objException is TypeLoadException || objException is FileNotFoundException)
                {
                }
            }
            return lstTypes;
        }

        /// <summary>
        /// A method whose signature names a type that cannot load here has no command.
        /// </summary>
        private static IEnumerable<CommandMethodAttribute> CommandAttributes(MethodInfo objMethod)
        {
            try
            {
                return objMethod.GetCustomAttributes<CommandMethodAttribute>().ToList();
            }
            catch (System.Exception objException) when (objException is TypeLoadException || objException is FileNotFoundException)
            {
                return Enumerable.Empty<CommandMethodAttribute>();
            }
        }

        /// <summary>
        /// Runs one command by its name, as typed on the command line.
        /// </summary>
        private void Execute(string sCommand)
        {
            // "_" asks for the command's global name and "." for the built-in one: both name it here.
            string sName = sCommand.TrimStart('_', '.', '-');
            MethodInfo objMethod;
            if (!_dicCommands.TryGetValue(sName, out objMethod))
            {
                if (!ExecuteBuiltIn(sName))
                {
                    Console.Out.WriteLine("Unknown command \"{0}\".  Press F1 for help.", sName.ToUpperInvariant());
                }
                return;
            }
            object objTarget = null;
            if (!objMethod.IsStatic && !_dicCommandObjects.TryGetValue(objMethod.DeclaringType, out objTarget))
            {
                objTarget = Activator.CreateInstance(objMethod.DeclaringType, true);
                _dicCommandObjects[objMethod.DeclaringType] = objTarget;
            }
            try
            {
                objMethod.Invoke(objTarget, null);
            }
            catch (TargetInvocationException objException)
            {
                // The CAD program reports an exception that leaves a command and goes on.
                Console.Out.WriteLine("Unhandled exception in {0}: {1}", sName.ToUpperInvariant(), objException.InnerException);
            }
        }

        private static bool ExecuteBuiltIn(string sName)
        {
            switch (sName.ToUpperInvariant())
            {
                case "NEW":
                    Application.DocumentManager.NewDrawing();
                    return true;
                case "LIST":
                    Document objDocument = Application.DocumentManager.MdiActiveDocument;
                    EditorInput.PromptSelectionResult objSelection = objDocument.Editor.GetSelection(new EditorInput.PromptSelectionOptions(), null);
                    if (objSelection.Status == EditorInput.PromptStatus.OK)
                    {
                        foreach (DatabaseServices.ObjectId id in objSelection.Value.GetObjectIds())
                        {
                            Console.Out.WriteLine(((DatabaseServices.Entity)id.Target).Describe());
                        }
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads commands from the input until it ends; each prompt of a command reads the lines after it.
        /// </summary>
        public void Run(TextReader objInput)
        {
            CommandLine.Input = objInput;
            string sLine;
            while (Prompt(out sLine))
            {
                if (sLine.Length > 0)
                {
                    Execute(sLine);
                }
            }
        }

        private static bool Prompt(out string sLine)
        {
            Console.Out.Write("Command: ");
            sLine = CommandLine.ReadLine();
            if (CommandLine.Echo || sLine == null)
            {
                Console.Out.WriteLine(sLine ?? "");
            }
            return sLine != null;
        }

        /// <summary>
        /// Ends the session: each start class's Terminate, the last loaded first.
        /// </summary>
        public void Terminate()
        {
            for (int i = _lstApplications.Count - 1; i >= 0; i--)
            {
                _lstApplications[i].Terminate();
            }
            _lstApplications.Clear();
        }
    }
}
