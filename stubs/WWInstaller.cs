// Stand-in for the installer engine (namespace WWInstaller), which can't be had here: only the
// state keys and the types that the setup pages use.
using System.Collections.Generic;

namespace WWInstaller
{
    /// <summary>Keys of the Hashtable that the engine shares with every page.</summary>
    public static class StateConstants
    {
        public const string MAINPRODUCTNAME = "mainproductname";
        // Holds an InstallActions value: pages unbox it to int or read its name.
        public const string INSTALLACTION = "installaction";
        public const string LISTFEATURENODES = "listfeaturenodes";
        public const string LISTMSIS = "listmsis";
        public const string SKIPTHISFORM = "skipthisform";
        public const string BACK = "back";
        public const string ARPSIZEFOLDERS = "arpsizefolders";
    }

    /// <summary>What the engine is doing, in the order that the pages number it.</summary>
    public enum InstallActions { DoingInstall, DoingModify, DoingUninstall, DoingRepair, DoingUpgrade }

    public class FeatureNode
    {
        public string MSIProdGuid { get; set; }
    }

    public class FeatureCollection : List<FeatureNode>
    {
    }

    public class MsiCollection
    {
        public string BrowseFolder { get; set; }
    }
}

// The pages name these namespaces in using lines only. An empty namespace leaves no trace in an
// assembly, so each holds an internal type to be seen from the pages' assembly.
namespace WWInstaller.FeatureNodes { internal static class Namespace { } }
namespace WWInstaller.Installers { internal static class Namespace { } }
namespace WWInstaller.Zip { internal static class Namespace { } }
