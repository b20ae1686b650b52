// Stands in for the installer engine (WWInstaller), which can't be had here: it keeps the shared
// state, creates each setup page with it, skips, goes back or goes on as the page says, and does
// the install step before the last page.
using System;
using System.Collections;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using TalbeVan;
using TalbeVan.Forms;
using TristationCustomLib;
using WWInstaller;

static class Program
{
    // The product code under which the example records its install.
    private const string ProductCode = "{6F1C3A52-8D4B-4E27-9A65-3B0D2C7E81F4}";

    [STAThread]
    static void Main(string[] args)
    {
        var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
        var action = args.Length > 0 ? (InstallActions)Enum.Parse(typeof(InstallActions), args[0]) : InstallActions.DoingInstall;
        var state = new Hashtable();
        state[StateConstants.MAINPRODUCTNAME] = GlobalVariables.GlobalValue.apptsv;
        state[StateConstants.INSTALLACTION] = action;
        state[StateConstants.LISTFEATURENODES] = new FeatureCollection { new FeatureNode { MSIProdGuid = ProductCode } };
        state[StateConstants.LISTMSIS] = new MsiCollection();

        var pages = new Func<Hashtable, object>[]
        {
            s => new frmMaintenance(s), s => new Userinfo(s), s => new TSVCheck(s), s => new TSVKeyValue(s),
            s => new WarningMsg(s), s => new FrmRestart(s),
            s =>
            {
                if (action == InstallActions.DoingInstall)
                    Install();
                return new CompletedInfo(s);
            },
        };
        int page = 0, step = 1;
        while (page < pages.Length)
        {
            object form = pages[page](state);
            string skip = Convert.ToString(state[StateConstants.SKIPTHISFORM]);
            if (skip == "true" || skip == "1")
            {
                state.Remove(StateConstants.SKIPTHISFORM);
            }
            else
            {
                if (((Window)form).ShowDialog() != true)
                    break;
                step = "true".Equals(state[StateConstants.BACK]) ? -1 : 1;
                state.Remove(StateConstants.BACK);
            }
            page += step;
            if (page < 0)
            {
                page = 0;
                step = 1;
            }
        }
        application.Shutdown();
    }

    // What the engine's install step leaves behind for the last page: the programs folder and the
    // install location under the product's Uninstall key.
    private static void Install()
    {
        string installFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        Directory.CreateDirectory(Path.Combine(installFolder, "Fenvirix", "Safety Validator", "Programs"));
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + ProductCode))
        {
            key.SetValue("InstallLocation", installFolder);
        }
    }
}
