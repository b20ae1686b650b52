/*
 * Wizard page that explains a restart to the user, using the product name, and lets them go on, go
 * back or cancel. Choosing Next sets GlobalVariables.RestartAction, which the completion page
 * reads to offer a restart. The constructor marks the page to be skipped for the DDE and XML
 * product types on older OS versions. Back and Cancel report the user's choice through the shared
 * state table and the dialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;
using WWInstaller.NextGen;
using WWInstaller.FeatureNodes;
using System.Security.Principal;



namespace TalbeVan
{
    public partial class FrmRestart : Window
    {
        internal bool bFormClosing = false;
        string productName = string.Empty;
        Hashtable windowProperties;
        /// <summary>
        /// props must hold the product name; the name fills both placeholders of the instruction
        /// message.
        /// </summary>
        public FrmRestart(Hashtable props)
        {
            windowProperties = props;

            productName = windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString();

            this.Title = GlobalVariables.SetWindowTitle(windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString());
            InitializeComponent();
            lblWarningmessage.Text = string.Format(TalbeVan.Resources.FenvirixNGResource.IDS_RSF_InstructionTextMessage, productName, productName);



            // Expects a version string of dot-separated numbers. numbers[1] is read only when the
            // major part is 6 or more, because && stops early. For "6.0" both flags are false; for
            // "6.1" isWin61 is true.
            string ostype = GlobalVariables.GetOSFriendlyName();
            string[] numbers = ostype.Split('.');
            bool isWin10 = Convert.ToInt32(numbers[0]) >= 10;
            bool isWin61 = Convert.ToInt32(numbers[0]) >= 6 && Convert.ToInt32(numbers[1]) >= 1;
            bool isDDE = GlobalVariables.GlobalValue.AppType.ToLower() == GlobalVariables.DDEProductName;
            bool isXML = GlobalVariables.GlobalValue.AppType.ToLower() == GlobalVariables.APIXMLProductName;
            // The page is skipped only for the DDE or XML product types when the version is below
            // 6.1; otherwise the skip flag is left as it was.
            if ((!isWin10 && !isWin61 ) && (isDDE || isXML))
            {
                windowProperties[WWInstaller.StateConstants.SKIPTHISFORM] = 1;
            }
           
        }

      

      
        void FrmRestartNextClick(object sender, RoutedEventArgs e)
        {
            GlobalVariables.RestartAction = true;
            this.DialogResult = true;
        }

        void FrmRestartBackClick(object sender, RoutedEventArgs e)
        {
            this.Topmost = false;
            // Back closes with true just like Next, so the BACK entry in the state table is how
            // the caller tells the two apart.
            windowProperties[WWInstaller.StateConstants.BACK] = "true";
            this.DialogResult = true;
        }

        void FrmRestartCancelClick(object sender, RoutedEventArgs e)
        {
            CancelForm cancelForm = new CancelForm(windowProperties);
            bool? cancel = cancelForm.ShowDialog();
            // Only a false result from the cancel dialog closes this page, passing false on; any
            // other result leaves the page open.
            if (cancel == false)
            {
                this.DialogResult = cancel;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Topmost = false;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            Topmost = true;
        }

        private void FrmRestartKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                bFormClosing = true;
            }

        }

        /// <summary>
        /// Alt+F4 sets the flag in FrmRestartKeyDown; this handler cancels that single close and
        /// clears the flag so later closes proceed.
        /// </summary>
        internal void FrmRestartClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!bFormClosing)
            {
                return;
            }
            e.Cancel = true;
            bFormClosing = false;
        }
      
           
        
    }
}
