/*
 * Scans a folder for .dll files, loads each as an assembly, and adds a new instance of each
 * exported type that derives from or implements T to the caller's collection. Failures are caught
 * and logged at three levels (folder, file, type), so one bad entry only skips that entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using log4net;

namespace Brarovo.Framework.Common.Helpers
{
    public static class LibsLoader
    {
        private const string AssemblySearchMark = "*.dll";
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(LibsLoader));

        #region Public methods

        /// <summary>
        /// load some libraries from path
        /// </summary>
        /// <typeparam name="T">base type or interface of the objects to create</typeparam>
        /// <param name="objList">collection to fill</param>
        /// <param name="path">location of libraries</param>
        public static void LoadLibs<T>(ICollection<T> objList, string path)
        {
            try
            {
                // Only the top folder is searched, and a missing or unreadable path throws here
                // into the outer catch, leaving the collection unchanged.
                var dllPluginsList = Directory.GetFiles(path, AssemblySearchMark);

                foreach (var dll in dllPluginsList)
                {
                    try
                    {
                        // Assemblies loaded this way stay loaded in the process.
                        var assembly = Assembly.LoadFrom(dll);

                        if (assembly != null)
                        {
                            Log.InfoFormat("Assembly full name: {0}", assembly.FullName);

                            string interfaceName = typeof(T).FullName;
                            foreach (Type type in assembly.GetExportedTypes())
                            {
                                try
                                {
                                    // If this type inherits T, directly or not, OR implements T
                                    if (type.IsSubclassOf(typeof(T)) || type.GetInterface(interfaceName) != null)
                                    {
                                        // Creation needs a public parameterless constructor, so
                                        // abstract types or those without one throw and are logged
                                        // and skipped.
                                        objList.Add((T)Activator.CreateInstance(type));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.Message);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A file that cannot be loaded is logged and the next file is tried, while
                        // instances already added are kept.
                        Log.Error(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex.Message);
            }
        }

        #endregion
    }
}
