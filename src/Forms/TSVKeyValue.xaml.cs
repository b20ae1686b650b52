/*
 * Wizard page in a WPF installer that either takes a product activation key or collects the user's
 * details to write an activation request file. The constructor reads the install action from the
 * host property table and takes one of four paths: it resolves the license folder (install,
 * upgrade, or modify with a stored key that validates), asks the host to skip the page (repair, or
 * uninstall once the stored key is deleted), or closes the window. Entered values are copied into
 * GlobalVariables.GlobalValue so that a later construction can show them again after Back. Two
 * radio buttons switch which inputs are enabled, and a text box and a password box hold the same
 * key and are kept in step.
 */
using Ixvoto.TCXLicenseLib;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.IO;
using System.Globalization;
using TalbeVan.Resources;

namespace TalbeVan.Forms
{
    /// <summary>
    /// Interaction logic for TSVKeyValue.xaml
    /// </summary>
    public partial class TSVKeyValue : Window
    {
        /// <summary>
        /// Values are compared as ints with props["installaction"], so the order fixes the mapping:
        /// Install 0, Modify 1, Uninstall 2, Repair 3, Upgrade 4. Reordering the members changes
        /// which constructor branch runs.
        /// </summary>
        private enum InstallActions { DoingInstall, DoingModify, DoingUninstall, DoingRepair, DoingUpgrade }

        /// <summary>
        /// Set by Alt+F4 in LincenseKeyDown and read in LincenseKeyClosing, which cancels that one
        /// close and clears the flag again.
        /// </summary>
        internal bool bFormClosing = false;
        /// <summary>
        /// Host property table passed to the constructor; the Back handler writes the BACK flag
        /// into it and the cancel form receives it.
        /// </summary>
        private Hashtable windowProperties;

        /// <summary>
        /// MSI collection taken from the host table in PrepareLicenseFolder, so it is only set on
        /// install, upgrade or a modify whose stored key validates.
        /// </summary>
        private WWInstaller.MsiCollection ForInstall;

        // Properties to communicate with the host
        private Hashtable SharedState;

        //For Install File Names
        private string productName = string.Empty;
        /// <summary>
        /// Base data folder ending in a separator, passed to GenerateActivationKeyRequest; it stays
        /// empty when PrepareLicenseFolder did not run.
        /// </summary>
        private string mainInstallPath = string.Empty;
        /// <summary>
        /// Only assigned when the data folder exists; otherwise it keeps its empty initial value.
        /// </summary>
        private string licenseFilePath = string.Empty;
        private string installedTsvProgramFilesDataPath = string.Empty;
        public string TSVProgramFilesDataPath = "\\Fenvirix\\Safety Validator\\Data";
        /// <summary>
        /// Appended to the data folder to form licenseFilePath and named in the message shown after
        /// a request file is generated.
        /// </summary>
        private string LicenseXmlFile = "TSVActivationRequest.txt";
               
        #region Constructor

