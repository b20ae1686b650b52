/*
 * Shows an installer wizard window that collects a user name and organization. The constructor
 * fills in defaults: SetDefult reads the local Fenvirix.xml and the Windows registered owner and
 * organization, and copies them into GlobalVariables only when those values are still empty. The
 * text boxes are then filled from GlobalVariables. Every text change re-checks the rule that
 * enables Next, and Next writes both texts back to GlobalVariables. Pressing Alt+F4 sets a flag
 * that makes the closing handler cancel one close.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using WWInstaller;
using WWInstaller.NextGen;
using System.IO;
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;
using Ixvoto.TCXLicenseLib;

namespace TalbeVan
{
    /// <summary>
    /// Interaction logic for Userinfo.xaml
    /// </summary>
    public partial class Userinfo : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set by UserInfoKeyDown on Alt+F4 and reset by UserInfoFormClosing, so each Alt+F4 press
        /// blocks exactly one close.
        /// </summary>
        internal bool bFormClosing = false;
        private Hashtable windowProperties;
        /// <summary>
        /// Stays false until InitializeComponent has run, so TextChanged events raised while the
        /// XAML loads skip the Next-button check.
        /// </summary>
        private bool onload;
        private string InstalledLocation;
        private string MSIProductGuid;

        #region Properties
        private string sCurrentUserName;
        private string sOrganization;
        public string SCurrentUsername
        {
            get
            {
                return sCurrentUserName;
            }
            set
            {
                sCurrentUserName = value;
                OnPropertyChanged("SCurrentUsername");
            }
        }
        public string SOrganization
        {
            get
            {
                return sOrganization;
            }
            set
            {
                sOrganization = value;
                OnPropertyChanged("SOrganization");
            }
        }
        #endregion

        public Userinfo(Hashtable props)
        {
            //Set Local windows property for Local functionality of buttons, texts etc.
            this.windowProperties = props;
            InitializeComponent();
            this.onload = true;
            GlobalVariables.ReadFenvirixXML();
            // Must run before the text boxes are filled, because it seeds GlobalValue.UserInfo and
            // UserOrgs, which are read just below.
            SetDefult();
            // The props table must contain MAINPRODUCTNAME; a missing entry makes ToString throw
            // here.
            Title = GlobalVariables.SetWindowTitle(windowProperties[StateConstants.MAINPRODUCTNAME].ToString());
            this.txtOrgName.Text = GlobalVariables.GlobalValue.UserOrgs;
            this.txtUserName.Text = GlobalVariables.GlobalValue.UserInfo;
            SortedList<string, string> fleInst = new SortedList<string, string>();
            // An entry is added only when InstalledLocation is non-empty and the GUID key is not
            // already present; otherwise an empty list is stored.
            if (!String.IsNullOrEmpty(this.InstalledLocation) &&
                !(fleInst.ContainsKey(this.MSIProductGuid)))
            {
                fleInst.Add(this.MSIProductGuid, this.InstalledLocation);
            }
            // Replaces whatever the shared table already held under ARPSIZEFOLDERS.
            props[StateConstants.ARPSIZEFOLDERS] = fleInst;
            this.nextButton.IsDefault = true;
            // Sets the initial enabled state, in case neither text assignment above raised
            // TextChanged.
            UserInfoIsEnableNextButton();
        }

        private void UserNameTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.onload == true)
                UserInfoIsEnableNextButton();
        }

        /// <summary>
        /// Organization text box changed event.If more than one characters typed then next button will be enabled
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void OrgNameTextChanged(object sender, TextChangedEventArgs e)
        {
            txtOrgName.Focus();
            if (this.onload == true)
                UserInfoIsEnableNextButton();
        }

        /// <summary>
        /// if username and org both have atleast two character then nextbutton will be enabled else it will remail disabled
        /// </summary>
        private void UserInfoIsEnableNextButton()
        {
            // Trim makes the single-space placeholder from SetDefult count as length 0, so Next
            // stays disabled; "Al" trims to 2 and enables it.
            if (this.txtUserName.Text.Trim().Length >= 2 && this.txtOrgName.Text.Trim().Length >= 2)
            {
                this.nextButton.IsEnabled = true;
            }
            else
            {
                this.nextButton.IsEnabled = false;
            }
        }

        private void UserinfoNextClick(object sender, RoutedEventArgs e)
        {
            // Stores the raw, untrimmed text, so leading or trailing spaces typed by the user are
            // kept.
            GlobalVariables.GlobalValue.UserInfo = txtUserName.Text;
            GlobalVariables.GlobalValue.UserOrgs = txtOrgName.Text;
            DialogResult = true;
            this.Close();
        }

        private void UserinfoBackClick(object sender, RoutedEventArgs e)
        {
            Topmost = false;
            // The caller reads BACK as "true" to go to the previous step; setting DialogResult on
            // a modal WPF window closes it without an explicit Close.
            windowProperties[StateConstants.BACK] = "true";
            DialogResult = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Releases the topmost state set in Window_Initialized once the content has rendered,
            // so other windows can cover this one again.
            Topmost = false;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            Topmost = true;
        }

        private void UserInfoKeyDown(object sender, KeyEventArgs e)
        {
            // logic for blocking alt+F4
            if ((Keyboard.Modifiers == ModifierKeys.Alt) && e.SystemKey == Key.F4)
            {
                // Only sets the flag; the actual cancel happens in UserInfoFormClosing.
                this.bFormClosing = true;
            }
        }

        /// <summary>
        /// logic for user form alt+F4 logic 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Change not neccessary"),
    SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "It is same as Base Code")]
        internal void UserInfoFormClosing(object sender, CancelEventArgs e)
        {
            if (this.bFormClosing)
            {
                e.Cancel = true;
                this.bFormClosing = false;
            }
        }

        /// <summary>
        /// event to for cancel button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void UserInfoCancelClick(object sender, RoutedEventArgs e)
        {
                            CancelForm objCancelForm = new CancelForm(windowProperties);
            // Convert.ToBoolean turns a null ShowDialog result into false, so cancelResult always
            // has a value. False closes this window with DialogResult false; true goes on to
            // delete the license key.
            bool? cancelResult = Convert.ToBoolean(objCancelForm.ShowDialog());
            if ((cancelResult.HasValue) && (!cancelResult.Value))
            {
                DialogResult = cancelResult;
                return;
            }
            TCXLicenseManager objTCXLicenseManager = new TCXLicenseManager();
            String ErrorMessage = String.Empty;
            bool retValue = objTCXLicenseManager.DeleteLicenseKey(out ErrorMessage);
            return;
        }

#region "Setting Username and organization" 

        private void SetDefult()
        {
            try
            {
                // The relative path is resolved against the process's current working directory.
                if (File.Exists("Fenvirix.xml"))
                {
                    XElement doc = XElement.Load("Fenvirix.xml");
                    GlobalVariables.GlobalValue.AppName = doc.Element("Name").Value;
                    GlobalVariables.GlobalValue.AppType = doc.Element("prod").Value;
                }
                // Registry.GetValue returns the "" default when the value is missing, but null
                // when the key is missing. In that case the Length check below throws, and the
                // empty catch leaves GlobalValue unchanged.
                SCurrentUsername = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion",
                                  "RegisteredOwner", "");
                SOrganization = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion",
                                                "RegisteredOrganization", "");
                if (String.IsNullOrEmpty(GlobalVariables.GlobalValue.UserInfo))
                {
                    // The rule here is "> 2", stricter than the ">= 2" Next rule: a two-letter
                    // owner like "Al" is replaced by the placeholder.
                    if (this.sCurrentUserName.Length > 2)
                    {
                        GlobalVariables.GlobalValue.UserInfo = SCurrentUsername;
                    }
                    else
                    {
                        // The single space keeps the value non-empty, so later runs don't reseed
                        // it, and it trims to zero length, so Next stays disabled until the user
                        // types.
                        GlobalVariables.GlobalValue.UserInfo = " ";
                    }
                }
                if (String.IsNullOrEmpty(GlobalVariables.GlobalValue.UserOrgs))
                {
                    if (this.sOrganization.Length > 2)
                    {
                        // Only the organization is trimmed here; the user name is stored as read.
                        GlobalVariables.GlobalValue.UserOrgs = SOrganization.Trim();
                    }
                    else
                    {
                        GlobalVariables.GlobalValue.UserOrgs = " ";
                    }
                }
            }
            catch
            {
            }
        }
#endregion
        /// <summary>Raises a change notification indicating that the property value has changed.</summary>
        /// <param name="propertyName">The property that has a new value.</param>
        [ExcludeFromCodeCoverage]
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first stops an unsubscribe between the null check and
            // the call from causing a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void txtOrgName_PreviewMouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // Moves keyboard focus to the organization box as soon as it is pressed with the
            // mouse.
            this.txtOrgName.Focus();

        }

        private void txtOrgName_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            this.txtOrgName.Focus();
        }
    }
}
