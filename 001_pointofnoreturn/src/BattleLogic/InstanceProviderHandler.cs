/*
 * Gathers one instance of each IInstanceProvider type found in loaded assemblies, for TypeCloner
 * to use when it creates copies. The static Providers list is filled when the class is first used,
 * by scanning every assembly already in the current AppDomain. An AssemblyLoad handler then
 * appends providers from assemblies loaded later to the same list. An assembly whose types cannot
 * be loaded is reported on standard error and contributes nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using OX;

namespace BattleLogic
{
    /// <summary>
    /// For clone automization. Needed for instances which do not have an empty constructor and thus may create null fields.
    /// </summary>
    public static class InstanceProviderHandler
    {
        public static List<IInstanceProvider> Providers = IntializeInstanceProviders();

        private static void AssemblyLoaded(object sender, AssemblyLoadEventArgs args)
        {
            UpdateInstanceProviders(args.LoadedAssembly, Providers);
        }

        private static List<IInstanceProvider> IntializeInstanceProviders()
        {
            var providerList = new List<IInstanceProvider>();

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                UpdateInstanceProviders(assembly, providerList);
            }

            // Subscribed once, from the static initializer, so each later assembly load extends
            // the same Providers list instead of building a new one.
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(AssemblyLoaded);

            return providerList;
        }

        private static void UpdateInstanceProviders(Assembly assembly, List<IInstanceProvider> providerList)
        {
            try
            {
                providerList.AddRange(GetInstanceProviders(assembly));
            }
            catch (ReflectionTypeLoadException)
            {
                Console.Error.WriteLine(string.Format("Could not load assembly {0}", assembly));
            }
        }

        private static IEnumerable<IInstanceProvider> GetInstanceProviders(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                if (typeof(IInstanceProvider).IsAssignableFrom(type))
                {
                    IInstanceProvider instance = null;

                    try
                    {
                        // The interface itself and any type that is abstract, lacks a
                        // parameterless constructor or throws while constructing fails here and is
                        // skipped silently.
                        instance = (IInstanceProvider)Activator.CreateInstance(type);
                    }
                    catch
                    {
                    }

                    if (instance != null)
                    {
                        yield return (instance);
                    }
                }
            }
        }
    }
}