        /// <summary>
        /// props must hold MAINPRODUCTNAME and an "installaction" entry, because both are read
        /// without checks and a missing entry throws.
        /// </summary>
        public TSVKeyValue(Hashtable props)
        {
            InitializeComponent();
            windowProperties = props;
            // Called before GlobalVariables is used below for the window title and the saved field
            // values.
            GlobalVariables.ReadFenvirixXML();
            productName = windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString();
            Title = GlobalVariables.SetWindowTitle(windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString());
            licenseTextMessage.Text = string.Format(FenvirixNGResource.IDS_LKV_LincenseKeyMessage, productName);
            // The starting layout is the "have a key" mode: detail fields are disabled, and the
            // key box and Back are enabled.
            txtPurchaseOrNo.IsEnabled = false;
            txtOrganization.IsEnabled = false;
            txtName.IsEnabled = false;
            txtEmailID.IsEnabled = false;
            btnOpen.Visibility = Visibility.Hidden;
            licenseTextMessage.Visibility = Visibility.Hidden;
            txtPhoneNo.IsEnabled = false;
            txtLicenseKey.IsEnabled = true;
            backButton.IsEnabled = true;
            // Restores the values saved by an earlier visit (for example via Back), so the user
            // sees what they typed before.
            txtPurchaseOrNo.Text = GlobalVariables.GlobalValue.PON;
            txtOrganization.Text = GlobalVariables.GlobalValue.Organization;
            txtName.Text = GlobalVariables.GlobalValue.UserName;
            txtEmailID.Text = GlobalVariables.GlobalValue.Email;
            txtPhoneNo.Text = GlobalVariables.GlobalValue.PhoneNumber;

            // Unboxing cast: the entry must be a boxed int. A null entry throws
            // NullReferenceException and any other type throws InvalidCastException.
            int installAction = (int)props["installaction"];
            if (installAction == (int)InstallActions.DoingInstall || installAction == (int)InstallActions.DoingUpgrade)
            {
                PrepareLicenseFolder(props);
            }
            else if (installAction == (int)InstallActions.DoingModify)
            {
                string licenseData = string.Empty;
                string licenseKey = string.Empty;
                string errorMsg = string.Empty;
                var license = new TCXLicenseManager();
                // Writes the just-restored text back into GlobalValue before the stored key is
                // read.
                GlobalVariables.GlobalValue.PON = txtPurchaseOrNo.Text.ToString();
                GlobalVariables.GlobalValue.Organization = txtOrganization.Text.ToString();
                GlobalVariables.GlobalValue.UserName = txtName.Text.ToString();
                GlobalVariables.GlobalValue.Email = txtEmailID.Text.ToString();
                GlobalVariables.GlobalValue.PhoneNumber = txtPhoneNo.Text.ToString();
                // If no key is stored, nothing else runs: the page shows an empty key and
                // SharedState stays unset.
                license.ReadLicenseKey(out licenseData, out licenseKey);
                if (!string.IsNullOrEmpty(licenseKey))
                {
                    txtLicenseKey.Text = licenseKey;
                    // Only a stored key that validates is saved globally and has its folder
                    // prepared; a failing key stays in the box with no folder resolved.
                    bool bValid = license.ValidateProductLicense(txtLicenseKey.Text.ToString(), out errorMsg);
                    if (bValid)
                    {
                        GlobalVariables.GlobalValue.LicenseValue = txtLicenseKey.Text.ToString();
                        PrepareLicenseFolder(props);
                    }
                }
            }
            else if (installAction == (int)InstallActions.DoingRepair)
            {
                SharedState = props;
                // Repair needs no license input, so the host is told to skip this page using the
                // string "true" as the flag.
                SharedState[WWInstaller.StateConstants.SKIPTHISFORM] = "true";
            }
            else if (installAction == (int)InstallActions.DoingUninstall)
            {
                var license = new TCXLicenseManager();
                string errorMessage = string.Empty;
                // The skip flag is only set when deleting the stored key succeeds; on failure the
                // page is shown and errorMessage is ignored.
                bool bReturn = license.DeleteLicenseKey(out errorMessage);
                if (bReturn)
                {
                    SharedState = props;
                    SharedState[WWInstaller.StateConstants.SKIPTHISFORM] = "true";
                }
            }
            else
            {
                // Any action value outside the enum closes the window while it is still being
                // constructed.
                Close();
            }
        }

        /// <summary>
        /// Stores the host table and MSI list, then builds the license file path under the common
        /// application data folder. licenseFilePath is set only when that folder exists; otherwise
        /// the message text names the missing folder.
        /// </summary>
        private void PrepareLicenseFolder(Hashtable props)
        {
            SharedState = props;
            // The as cast yields null if the entry is absent or of another type, and the next line
            // would then throw NullReferenceException.
            ForInstall = props[WWInstaller.StateConstants.LISTMSIS] as WWInstaller.MsiCollection;
            ForInstall.BrowseFolder = "c:\temp";
            mainInstallPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Fenvirix\\Safety Validator\\";
            installedTsvProgramFilesDataPath = mainInstallPath + "\\";
            if (Directory.Exists(installedTsvProgramFilesDataPath))
            {
                licenseFilePath = installedTsvProgramFilesDataPath + LicenseXmlFile;
                return;
            }
            // This text stays hidden until licenseTextMessage is made visible, and the Next
            // handler overwrites it after generating a request.
            licenseTextMessage.Text = string.Format("Folder does not exist in {0} to store license file.", installedTsvProgramFilesDataPath);
            btnOpen.Visibility = Visibility.Hidden;
        }
        #endregion Constructor
        #region EventHandlers

