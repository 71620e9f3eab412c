/*
 * Recursively deletes the directory given by the installer's "path" parameter once uninstallation
 * has finished.
 */
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;

namespace InstallerActions
{
    [RunInstaller(true)]
    public class RemoveFiles : Installer
    {
        protected override void OnAfterUninstall(System.Collections.IDictionary savedState)
        {
            // Errors, including a missing path parameter, are discarded rather than failing the
            // uninstall.
            try
            {
                Directory.Delete(Context.Parameters["path"], true);
            }
            catch { }
        }
    }
}
