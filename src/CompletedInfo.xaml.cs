/*
 * Final wizard page: it reads the product name, install action and feature list from the shared
 * state table, and shows a completion sentence for that action. On a fresh install it also copies
 * Bnd.txt into the product's install folder. It offers a restart choice, defaulting to No, when an
 * earlier page set GlobalVariables.RestartAction or when the AppRun value matches. On Finish with
 * Yes chosen, it first enables the shutdown privilege in the process token and only then asks
 * Windows to restart.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WWInstaller.NextGen;
using WWInstaller.FeatureNodes;
using System.Collections;
namespace TalbeVan
{
    /// <summary>
    /// Interaction logic for CompletedInfo.xaml
    /// </summary>
  public partial class CompletedInfo : Window
    {

         /// <summary>
         /// Called last in the restart path, after the shutdown privilege is enabled; its return
         /// value is not read.
         /// </summary>
         [DllImportAttribute("user32.dll")]
        public static extern int ExitWindowsEx(int uFlags, int dwReason);

        // One privilege with its attributes, laid out as the advapi32 TOKEN_PRIVILEGES structure.
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct TokPriv1Luid
        {
            /// <summary>
            /// Number of entries that follow; set to 1 because the layout holds exactly one LUID
            /// and attribute pair.
            /// </summary>
            public int Count;
            public long Luid;
            public int Attr;
        }
        /// <summary>
        /// Values from the Windows security API: the enabled attribute for the privilege entry, and
        /// the access rights OpenProcessToken must request so the token can be adjusted.
        /// </summary>
        const int SE_PRIVILEGE_ENABLED = 0x2;
        const int TOKEN_QUERY = 0x8;
        const int TOKEN_ADJUST_PRIVILEGES = 0x20;
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool OpenProcessToken(IntPtr processHandle, int desiredAccess, out IntPtr tokenHandle);
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool LookupPrivilegeValue(string systemName, string name, out long luid);
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAll, ref TokPriv1Luid newState, int bufferLength, IntPtr previousState, IntPtr returnLength);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);
        /// <summary>
        /// Set by Alt+F4 and consumed by CompletedInfoClosing, which cancels that one close and
        /// then clears the flag.
        /// </summary>
        internal bool bFormClosing = false;
        Hashtable windowProperties;
        string appName = string.Empty;
        /// <summary>
        /// Ends up holding the MSI product GUID of the last feature node in the list, and
        /// copybndfiles uses it to build the uninstall registry key path. It stays null when the
        /// list is empty.
        /// </summary>
        public string prodid;

        #region String Declaration
        //declare the string to be used in completed form
        string FinishButtonActionText = ".\r\n\r\n Click Finish to exit the wizard.";
        string InstallationActionText = "The Installation Wizard has successfully installed ";
        string UpgradedActionText = "The Installation Wizard has successfully upgraded ";
        string RepairedActionText = "The Installation Wizard has successfully repaired ";
        string InstallationsuccessActionText = "The Installation Wizard has successfully completed installing ";
        string UnInstallationsuccessActionText = "The Installation Wizard has successfully uninstalled ";
        public static string BACK = "back";
        #endregion

        /// <summary>
        /// State is the table shared across wizard pages; it must hold the product name, the
        /// install action and a feature collection, because each is read directly.
        /// </summary>
        public CompletedInfo(Hashtable State)
        {
            windowProperties = State;
            this.InitializeComponent();
            
            // The bitmap path is built from the executable's folder, so the image loads whatever
            // the working directory is.
            this.completedimg.ImageSource
      = new System.Windows.Media.Imaging.BitmapImage(
        new Uri(System.Windows.Forms.Application.StartupPath + @"\External\Branding\Completed.bmp"));
            GlobalVariables.ReadFenvirixXML();
            appName = windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString();
            this.Title = GlobalVariables.SetWindowTitle(appName);
            
            string action = windowProperties[WWInstaller.StateConstants.INSTALLACTION].ToString();
            WWInstaller.FeatureCollection listofFeatures = State[WWInstaller.StateConstants.LISTFEATURENODES] as WWInstaller.FeatureCollection;
            foreach (WWInstaller.FeatureNode featureNode in listofFeatures)
            {
                prodid = featureNode.MSIProdGuid;
            }

            if (action == "DoingUninstall")
            {
              
                UpdateStatusText(UnInstallationsuccessActionText);
            }
            else 
            {
               
                // No is preselected, so a restart happens only if the user actively picks Yes.
                if (GlobalVariables.RestartAction == true)
                {
                        RestartPanel.Visibility = Visibility.Visible;
                    restartNo.IsChecked = true;
                    
                }
                else if (GlobalVariables.GlobalValue.AppRun == "0X001")
                {
                        RestartPanel.Visibility = Visibility.Visible;
                    restartNo.IsChecked = true;
                }
                else
                {
                        // Unchecking Yes matters because FinishButtonClick reads restartYes's own
                        // Visibility, which hiding the panel does not change; the checked state is
                        // what keeps this case from restarting.
                        RestartPanel.Visibility = Visibility.Hidden;
                    restartYes.IsChecked = false;
                }
                    if (action == "DoingInstall")
                    {
                         // Only a fresh install copies the file. The copy runs before the status
                         // text is set, so an exception from File.Copy leaves the constructor
                         // before the label is filled.
                         copybndfiles();
                        UpdateStatusText(InstallationActionText);
                    }
                    else if (action == "DoingUpgrade")
                    {
                        UpdateStatusText(UpgradedActionText);
                    }
                    else if (action == "DoingRepair")
                    {
                        UpdateStatusText(RepairedActionText);
                    }
                    else
                    {
                        // Any action value other than the three named ones falls back to the
                        // generic completion sentence.
                        UpdateStatusText(InstallationsuccessActionText);
                    }
               
                }
        
            }
      
            

        /// <summary>
        /// Joins the action sentence, the product name and the closing instruction. For product X
        /// after an upgrade, the label reads "The Installation Wizard has successfully upgraded X."
        /// followed by a blank line and " Click Finish to exit the wizard."
        /// </summary>
        private void UpdateStatusText(string statustext)
        {
            lblCompleted.Text = statustext+appName +FinishButtonActionText;
        }

        /// <summary>
        /// Window_Initialized puts the window on top and this handler releases it, so the page
        /// comes to the front once when first shown without staying above other windows.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            this.Topmost = true;
        }

        void FinishButtonClick(object sender, EventArgs e)
        {
            this.Topmost = true;
            this.DialogResult = true;
            this.Close();
        }

        private void CompletedInfoKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                bFormClosing = true;
            }

        }

        /// <summary>
        /// Cancels only a close started by Alt+F4 and then resets the flag, so Close calls from the
        /// Finish handlers and other closes go through.
        /// </summary>
        internal void CompletedInfoClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!bFormClosing)
            {
                return;
            }
            e.Cancel = true;
            bFormClosing = false;
        }

        public void copybndfiles()
        {
            // The source is read from the current working directory, not the executable's folder.
            // File.Copy overwrites an existing target file.
            string from_Path = Environment.CurrentDirectory + "\\Bnd.txt";
            string ubkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + prodid;
            // If the key or its InstallLocation value is absent, there is no folder to copy to and
            // the copy is skipped.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ubkey))
            {
                string InstallLocation = key == null ? null : (string)key.GetValue("InstallLocation");
                if (string.IsNullOrEmpty(InstallLocation)) return;
                string to_Path = InstallLocation + "\\Fenvirix\\Safety Validator\\Programs\\Bnd.txt";
                System.IO.File.Copy(from_Path, to_Path, true);
            }
        }
        
        private void FinishButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // Setting DialogResult on a window opened with ShowDialog closes it. The restart runs
            // only when Yes is both checked and visible.
            if (restartYes.IsChecked == true && restartYes.Visibility == Visibility.Visible)
            {
                // A restart needs the shutdown privilege enabled in this process's token.
                IntPtr token;
                TokPriv1Luid privilege = new TokPriv1Luid { Count = 1, Attr = SE_PRIVILEGE_ENABLED };
                // None of these return values are read, so ExitWindowsEx is still called when an
                // earlier step fails.
                OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out token);
                LookupPrivilegeValue(null, "SeShutdownPrivilege", out privilege.Luid);
                // A buffer length of 0 with null pointers means the previous privilege state is
                // not returned; the token handle is closed right after.
                AdjustTokenPrivileges(token, false, ref privilege, 0, IntPtr.Zero, IntPtr.Zero);
                CloseHandle(token);
                ExitWindowsEx(2, 0);
            }
        }
        }
	
}
