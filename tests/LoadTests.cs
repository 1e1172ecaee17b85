/*
 * Runs the built plug-in through the stub host's PlugIn.Load, which loads the .rhp by reflection,
 * records its full path and calls OnLoad. The tests check that loading succeeds although the
 * licence is refused, and that the library script moves from the package folder into the scripts
 * folder.
 */
using System.IO;
using System.Reflection;
using Rhino.PlugIns;
using Xunit;

namespace CNCDesignPlugInEdition.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadSucceedsWithLicenceRefused()
        {
            File.WriteAllText("CNCDesignPlugInLib.py", "");
            Assert.Equal(LoadReturnCode.Success, PlugIn.Load("CNCDesignPlugInEdition.rhp"));
            // LoadFrom on the same path returns the assembly that is already loaded, so this reads
            // the edition field as set during that load.
            Assert.Equal("000-0000-0000-0000-0000-0000", Assembly.LoadFrom("CNCDesignPlugInEdition.rhp").GetType("CNCDesignPlugInEdition.CNCDesignPlugInEdition").GetField("edition").GetValue(null));
        }

        [Fact]
        public void LoadMovesScriptLibraryIntoScriptsFolder()
        {
            string root = @"C:\Users\user\AppData\Roaming\McNeel\Rhinoceros\";
            string package = root + @"packages\7.0\CNCDesignPlugInEdition\1.0\";
            string script = root + @"7.0\scripts\CNCDesignPlugInLib.py";
            string plugIn = package + "CNCDesignPlugInEdition.rhp";
            // These folders must already exist, or the copy and writes throw.
            File.Copy("CNCDesignPlugInEdition.rhp", plugIn, true);
            File.WriteAllText(package + "CNCDesignPlugInLib.py", "new");
            File.WriteAllText(script, "old");
            Assert.Equal(LoadReturnCode.Success, PlugIn.Load(plugIn));
            Assert.Equal("new", File.ReadAllText(script));
            Assert.False(File.Exists(package + "CNCDesignPlugInLib.py"));
            // The package copy of the script is gone by now, so this second load must leave the
            // moved script unchanged.
            Assert.Equal(LoadReturnCode.Success, PlugIn.Load(plugIn));
            Assert.Equal("new", File.ReadAllText(script));
        }
    }
}
