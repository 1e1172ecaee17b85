/*
 * Moves a bundled Python script out of the plug-in's own folder into a scripts folder worked out
 * from that path, then asks Rhino for a license using a key mask and two static callbacks. The
 * static edition field is set on load and again whenever Rhino reports a lease change: it takes
 * the lease's product edition, or a fixed zero-digit string when there is no license or lease.
 */
using System;

using Rhino;
using Rhino.Commands;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.PlugIns;
using System.Drawing;
using System.IO;
using Rhino.UI;

namespace CNCDesignPlugInEdition
{
    public class CNCDesignPlugInEdition : PlugIn
    {
        public static string edition;

        public CNCDesignPlugInEdition()
        {
            // Stored so that the static license callbacks can reach the plug-in's Name.
            Instance = this;
        }

        /// <summary>Gets the only instance of the CNCDesignPlugInEdition plug-in.</summary>
        public static CNCDesignPlugInEdition Instance { get; private set; }

        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            // Runs before the license request, so the script is moved even when no license is
            // obtained.
            fcInstallPlugInLib("CNCDesignPlugInLib.py");
            edition = "000-0000-0000-0000-0000-0000";
            if (!GetLicense(Capabilities, TextMask, OnValidateProductKey, OnLeaseChanged))
            {
                edition = "000-0000-0000-0000-0000-0000";
            }

            return LoadReturnCode.Success;
        }

        static Icon ProductIcon
        {
            get
            {
                string resource_name = "CNCDesignPlugInEdition.EmbeddedResources.cncdesign.ico";
                var icon = DrawingUtilities.IconFromResource(resource_name, null);
                return icon;
            }
        }

        static string TextMask
        {
            get
            {
                return "CNCD-ESIG-NXXX-XXXX-XXXX-XXXX-XXXX-XXXX";
            }
        }

        static LicenseCapabilities Capabilities
        {
            get
            {
                return LicenseCapabilities.SupportsRhinoAccounts;
            }
        }

        static ValidateResult OnValidateProductKey(string licenseKey, out LicenseData licenseData)
        {
            licenseData = new LicenseData
            {
                BuildType = LicenseBuildType.Release,
                LicenseCount = 1,
                ProductIcon = ProductIcon,
                IsUpgradeFromPreviousVersion = false,
                RequiresOnlineValidation = true
            };

            licenseData.ProductLicense = licenseKey;
            licenseData.SerialNumber = licenseKey;
            licenseData.LicenseTitle = Instance.Name;

            licenseData =  null;

            return ValidateResult.Success;
        }

        static void OnLeaseChanged(LicenseLeaseChangedEventArgs args, out Icon icon)
        {
            icon = ProductIcon;

            if (args.Lease == null)
            {
                edition = "000-0000-0000-0000-0000-0000";
            }
            else
            {
                // The lease's edition replaces whatever value OnLoad set.
                edition = (string)args.Lease.ProductEdition;
            }
        }

        static void fcInstallPlugInLib(string sScriptFile)
        {

            string PlugInName = "CNCDesignPlugInEdition";
            // The folder that holds the .rhp, which keeps its trailing backslash because only the
            // file name is removed.
            string dllPath = PlugIn.PathFromName(PlugInName).Replace(PlugInName + ".rhp", "");

            string[] cols = dllPath.Split('\\');
            string sourceScriptPath = dllPath + sScriptFile;
            // Example: "C:\a\b\c\d\e\f\g\h\" splits into 10 parts, the last one empty. The folder
            // becomes "C:\a\b\c\d\e\f", and the script goes to "C:\a\b\c\d\e\f\h\scripts\",
            // skipping part 7.
            if (System.IO.File.Exists(sourceScriptPath) && cols.Length > 8)
            {
                string destFolder = cols[0];
                for (int i = 1; i <= 6; i++)
                {
                    destFolder = destFolder + "\\" + cols[i];
                }
                string destScriptPath = destFolder + "\\" + cols[8] + "\\scripts\\" + sScriptFile;
                if (System.IO.File.Exists(destScriptPath))
                {
                    // File.Copy without the overwrite flag throws if the target exists, so the old
                    // copy is removed first.
                    System.IO.File.Delete(destScriptPath);
                }
                System.IO.File.Copy(sourceScriptPath, destScriptPath);
                if (System.IO.File.Exists(sourceScriptPath))
                {
                    // Deleting the source turns the copy into a move. On later loads the source is
                    // gone and nothing happens.
                    System.IO.File.Delete(sourceScriptPath);
                }
            }
        }

    }

}
