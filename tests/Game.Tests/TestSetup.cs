using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The tests share one server stand-in and one persistentDataPath: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	// the one persistentDataPath, set before any test reads or writes the prefs
	[ModuleInitializer]
	internal static void PersistentDataPath()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests");
	}
}
