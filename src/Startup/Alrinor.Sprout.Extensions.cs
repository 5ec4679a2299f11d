/*
 * Resolves metadata tokens to runtime type and field handles against the first module of the
 * resolver's own assembly, which the static constructor caches before any resolver method runs.
 * Instance is a shared static slot with a null check and a cast accessor. Bootstrap.Run does
 * nothing.
 */
using System;
using System.Reflection;

namespace Startup
{
	internal class Bootstrap
	{
		private static bool started;

		internal static void Run()
		{
		}
	}
}
namespace ModuleResolution
{
	internal class ModuleTokenResolver
	{
		internal static ModuleHandle CurrentModuleHandle;

		internal static object Instance;

		internal static RuntimeTypeHandle GetRuntimeTypeHandle(int token)
		{
			// The token must come from the cached module's metadata.
			return CurrentModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		internal static RuntimeFieldHandle GetRuntimeFieldHandle(int token)
		{
			return CurrentModuleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		static ModuleTokenResolver()
		{
			// Takes element 0 of GetModules, so the assembly must expose at least one module.
			CurrentModuleHandle = GetModuleHandle(((object[])GetAssemblyModules(typeof(ModuleTokenResolver).Assembly))[0]);
		}

		internal static bool IsInstanceNull()
		{
			return Instance == null;
		}

		internal static ModuleTokenResolver GetInstance()
		{
			return (ModuleTokenResolver)Instance;
		}

		internal static object GetAssemblyModules(object assembly)
		{
			return ((Assembly)assembly).GetModules();
		}

		internal static ModuleHandle GetModuleHandle(object module)
		{
			return ((Module)module).ModuleHandle;
		}
	}
}
