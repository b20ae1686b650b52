// Stand-in for the licence library (Ixvoto.TCXLicenseLib), which can't be had here. It checks no
// key: every key is refused. It writes activation requests and reads or deletes the stored licence
// file in the product's data folder.
using System;
using System.IO;

namespace Ixvoto.TCXLicenseLib
{
    public class TCXLicenseManager
    {
        private const string RequestFileName = "TSVActivationRequest.txt";

        // The stored licence: the key on its first line, the licence data on the lines after it.
        private static readonly string LicenseFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Fenvirix", "Safety Validator", "License.key");

        public bool ValidateProductLicense(string key, out string error)
        {
            error = "Product activation keys cannot be validated by this licence library.";
            return false;
        }

        /// <summary>Writes the request into folder and returns the written file's full path.</summary>
        public string GenerateActivationKeyRequest(string bndFile, string folder, string purchaseOrder,
            string organization, string name, string email, string phone)
        {
            Directory.CreateDirectory(folder);
            string request = Path.GetFullPath(Path.Combine(folder, RequestFileName));
            File.WriteAllText(request,
                "PurchaseOrder=" + purchaseOrder + Environment.NewLine +
                "Organization=" + organization + Environment.NewLine +
                "Name=" + name + Environment.NewLine +
                "Email=" + email + Environment.NewLine +
                "Phone=" + phone + Environment.NewLine +
                File.ReadAllText(bndFile));
            return request;
        }

        public void ReadLicenseKey(out string data, out string key)
        {
            data = string.Empty;
            key = string.Empty;
            if (!File.Exists(LicenseFile))
                return;
            string[] lines = File.ReadAllLines(LicenseFile);
            if (lines.Length == 0)
                return;
            key = lines[0];
            data = string.Join(Environment.NewLine, lines, 1, lines.Length - 1);
        }

        public bool DeleteLicenseKey(out string error)
        {
            error = string.Empty;
            try
            {
                if (File.Exists(LicenseFile))
                    File.Delete(LicenseFile);
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }
    }
}
