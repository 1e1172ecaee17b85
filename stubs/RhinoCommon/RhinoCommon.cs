// Stand-in for Rhino and RhinoCommon: the SDK members that the plug-in uses, and Rhino's part of loading it.
// Its licence service always refuses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Rhino.Commands
{
    internal class Placeholder
    {
    }
}

namespace Rhino.Collections
{
    internal class Placeholder
    {
    }
}

namespace Rhino.Geometry
{
    internal class Placeholder
    {
    }
}

namespace Rhino.Input.Custom
{
    internal class Placeholder
    {
    }
}

namespace Rhino.UI
{
    public static class DrawingUtilities
    {
        public static Icon IconFromResource(string resourceName, Assembly assembly)
        {
            using (Stream stream = (assembly ?? Assembly.GetCallingAssembly()).GetManifestResourceStream(resourceName))
            {
                return new Icon(stream);
            }
        }
    }
}

namespace Rhino.PlugIns
{
    public enum LoadReturnCode
    {
        Success
    }

    public enum LicenseCapabilities
    {
        SupportsRhinoAccounts
    }

    public enum ValidateResult
    {
        Success
    }

    public enum LicenseBuildType
    {
        Release
    }

    public class LicenseData
    {
        public LicenseBuildType BuildType;
        public int LicenseCount;
        public Icon ProductIcon;
        public bool IsUpgradeFromPreviousVersion;
        public bool RequiresOnlineValidation;
        public string ProductLicense;
        public string SerialNumber;
        public string LicenseTitle;
    }

    public class LicenseLease
    {
        public string ProductEdition;
    }

    public class LicenseLeaseChangedEventArgs
    {
        public LicenseLease Lease;
    }

    public delegate ValidateResult ValidateProductKeyDelegate(string licenseKey, out LicenseData licenseData);

    public delegate void OnLeaseChangedDelegate(LicenseLeaseChangedEventArgs args, out Icon icon);

    public abstract class PlugIn
    {
        static readonly Dictionary<string, string> paths = new Dictionary<string, string>();

        public string Name
        {
            get { return GetType().Assembly.GetName().Name; }
        }

        protected virtual LoadReturnCode OnLoad(ref string errorMessage)
        {
            return LoadReturnCode.Success;
        }

        public static string PathFromName(string pluginName)
        {
            return paths[pluginName];
        }

        /// <summary>
        /// Unlike RhinoCommon, whose GetLicense runs Rhino's licensing process, this stub ignores
        /// capabilities and validateProductKey, calls leaseChanged once with arguments whose Lease
        /// is null, prints textMask and returns false.
        /// </summary>
        protected bool GetLicense(LicenseCapabilities capabilities, string textMask, ValidateProductKeyDelegate validateProductKey, OnLeaseChangedDelegate leaseChanged)
        {
            Icon icon;
            leaseChanged(new LicenseLeaseChangedEventArgs(), out icon);
            Console.WriteLine(Name + ": no licence for " + textMask);
            return false;
        }

        public static LoadReturnCode Load(string path)
        {
            Assembly assembly = Assembly.LoadFrom(path);
            paths[assembly.GetName().Name] = Path.GetFullPath(path);
            PlugIn plugIn = (PlugIn)Activator.CreateInstance(Array.Find(assembly.GetTypes(), type => type.IsSubclassOf(typeof(PlugIn))));
            string errorMessage = "";
            return plugIn.OnLoad(ref errorMessage);
        }

        static void Main(string[] args)
        {
            foreach (string path in args)
            {
                Console.WriteLine(Path.GetFileName(path) + ": " + Load(path));
            }
        }
    }
}
