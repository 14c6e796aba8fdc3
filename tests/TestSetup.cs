using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BendyRoad.Tests
{
    internal static class TestSetup
    {
        /// <summary>Saved preferences go to a file of the tests' own, never the player's.</summary>
        [ModuleInitializer]
        internal static void KeepPrefsApart()
        {
            EngineHost.PrefsPath = Path.Combine(Path.GetTempPath(), "bendyroad-tests", "PlayerPrefs.txt");
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        }
    }
}
