/*
 * Loads details of an installed product before a maintenance run. It reads Fenvirix.xml through
 * GlobalVariables, picks a registry path by comparing the lowercased AppType with each product
 * name, and stores the registered user name and company in GlobalVariables.GlobalValue. For three
 * of the products it also loads a text file. The class shows no window and ends by marking its
 * page to be skipped in the shared state.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.IO;
using TalbeVan;

namespace TristationCustomLib
{
    public class frmMaintenance
    {
        // The shared state between the forms.
        private Hashtable SharedState;

        public frmMaintenance(Hashtable State)
        {
            SharedState = State;

            // Runs before the comparisons below, which read AppType and AppVers from the global
            // values.
            GlobalVariables.ReadFenvirixXML();

            string sAppData=null;
            RegistryKey rkApp = Registry.LocalMachine;
            RegistryKey mysubkey = null;

            // Each if is tested on its own rather than as else-if. The key path is the product's
            // registry path plus AppVers, and CreateSubKey opens it, creating it when absent. User
            // name and company fall back to the values already held when the registry has none.
            if (GlobalVariables.GlobalValue.AppType.ToLower() == GlobalVariables.TristationProductName)
            {
                mysubkey = rkApp.CreateSubKey(GlobalVariables.TriStationRegistryPath + GlobalVariables.GlobalValue.AppVers);
                GlobalVariables.GlobalValue.UserInfo = mysubkey.GetValue(GlobalVariables.AppUserName, GlobalVariables.GlobalValue.UserInfo).ToString();
                GlobalVariables.GlobalValue.UserOrgs = mysubkey.GetValue(GlobalVariables.AppUserCompany, GlobalVariables.GlobalValue.UserOrgs).ToString();

                // Folder and file name are joined by plain concatenation, so the stored value
                // needs a trailing separator for the file to be found; a missing file leaves
                // NERCText unchanged.
                sAppData = mysubkey.GetValue(GlobalVariables.AppData).ToString();

                if (File.Exists(sAppData + GlobalVariables.NERCTextFileName))
                {
                    GlobalVariables.GlobalValue.NERCText = File.ReadAllText(sAppData + GlobalVariables.NERCTextFileName);
                }
            }

            if (GlobalVariables.GlobalValue.AppType.ToLower() == GlobalVariables.EnDMProductName)
            {
                mysubkey = rkApp.CreateSubKey(GlobalVariables.EnDMRegistryPath + GlobalVariables.GlobalValue.AppVers);
                GlobalVariables.GlobalValue.UserInfo = mysubkey.GetValue(GlobalVariables.AppUserName, GlobalVariables.GlobalValue.UserInfo).ToString();
                GlobalVariables.GlobalValue.UserOrgs = mysubkey.GetValue(GlobalVariables.AppUserCompany, GlobalVariables.GlobalValue.UserOrgs).ToString();

                sAppData = mysubkey.GetValue(GlobalVariables.AppData).ToString();

                if (File.Exists(sAppData + GlobalVariables.NERCTextFileName))
                {
                    GlobalVariables.GlobalValue.NERCText = File.ReadAllText(sAppData + GlobalVariables.NERCTextFileName);
                }

            }

            if (GlobalVariables.GlobalValue.AppType.ToLower() == GlobalVariables.SOEProductName)
            {
                mysubkey = rkApp.CreateSubKey(GlobalVariables.SOERegistryPath + GlobalVariables.GlobalValue.AppVers);
                GlobalVariables.GlobalValue.UserInfo = mysubkey.GetValue(GlobalVariables.AppUserName, GlobalVariables.GlobalValue.UserInfo).ToString();
                GlobalVariables.GlobalValue.UserOrgs = mysubkey.GetValue(GlobalVariables.AppUserCompany, GlobalVariables.GlobalValue.UserOrgs).ToString();

                // This product keeps its folder under AppConfig instead of the AppData value used
                // by the two branches above.
                sAppData = mysubkey.GetValue("AppConfig").ToString();

                if (File.Exists(sAppData + GlobalVariables.NERCTextFileName))
                {
                    GlobalVariables.GlobalValue.NERCText = File.ReadAllText(sAppData + GlobalVariables.NERCTextFileName);
                }

            }

            // Reads only user name and company; no text file is loaded for this product.
            if (GlobalVariables.GlobalValue.AppType.ToLower() == GlobalVariables.DDEProductName)
            {
                mysubkey = rkApp.CreateSubKey(GlobalVariables.DDERegistryPath + GlobalVariables.GlobalValue.AppVers);
                GlobalVariables.GlobalValue.UserInfo = mysubkey.GetValue(GlobalVariables.AppUserName, GlobalVariables.GlobalValue.UserInfo).ToString();
                GlobalVariables.GlobalValue.UserOrgs = mysubkey.GetValue(GlobalVariables.AppUserCompany, GlobalVariables.GlobalValue.UserOrgs).ToString();
            }

            if (GlobalVariables.GlobalValue.AppType.ToLower() == GlobalVariables.RPTGENProductName)
            {
                // Unlike the other branches, no version is appended to this registry path.
                mysubkey = rkApp.CreateSubKey(GlobalVariables.RPTGENRegistryPath);
                GlobalVariables.GlobalValue.UserInfo = mysubkey.GetValue(GlobalVariables.AppUserName, GlobalVariables.GlobalValue.UserInfo).ToString();
                GlobalVariables.GlobalValue.UserOrgs = mysubkey.GetValue(GlobalVariables.AppUserCompany, GlobalVariables.GlobalValue.UserOrgs).ToString();
            }

            // mysubkey stays null when AppType matched none of the names, and then nothing is
            // closed.
            if (mysubkey != null) mysubkey.Close();

            // Set even when no product matched, so the page is always marked to be skipped once
            // the reads finish.
            SharedState[WWInstaller.StateConstants.SKIPTHISFORM] = "true";
        }


    }
}
