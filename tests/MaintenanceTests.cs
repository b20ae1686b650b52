/*
 * These tests check which registry values the frmMaintenance constructor copies into GlobalValue
 * for each product type. The fixture constructor seeds GlobalValue with "current" values and
 * writes a notice file holding different text. Each test writes keys through Store, which records
 * every path for Dispose. It then sets AppType and builds the form through Load. The assertions
 * tell read values from untouched ones by these distinct strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using TalbeVan;
using TristationCustomLib;
using Xunit;

/// <summary>
/// frmMaintenance's product branches. Each test writes its product's key under HKLM (under Mono,
/// the folder named by MONO_REGISTRY_PATH) and removes it again.
/// </summary>
public class MaintenanceTests : IDisposable
{
    /// <summary>
    /// The constructor sets AppVers to this value, and the tests append it to each product's
    /// registry path, so the form is expected to look under the path plus "9.9.9".
    /// </summary>
    private const string Version = "9.9.9";
    /// <summary>
    /// The trailing separator matters because the notice path is built by concatenating the folder
    /// and the file name, as the constructor below does.
    /// </summary>
    private readonly string noticeFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
    /// <summary>
    /// The same table is passed to every form, and Load reads SKIPTHISFORM from it.
    /// </summary>
    private readonly Hashtable state = new Hashtable();
    private readonly List<string> storedKeys = new List<string>();

    public MaintenanceTests()
    {
        GlobalVariables.GlobalValue.ReadXML = true;
        GlobalVariables.GlobalValue.AppVers = Version;
        GlobalVariables.GlobalValue.UserInfo = "current user";
        GlobalVariables.GlobalValue.UserOrgs = "current company";
        GlobalVariables.GlobalValue.NERCText = "current notice";
        Directory.CreateDirectory(noticeFolder);
        File.WriteAllText(noticeFolder + GlobalVariables.NERCTextFileName, "stored notice");
    }

    public void Dispose()
    {
        // Mono forgets an open key only when that very key is deleted, so each goes by name,
        // deepest first, and then each parent that it leaves empty, up to SOFTWARE.
        storedKeys.Reverse();
        foreach (string keyPath in storedKeys)
        {
            // Trimming a trailing backslash makes LastIndexOf find the parent's separator; for
            // example, "SOFTWARE\A\B\" becomes "SOFTWARE\A\B" and then "SOFTWARE\A".
            string path = keyPath.TrimEnd('\\');
            // Passing false makes an already missing key no error.
            Registry.LocalMachine.DeleteSubKeyTree(path, false);
            // The walk stops once the path has no backslash left, so a top key such as SOFTWARE is
            // never deleted.
            while ((path = path.Substring(0, path.LastIndexOf('\\'))).Contains("\\"))
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                {
                    // A parent that still has subkeys or values is shared with other data or
                    // another stored key, so it and everything above it stay.
                    if (key == null || key.SubKeyCount > 0 || key.ValueCount > 0)
                        break;
                }
                Registry.LocalMachine.DeleteSubKey(path);
            }
        }
        Directory.Delete(noticeFolder, true);
    }

    /// <summary>
    /// namesAndValues alternates name and value, so even indexes are names and odd indexes are
    /// their values.
    /// </summary>
    private void Store(string keyPath, params string[] namesAndValues)
    {
        storedKeys.Add(keyPath);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
                key.SetValue(namesAndValues[i], namesAndValues[i + 1]);
        }
    }

    /// <summary>
    /// The constructor does all the work, and every product type, known or not, must leave
    /// SKIPTHISFORM set to "true".
    /// </summary>
    private void Load(string appType)
    {
        GlobalVariables.GlobalValue.AppType = appType;
        new frmMaintenance(state);
        Assert.Equal("true", state[WWInstaller.StateConstants.SKIPTHISFORM]);
    }

    [Fact]
    public void TriStationReadsUserAndCompanyFromItsVersionKeyAndTheNoticeFromAppData()
    {
        Store(GlobalVariables.TriStationRegistryPath + Version, GlobalVariables.AppUserName, "Ada",
            GlobalVariables.AppUserCompany, "Plant One", GlobalVariables.AppData, noticeFolder);

        Load("TS1131");

        Assert.Equal("Ada", GlobalVariables.GlobalValue.UserInfo);
        Assert.Equal("Plant One", GlobalVariables.GlobalValue.UserOrgs);
        Assert.Equal("stored notice", GlobalVariables.GlobalValue.NERCText);
    }

    [Fact]
    public void SoeTakesTheNoticeFolderFromAppConfig()
    {
        // AppData names a folder without the notice, so "stored notice" can only arrive through
        // AppConfig.
        Store(GlobalVariables.SOERegistryPath + Version, GlobalVariables.AppData, "/nowhere/", "AppConfig", noticeFolder);

        Load(GlobalVariables.SOEProductName);

        Assert.Equal("stored notice", GlobalVariables.GlobalValue.NERCText);
    }

    [Fact]
    public void DdeReadsUserAndCompanyOnly()
    {
        Store(GlobalVariables.DDERegistryPath + Version, GlobalVariables.AppUserName, "Ada",
            GlobalVariables.AppUserCompany, "Plant One", GlobalVariables.AppData, noticeFolder);

        Load(GlobalVariables.DDEProductName);

        Assert.Equal("Ada", GlobalVariables.GlobalValue.UserInfo);
        Assert.Equal("Plant One", GlobalVariables.GlobalValue.UserOrgs);
        // The notice stays unchanged even though AppData points at the notice folder.
        Assert.Equal("current notice", GlobalVariables.GlobalValue.NERCText);
    }

    [Fact]
    public void ReportGeneratorReadsItsKeyWithoutAVersion()
    {
        Store(GlobalVariables.RPTGENRegistryPath, GlobalVariables.AppUserName, "Ada", GlobalVariables.AppUserCompany, "Plant One");
        // The versioned key holds a different user name, so getting "Ada" proves the key without a
        // version was read.
        Store(GlobalVariables.RPTGENRegistryPath + Version, GlobalVariables.AppUserName, "Versioned");

        Load(GlobalVariables.RPTGENProductName);

        Assert.Equal("Ada", GlobalVariables.GlobalValue.UserInfo);
        Assert.Equal("Plant One", GlobalVariables.GlobalValue.UserOrgs);
    }

    [Fact]
    public void AnUnknownTypeOnlyMarksTheFormSkipped()
    {
        // A complete TriStation key exists, so unchanged values show that an unknown type reads
        // nothing.
        Store(GlobalVariables.TriStationRegistryPath + Version, GlobalVariables.AppUserName, "Ada", GlobalVariables.AppData, noticeFolder);

        Load("unknown");

        Assert.Equal("current user", GlobalVariables.GlobalValue.UserInfo);
        Assert.Equal("current notice", GlobalVariables.GlobalValue.NERCText);
    }

    [Fact]
    public void MissingValuesKeepTheCurrentUserAndCompany()
    {
        // Only AppData is stored, so the user and company values are absent rather than empty.
        Store(GlobalVariables.TriStationRegistryPath + Version, GlobalVariables.AppData, noticeFolder);

        Load(GlobalVariables.TristationProductName);

        Assert.Equal("current user", GlobalVariables.GlobalValue.UserInfo);
        Assert.Equal("current company", GlobalVariables.GlobalValue.UserOrgs);
    }
}
