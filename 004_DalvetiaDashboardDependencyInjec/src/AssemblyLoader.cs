/*
 * Scans the folder of the running assembly for DLLs, keeps three named files, loads each one and
 * runs every IAssembler type it finds. The check at 37 picks the files, LoadAssemblyByName gets
 * the assembly, and the LoadTypes chain creates each IAssembler type and calls
 * RegisterDependencies on it. A failure in one file is written to the Windows event log as a
 * warning, and the scan moves on to the next file.
 */
namespace Dalvetia.Dashboard.DependencyInjection
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public class AssemblyLoader
    {
        /// <summary>
        /// Set only after a full scan, so a second AutoLoad call throws.
        /// </summary>
        private bool loaded = false;

        public void AutoLoad()
        {
            if (loaded)
            {
                throw new ApplicationException("Assemblies were already loaded!");
            }

            // Location is the file path, and the folder comes from its parent.
            string currentAssemblyDirectoryName = Assembly.GetExecutingAssembly().Location;
            if (!string.IsNullOrEmpty(currentAssemblyDirectoryName))
            {
                DirectoryInfo parentDir = Directory.GetParent(currentAssemblyDirectoryName);
                if (parentDir != null)
                {
                    string[] files = Directory.GetFiles(parentDir.FullName, "*.dll");

                    foreach (string file in files)
                    {
                        // Skips names such as "Foo_Accessor.dll" in any letter case.
                        if (Path.GetFileNameWithoutExtension(file).EndsWith("_accessor", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // Plain string equality is case-sensitive, so
                        // "dalvetia.dashboard.utils.dll" is skipped.
                        if(!(Path.GetFileName(file).Equals("Dalvetia.Dashboard.DASServiceWrapper.dll") || 
                            Path.GetFileName(file).Equals("Dalvetia.Dashboard.DevMngService.dll") ||
                            Path.GetFileName(file).Equals("Dalvetia.Dashboard.Utils.dll")))
                        {
                            continue;
                        }


                        // An exception from naming, loading, GetTypes or RegisterDependencies
                        // stops only this file.
                        try
                        {
                            AssemblyName assemblyName = AssemblyName.GetAssemblyName(file);
                            Assembly assembly = LoadAssemblyByName(assemblyName);
                            LoadTypes(assembly.GetTypes());
                        }
                        catch (Exception e)
                        {
                            // Writing to the log can fail too, for example when the event source
                            // is missing; that error is swallowed.
                            try
                            {
                                EventLog.WriteEntry("Dalvetia Dashboard 2.0", e.ToString(), EventLogEntryType.Warning);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Reached even when every file failed.
                    loaded = true;
                }
            }
        }

        private Assembly LoadAssemblyByName(AssemblyName name)
        {
            Assembly existAssembly = AppDomain.CurrentDomain.GetAssemblies().Where(ass => ass.GetName().Equals(name)).FirstOrDefault();
            if (existAssembly != null)
            {
                return existAssembly;
            }

            return AppDomain.CurrentDomain.Load(name);
        }

        private void LoadTypes(IEnumerable<Type> types)
        {
            foreach (Type type in types)
            {
                LoadType(type);
            }
        }

        private void LoadType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            HandleType(type);
        }

        private void HandleType(Type type)
        {
            HandleIAssemblerDerivedTypes(type);
        }

        private void HandleIAssemblerDerivedTypes(Type type)
        {
            Type assemblerType = type.GetInterfaces().FirstOrDefault(interfaceType => interfaceType == typeof(IAssembler));
            if (assemblerType != null)
            {
                // CreateInstance with null arguments calls the public parameterless constructor; a
                // type without one throws into AutoLoad's catch.
                IAssembler assemblerInstance = (IAssembler)type.InvokeMember(null, BindingFlags.CreateInstance, null, null, null);
                assemblerInstance.RegisterDependencies();
            }
        }
    }
}
