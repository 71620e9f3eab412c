/*
 * Tests the RemoveFiles installer action. AfterUninstall builds an InstallContext holding the
 * "path" parameter and calls the protected OnAfterUninstall by reflection with an empty saved
 * state. One test expects the folder and everything nested in it to be gone. The other expects a
 * folder that does not exist to raise no exception.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using InstallerActions;
using Xunit;

namespace LightingModel.Tests
{
    public class InstallerTests
    {
        // What the installer does after an uninstall: Context with the path parameter, then OnAfterUninstall
        private static void AfterUninstall(string path)
        {
            var action = new RemoveFiles { Context = new InstallContext() };
            action.Context.Parameters["path"] = path;
            // OnAfterUninstall is protected, so it is reached by reflection. Invoke wraps any
            // exception it throws in a TargetInvocationException, which fails the test.
            typeof(RemoveFiles).GetMethod("OnAfterUninstall", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(action, new object[] { new Hashtable() });
        }

        [Fact]
        public void TheInstalledFolderIsRemovedWithAllItHolds()
        {
            // A random name under the temp folder keeps this run away from any existing folder.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Mapping"));
            File.WriteAllText(Path.Combine(folder, "Mapping", "default.txt"), "x");

            AfterUninstall(folder);

            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void AMissingFolderIsNoError()
        {
            AfterUninstall(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }
    }
}
