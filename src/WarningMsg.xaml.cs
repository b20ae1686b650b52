/*
 * Wizard page that shows a fixed warning message and lets the user go on, go back or cancel, with
 * the same Back, Cancel and Alt+F4 handling as the restart page. Its constructor sets the shared
 * skip flag from the product type and the install action. Next clears
 * GlobalVariables.RestartAction, so the completion page then offers a restart only through its
 * AppRun condition.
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
    public partial class WarningMsg : Window
    {
        internal bool bFormClosing = false;
        string productName = string.Empty;
        Hashtable windowProperties;
        public WarningMsg(Hashtable props)
        {
            windowProperties = props;
            productName = windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString();

            this.Title = GlobalVariables.SetWindowTitle(windowProperties[WWInstaller.StateConstants.MAINPRODUCTNAME].ToString());
            string action = windowProperties[WWInstaller.StateConstants.INSTALLACTION].ToString();
            InitializeComponent();
            lblWarningmessage.Text = TalbeVan.Resources.FenvirixNGResource.IDS_USI_WarningMsg;

            // Product type "warning" always skips this page. Otherwise an uninstall sets the flag
            // to 0 so the page shows, and any other action leaves whatever value the table already
            // held.
            bool isWarning = GlobalVariables.GlobalValue.AppType.ToLower() == "warning";
            if (isWarning)
            {
                windowProperties[WWInstaller.StateConstants.SKIPTHISFORM] = 1;
            }
            else
            {
                if (action == "DoingUninstall")
                {
                    windowProperties[WWInstaller.StateConstants.SKIPTHISFORM] = 0;
                }
            }
           
        }

       

      

      
        void FrmRestartNextClick(object sender, RoutedEventArgs e)
        {
            // Overwrites any true value that the restart page's Next may have set earlier.
            GlobalVariables.RestartAction = false;
            this.DialogResult = true;
        }

        void FrmRestartBackClick(object sender, RoutedEventArgs e)
        {
            this.Topmost = false;
            windowProperties[WWInstaller.StateConstants.BACK] = "true";
            this.DialogResult = true;
        }

        void FrmRestartCancelClick(object sender, RoutedEventArgs e)
        {
            CancelForm cancelForm = new CancelForm(windowProperties);
            bool? cancel = cancelForm.ShowDialog();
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
        /// Cancels only the close triggered by Alt+F4, then resets the flag so later closes
        /// proceed.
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
