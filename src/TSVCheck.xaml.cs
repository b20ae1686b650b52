/*
 * Shows a prerequisite page of a setup wizard. It looks in the local machine registry for an
 * installed TriStation 1131 version at or above a minimum read from Fenvirix.xml, and then for an
 * installed Report Generator. The constructor loads the XML into GlobalVariables.GlobalValue
 * first, because the version check compares against MinEmulatorVer. It then runs the checks in
 * order and either shows the failure text with navigation disabled or marks the page to be skipped
 * in the shared state table. The Next, Back and close buttons end the dialog through DialogResult
 * and that table, while the key and closing handlers together swallow one Alt+F4.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Forms;

using System.ComponentModel;

using Microsoft.Win32;
using System.IO;
using System.Xml.Linq;


using WWInstaller;
using WWInstaller.Installers;
using WWInstaller.Zip;

using System.Windows.Controls;
using System.Windows.Resources;


namespace TalbeVan
{
    /// <summary>
    /// Interaction logic for TSVCheck.xaml
    /// </summary>
    public partial class TSVCheck : Window
    {

        // This hash table stores the shared installer properties for this window.
        private Hashtable windowProperties;

        /// <summary>
        /// Each of the two checks replaces this with a new empty collection.
        /// </summary>
        public ObservableCollection<GlobalVariables.BoolStringClass> TheList
        {
            get;
            set;
        }

        /// <summary>
        /// Product name taken from the shared state, used for the window title and as the caption
        /// of error boxes; it is still empty while ReadEmVersion runs.
        /// </summary>
        string appName = String.Empty;

        // The bool variables are bFormClosing. It is this bool that keeps track if the main application window is closing
#region Bool Variables
        internal bool bFormClosing;
#endregion


        #region " public TSVCheck(Hashtable State) "
        public TSVCheck(Hashtable State)
        {
            windowProperties = State;
            InitializeComponent();

            // Must run before CheckTS1131, which compares installed versions against the
            // MinEmulatorVer loaded here.
            ReadEmVersion();

            appName = windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString();
            this.Title = GlobalVariables.SetWindowTitle(appName);

            // Default failure text; either check below may overwrite it with a message naming the
            // product that was not found.
            this.lblCompText.Content = "Setup could not locate a compatible version of TriStation 1131 to associate with Fenvirix Safety Validator." 
                                               + "\r\n"
                                               + "TriStation 1131 4.15.0 or later must be installed prior to installing the Fenvirix Safety Validator .";

            lblBanner.Text = "Prerequisites not met";

            // The Report Generator check runs only when TriStation passes; when both are found the
            // page is flagged to be skipped instead of shown.
            if (CheckTS1131() == false)
            {
                this.lblCompText.Visibility = Visibility.Visible;
                this.nextButton.IsEnabled = false;
                this.backButton.IsEnabled = false;
            }
            else if (CheckRG() == false)
            {
                this.lblCompText.Visibility = Visibility.Visible;
                this.nextButton.IsEnabled = false;
                this.backButton.IsEnabled = false;
            }
            else
            {
                windowProperties[WWInstaller.StateConstants.SKIPTHISFORM] = 1;
            }

            // Runs after the checks, so for this type value Next is enabled even when a
            // prerequisite failed.
            if (GlobalVariables.GlobalValue.TriStationType == "0X000")
            {
                this.nextButton.IsEnabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Copies three elements of Fenvirix.xml from the working directory into the global values.
        /// Without the file nothing changes, and a missing element or bad XML throws and is shown
        /// in an error box instead of stopping the constructor.
        /// </summary>
        void ReadEmVersion()
        {
            try
            {
                if (File.Exists("Fenvirix.xml"))
                {
                    XElement xml = XElement.Load("Fenvirix.xml");
                    GlobalVariables.GlobalValue.MinEmulatorVer = xml.Element("MINACK").Value;
                    GlobalVariables.GlobalValue.CurEmulatorVer = xml.Element("CURACK").Value;
                    GlobalVariables.GlobalValue.TriStationType = xml.Element("TSTYPE").Value;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        bool CheckTS1131()
        {
            TheList = new ObservableCollection<GlobalVariables.BoolStringClass>();
            bool bResult = false;
            // If the key is absent, OpenSubKey returns null, the first access inside the try
            // throws, and the catch reports false.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Fenvirix\\TriStation 1131");
            RegistryKey myAppVersion;
            string myVersion = null;
            string[] myVersionArr = null;
            char[] mychars = { '.' };
            string myNewFormat = null;

            try
            {

                if (regKey.SubKeyCount > 0)
                {
                    foreach (string subKeyName in regKey.GetSubKeyNames())
                    {
                        myAppVersion = regKey.OpenSubKey(subKeyName);

                        if (myAppVersion != null)
                        {
                            // AppVersion is expected in major.minor.build form; a missing value or
                            // fewer than three parts throws and ends the whole search in the
                            // catch.
                            myVersion = myAppVersion.GetValue("AppVersion").ToString();
                            myAppVersion.Close();
                            myVersionArr = myVersion.Split(mychars);
                            // Flattens the version into one number. The {0:00} format has no
                            // effect on a string argument, so the major part is copied as is, the
                            // minor part is padded to two digits and the build part is appended.
                            // For example, 4.15.0 gives 4150 and 4.9.1 gives 4091. The minimum
                            // only has its dots removed, so it must be written with a two-digit
                            // minor part to compare the same way.
                            myNewFormat = string.Format("{0:00}", myVersionArr[0]);
                            if (myVersionArr[1].Length == 1)
                                myNewFormat += "0" + myVersionArr[1];
                            else
                                myNewFormat += myVersionArr[1];
                            myNewFormat += myVersionArr[2];

                            // Stops at the first subkey that meets the minimum.
                            if (Convert.ToDouble(myNewFormat) >= Convert.ToDouble(GlobalVariables.GlobalValue.MinEmulatorVer.Replace(".", "")))
                            {
                                bResult = true;
                                break;
                            }
                        }
                    }
                }

                regKey.Close();
                return bResult;
            }
            catch
            {
                // Any failure, including a missing registry key, counts as not installed and swaps
                // in a message naming both products.
                bResult = false;
                lblCompText.Content = "Setup could not locate a compatible version of TriStation 1131 to associate with Fenvirix Safety Validator." 
                                                + "\r\n"
                                                + "TriStation 1131/Fenvirix Report Generator must be installed prior to installing the Fenvirix Safety Validator .";
                return bResult;
            }
        }

        /// <summary>
        /// Treats Report Generator as installed when its AppInstall registry value is longer than
        /// two characters; a missing key or value throws and is reported as not installed.
        /// </summary>
        bool CheckRG()
        {
            TheList = new ObservableCollection<GlobalVariables.BoolStringClass>();
            bool bResult = false;
            RegistryKey regKey = null;
            string installedPath = null;

            try
            {
                regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Fenvirix\\Fenvirix Report Generator");
                installedPath = regKey.GetValue("AppInstall").ToString();

                if (installedPath.Length <= 2)
                {
                    bResult = false;
                    this.lblCompText.Content = "Setup could not locate a compatible version of Fenvirix Report Generator to associate with TSV. " 
                                               + "\r\n"
                                               + "Fenvirix Report Generator must be installed prior to installing the Fenvirix Safety Validator .";
                }
                else
                {
                    bResult = true;
                }

                regKey.Close();
                return bResult;
            }
            catch
            {
                bResult = false;
                this.lblCompText.Content = "Setup could not locate a compatible version of Fenvirix Report Generator to associate with TSV." 
                                               + "\r\n"
                                               + "Fenvirix Report Generator must be installed prior to installing the Fenvirix Safety Validator .";

                return bResult;
            }
        }

        #region " private void TS1131CheckNextButtonClick(object sender, RoutedEventArgs e) "
        /// <summary>
        /// Disabling Next keeps a second click from acting while the dialog closes; a true
        /// DialogResult tells the caller to move forward.
        /// </summary>
        private void TS1131CheckNextButtonClick(object sender, RoutedEventArgs e)
        {
            nextButton.IsEnabled = false;
            DialogResult = true;
        }
        #endregion

        #region " private void TS1131CheckBackButtonClick(object sender, RoutedEventArgs e) "
        /// <summary>
        /// Closes with the same true DialogResult as Next, so the caller tells the two apart only
        /// by the BACK entry written to the shared state.
        /// </summary>
        private void TS1131CheckBackButtonClick(object sender, RoutedEventArgs e)
        {
            Topmost = false;
            windowProperties[StateConstants.BACK] = "true";
            DialogResult = true;
        }
        #endregion

        /// <summary>
        /// Only records the close request; TS1131CheckClosing acts on it.
        /// </summary>
        private void TS1131CheckKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Alt &&
                e.SystemKey == System.Windows.Input.Key.F4)
            {
                this.bFormClosing = true;
            }
        }

        /// <summary>
        /// Cancels the close that follows Alt+F4 and clears the flag, so only that one close is
        /// stopped and later closes, such as from DialogResult, go through.
        /// </summary>
        internal void TS1131CheckClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //if user is hitting alt+f4, ignore it
            if (this.bFormClosing)
            {
                e.Cancel = true;
                this.bFormClosing = false;
            }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // Asks the user to confirm cancelling setup. Convert.ToBoolean maps a null dialog
            // result to false, and a false result closes this page with DialogResult false; a true
            // result leaves it open.
            WWInstaller.NextGen.CancelForm cancel = new WWInstaller.NextGen.CancelForm(windowProperties);
            bool? result = Convert.ToBoolean(cancel.ShowDialog());
            if (result == false)
                DialogResult = result;
        }
    }
}