        /// <summary>
        /// Together with Window_Initialized this raises the window above others when it first
        /// appears, then releases it once content has rendered.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            this.Topmost = true;
        }

        private void LincenseKeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports Alt+F4 as a system key, so the real key is in e.SystemKey rather than
            // e.Key.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                bFormClosing = true;
            }
        }

        /// <summary>
        /// Only an Alt+F4 close is intercepted: it is cancelled once, the flag is reset and the
        /// stored license key is deleted. Closes caused by setting DialogResult pass through
        /// unchanged.
        /// </summary>
        internal void LincenseKeyClosing(object sender, CancelEventArgs e)
        {
           
            if (bFormClosing)
            {
                e.Cancel = true;
                bFormClosing = false;
                var license = new TCXLicenseManager();
                string errorMessage = string.Empty;
                bool bReturn = license.DeleteLicenseKey(out errorMessage);
            }

        }

        #endregion EventHandlers

        #region ControlEvents
        /// <summary>
        /// Click Next and validate license key and close the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LincenseKeyNextClick(object sender, RoutedEventArgs e)
        {

            // After a request file is written the button reads "Exit", and clicking it ends the
            // dialog with false.
            if (nextButton.Content.ToString() == "Exit")
            {
                DialogResult = false;
                return;
            }
            var license = new TCXLicenseManager();
            // IsChecked is a nullable bool, so == true treats null as unchecked; if neither radio
            // button is checked the click does nothing.
            if (rbtnDonotHave.IsChecked == true)
            {
                // Purchase number and name must contain non-space text, while email only has to be
                // non-empty. Whitespace email is then rejected by IsValidEmail. Organization and
                // phone may be empty.
                if ((string.IsNullOrWhiteSpace(txtPurchaseOrNo.Text)) || (string.IsNullOrWhiteSpace(txtName.Text)) || (string.IsNullOrEmpty(txtEmailID.Text)))
                {

                    MessageBox.Show("Mandatory fields should not be empty.", productName);
                    return;
                }

                if (!(IsValidEmail(txtEmailID.Text)))
                {
                    MessageBox.Show("Enter valid e-mail address.", productName);
                    return;
                }
                if (!(IsValidPhoneno(txtPhoneNo.Text)))
                {
                    MessageBox.Show("Enter a valid phone number. (Numbers only -- do not include dashes or spaces).", productName);
                    return;
                }
                // Built from the process working directory, not from the executable's folder.
                string binFilePath = Environment.CurrentDirectory + "\\Bnd.txt";
                // The returned path is shown to the user; mainInstallPath is still empty here if
                // PrepareLicenseFolder did not run.
                string bindFile = license.GenerateActivationKeyRequest(binFilePath, mainInstallPath, txtPurchaseOrNo.Text, txtOrganization.Text, txtName.Text, txtEmailID.Text, txtPhoneNo.Text);

                licenseTextMessage.Text = "Product Activation request is saved in " + Environment.NewLine + bindFile + Environment.NewLine + "Please zip the file " + LicenseXmlFile + " and email to: activation@vendor.example ";
                licenseTextMessage.Visibility = Visibility.Visible;

                // After the request, the radio buttons and Cancel are locked, leaving Open folder,
                // Back and Exit available.
                btnOpen.Visibility = Visibility.Visible;
                btnOpen.IsEnabled = true;
                rbtnDonotHave.IsEnabled = false;
                rbtnActivationKey.IsEnabled = false;
                nextButton.Content = "Exit";
                CancelButton.IsEnabled = false;
            }
            else if (rbtnActivationKey.IsChecked == true)
            {
                string errorMsg = string.Empty;
                var licenseProduct = new TCXLicenseManager();
                //Check license validate
                bool bResult = licenseProduct.ValidateProductLicense(txtLicenseKey.Text.Trim(), out errorMsg);
                
                // The key is saved globally before the result is checked, so an invalid key is
                // kept too; validation used the trimmed text but the untrimmed text is stored.
                GlobalVariables.GlobalValue.LicenseValue = txtLicenseKey.Text.ToString();
                if (bResult)
                { 
                    GlobalVariables.GlobalValue.PON = txtPurchaseOrNo.Text.ToString();
                    GlobalVariables.GlobalValue.Organization = txtOrganization.Text.ToString();
                    GlobalVariables.GlobalValue.UserName = txtName.Text.ToString();
                    GlobalVariables.GlobalValue.Email = txtEmailID.Text.ToString();
                    GlobalVariables.GlobalValue.PhoneNumber = txtPhoneNo.Text.ToString();

                    // Setting DialogResult closes the window and makes ShowDialog return true to
                    // the host.
                    DialogResult = true;
                }
                else
                {
                    // A rejected key clears the saved details in GlobalValue, while the text boxes
                    // keep what the user typed.
                    GlobalVariables.GlobalValue.PON = string.Empty;
                    GlobalVariables.GlobalValue.Organization = string.Empty;
                    GlobalVariables.GlobalValue.UserName = string.Empty;
                    GlobalVariables.GlobalValue.Email = string.Empty;
                    GlobalVariables.GlobalValue.PhoneNumber = string.Empty;
                    // Falls back to a generic prompt when the license manager supplies no reason.
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        MessageBox.Show("Please enter a valid License key", productName);
                    }
                    else
                    {
                        MessageBox.Show(errorMsg, productName);
                    }
                }
            }
        }

        /// <summary>
        /// Click on the License  Key text and enable the Next button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtLicenseKeyTextChanged(object sender, TextChangedEventArgs e)
        {
            // Next is disabled only when exactly one character is entered: "" and "AB" enable it,
            // while "A" disables it.
            if (txtLicenseKey.Text.Length > 1 || txtLicenseKey.Text.Length == 0)
            {
                nextButton.IsEnabled = true;
            }
            else
            {
                nextButton.IsEnabled = false;
            }
        }
        /// <summary>
        /// Applies the same one-character rule on a key event, so the button state also follows
        /// keystrokes.
        /// </summary>
        private void txtLicenseKeyKeyPress(object sender, KeyEventArgs e)
        {
            if (txtLicenseKey.Text.Length > 1 || txtLicenseKey.Text.Length == 0)
            {
                nextButton.IsEnabled = true;
            }
            else
            {
                nextButton.IsEnabled = false;
            }

        }


        /// <summary>
        /// Click Back go to previous form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LincenseKeyBackClick(object sender, RoutedEventArgs e)
        {
            // Sets the BACK flag for the host and closes with true, then saves all fields. The
            // saves still run after DialogResult is set, and the constructor restores them on the
            // next visit.
            this.Topmost = false;
            windowProperties[WWInstaller.StateConstants.BACK] = "true";
            DialogResult = true;
            GlobalVariables.GlobalValue.LicenseValue = txtLicenseKey.Text.ToString();
            GlobalVariables.GlobalValue.PON = txtPurchaseOrNo.Text.ToString();
            GlobalVariables.GlobalValue.Organization = txtOrganization.Text.ToString();
            GlobalVariables.GlobalValue.UserName = txtName.Text.ToString();
            GlobalVariables.GlobalValue.Email = txtEmailID.Text.ToString();
            GlobalVariables.GlobalValue.PhoneNumber = txtPhoneNo.Text.ToString();

        }
        /// <summary>
        /// Click Cancel button and close the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LincenseKeyCancelClick(object sender, RoutedEventArgs e)
        {

            // Convert.ToBoolean maps a null ShowDialog result to false. False ends this dialog
            // with false, while true keeps this window open and deletes the stored license key.
            WWInstaller.NextGen.CancelForm cancelForm = new WWInstaller.NextGen.CancelForm(windowProperties);
            var result = Convert.ToBoolean(cancelForm.ShowDialog());
            if (result == false)
            {
                DialogResult = result;
            }
            else
            {
                var license = new TCXLicenseManager();
                string errorMessage = string.Empty;
                bool bReturn = license.DeleteLicenseKey(out errorMessage);
            }
        }

        /// <summary>
        /// Regex evaluator for IsValidEmail. Group 1 is "@" and group 2 is the domain, which
        /// IdnMapping converts to ASCII, for example bücher becomes xn--bcher-kva. On
        /// ArgumentException it sets invalidEmail and returns the domain unchanged.
        /// </summary>
        string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            IdnMapping idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                invalidEmail = true;
            }
            return match.Groups[1].Value + domainName;
        }
        /// <summary>
        /// Shared between DomainMapper and IsValidEmail, and reset at the start of each email
        /// check.
        /// </summary>
        bool invalidEmail = false;
        bool invalidPhoneno = false;
        /// <summary>
        /// First converts the domain to ASCII, then matches the whole address with one pattern. A
        /// null or empty address, a failed IDN conversion or a regex timeout all return false.
        /// </summary>
        public bool IsValidEmail(string strIn)
        {
            invalidEmail = false;
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Use IdnMapping class to convert Unicode domain names.
            try
            {
                // Matches from the first "@" to the end of the string, so everything after it
                // counts as the domain; a match slower than 200 ms is treated as invalid.
                strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper,
                                      RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }

            if (invalidEmail)
                return false;

            // Return true if strIn is in valid e-mail format.
            try
            {
                // The local part is either a quoted string or starts and ends with a letter or
                // digit with no consecutive dots. The domain is either a bracketed IPv4 literal or
                // dotted labels whose last label is 2 to 24 characters, with case ignored.
                return Regex.IsMatch(strIn,
                      @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                      @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                      RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
        /// <summary>
        /// Runs the same "@" rewrite, then accepts only digits and plus signs. "+4412345" passes,
        /// "123-456" fails, and an empty string passes because the pattern uses *.
        /// </summary>
        public bool IsValidPhoneno(string strIn)
        {
            try
            {
                strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper,
                                      RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }

            if (invalidPhoneno)
                return false;

            try
            {
                return Regex.IsMatch(strIn,
                      @"^[0-9+]*$",
                      RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
        #endregion ControlEvents

        /// <summary>
        /// The checked branch switches to key entry by disabling the detail fields and enabling the
        /// key box, password box and show-key checkbox. The unchecked branch does the reverse, and
        /// Back stays enabled in both.
        /// </summary>
        private void rbtnActivationKey_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnActivationKey.IsChecked == false)
            {
                txtPurchaseOrNo.IsEnabled = true;
                txtOrganization.IsEnabled = true;
                txtName.IsEnabled = true;
                txtEmailID.IsEnabled = true;
                licenseTextMessage.IsEnabled = true;
                txtPhoneNo.IsEnabled = true;
                txtLicenseKey.IsEnabled = false;
                txtLicenseKeyHide.IsEnabled = false;
                checkBoxShowActivationKey.IsEnabled = false;
                backButton.IsEnabled = true;
            }
            else
            {
                txtPurchaseOrNo.IsEnabled = false;
                txtOrganization.IsEnabled = false;
                txtName.IsEnabled = false;
                txtEmailID.IsEnabled = false;
                licenseTextMessage.IsEnabled = false;
                txtPhoneNo.IsEnabled = false;
                txtLicenseKey.IsEnabled = true;

                backButton.IsEnabled = true;
                txtLicenseKeyHide.IsEnabled = true;
                checkBoxShowActivationKey.IsEnabled = true;

            }
        }

        /// <summary>
        /// The checked branch enables the detail fields, disables every key input and labels the
        /// button "Next". The unchecked branch restores key entry and hides the message and Open
        /// button.
        /// </summary>
        private void rbtnDonotHave_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnDonotHave.IsChecked == false)
            {
                txtLicenseKey.IsEnabled = true;
                txtLicenseKeyHide.IsEnabled = true;
                checkBoxShowActivationKey.IsEnabled = true;

                txtPurchaseOrNo.IsEnabled = false;
                txtOrganization.IsEnabled = false;
                txtName.IsEnabled = false;
                txtEmailID.IsEnabled = false;
                txtPhoneNo.IsEnabled = false;
                licenseTextMessage.IsEnabled = false;
                btnOpen.IsEnabled = false;
                licenseTextMessage.Visibility = Visibility.Hidden;
                btnOpen.Visibility = Visibility.Hidden;
                backButton.IsEnabled = true;
                nextButton.Content = "Next ";
               

            }
            else
            {
                txtPurchaseOrNo.IsEnabled = true;
                txtOrganization.IsEnabled = true;
                txtName.IsEnabled = true;
                txtEmailID.IsEnabled = true;
                txtPhoneNo.IsEnabled = true;
                txtLicenseKey.IsEnabled = false;
                txtLicenseKeyHide.IsEnabled = false;
                checkBoxShowActivationKey.IsEnabled = false;
                backButton.IsEnabled = true;
                nextButton.Content = "Next";
            }
        }

        /// <summary>
        /// Ignores the link's target and opens the common application data subfolder in the shell
        /// instead; any exception from StartProcess propagates out of this handler.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            StartProcess(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Fenvirix\\Safety Validator");
        }
        /// <summary>
        /// Process.Start can return null when no new process is started, so EnableRaisingEvents is
        /// only set on a real process object.
        /// </summary>
        private void StartProcess(string path)
        {
            ProcessStartInfo proc = new ProcessStartInfo();
            proc.FileName = path;
            var execute = Process.Start(proc);
            if (execute != null)
            {
                execute.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// The key lives in both a visible text box and a password box. Each toggle copies the
        /// current value into the control that is about to be shown, so it is not lost when
        /// switching.
        /// </summary>
        private void checkBoxShowActivationKey_Click(object sender, RoutedEventArgs e)
        {

            if (checkBoxShowActivationKey.IsChecked == true)
            {
                txtLicenseKey.Text = txtLicenseKeyHide.Password;             
                txtLicenseKey.Visibility = Visibility.Visible;
                txtLicenseKeyHide.Visibility = Visibility.Hidden;
               
            }
            else
            {
                txtLicenseKeyHide.Password = txtLicenseKey.Text;
                txtLicenseKey.Visibility = Visibility.Hidden;
                txtLicenseKeyHide.Visibility = Visibility.Visible;              
            }
        }

        /// <summary>
        /// This handler and the next three copy the key between the two controls on mouse capture
        /// and lost focus. That keeps txtLicenseKey.Text, which the Next handler validates, current
        /// even when the user typed into the password box.
        /// </summary>
        private void txtLicenseKeyHide_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            txtLicenseKeyHide.Password = txtLicenseKey.Text;
        }

        private void txtLicenseKey_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            txtLicenseKey.Text = txtLicenseKeyHide.Password;
        }

        private void txtLicenseKey_LostFocus(object sender, RoutedEventArgs e)
        {
            txtLicenseKeyHide.Password = txtLicenseKey.Text;
        }

        private void txtLicenseKeyHide_LostFocus(object sender, RoutedEventArgs e)
        {
            txtLicenseKey.Text = txtLicenseKeyHide.Password;
        }
        /// <summary>
        /// Opens the same folder as the hyperlink. Unlike that handler, it swallows any exception
        /// from starting the process so that the window stays usable.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            try
            {
                StartProcess(sPath + "\\\\Fenvirix\\Safety Validator");
            }
            catch (Exception)
            {
            }
        }
    }
}
