/*
 * These tests check how ReadFenvirixXML loads Fenvirix.xml into the shared
 * GlobalVariables.GlobalValue. The XML is loaded once and ReadXML is set. A file in the current
 * directory with only some elements leaves ReadXML false. The page texts come from the embedded
 * FenvirixNGResource strings.
 */
using System;
using System.IO;
using TalbeVan;
using TalbeVan.Resources;
using Xunit;

// The tests share GlobalVariables.GlobalValue, the current directory and the registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GlobalVariablesTests
{
    [Fact]
    public void ReadFenvirixXMLReadsTheShippedFileOnlyOnce()
    {
        // Clearing the flag forces a real read even if another test already loaded the file,
        // because GlobalValue outlives each test.
        GlobalVariables.GlobalValue.ReadXML = false;

        GlobalVariables.ReadFenvirixXML();

        Assert.True(GlobalVariables.GlobalValue.ReadXML);
        Assert.Equal(GlobalVariables.TSVProductName, GlobalVariables.GlobalValue.AppType);
        Assert.Equal("4.15.0", GlobalVariables.GlobalValue.MinEmulatorVer);
        Assert.Equal(100, GlobalVariables.GlobalValue.FenvirixProdectCode);

        // Once ReadXML is true the second call must skip the file, so AppType keeps this value
        // instead of going back to TSVProductName.
        GlobalVariables.GlobalValue.AppType = "changed";
        GlobalVariables.ReadFenvirixXML();
        Assert.Equal("changed", GlobalVariables.GlobalValue.AppType);
    }

    [Fact]
    public void ReadFenvirixXMLLeavesAnIncompleteFileUnreadAndRetriesLater()
    {
        // A fresh folder becomes the current directory so that the method finds this partial
        // Fenvirix.xml rather than the shipped one.
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        string before = Environment.CurrentDirectory;
        try
        {
            File.WriteAllText(Path.Combine(folder, "Fenvirix.xml"), "<Fenvirix><prod>ts1131</prod><Vers>4.15</Vers></Fenvirix>");
            Environment.CurrentDirectory = folder;
            GlobalVariables.GlobalValue.ReadXML = false;

            GlobalVariables.ReadFenvirixXML();

            Assert.False(GlobalVariables.GlobalValue.ReadXML);
        }
        finally
        {
            // The directory is restored before the folder is deleted, so later tests read the
            // shipped file and the folder is no longer in use.
            Environment.CurrentDirectory = before;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void PageTextsComeFromTheEmbeddedResources()
    {
        Assert.Equal("Fenvirix Safety Validator 1.1.0 Setup", GlobalVariables.SetWindowTitle("Fenvirix Safety Validator 1.1.0"));
        // Only the placeholders are checked, not the wording, so the resource text can change
        // without breaking this test.
        Assert.Contains("{1}", FenvirixNGResource.IDS_RSF_InstructionTextMessage);
        Assert.Contains("{0}", FenvirixNGResource.IDS_LKV_LincenseKeyMessage);
        Assert.False(string.IsNullOrEmpty(FenvirixNGResource.IDS_USI_WarningMsg));
    }
}
