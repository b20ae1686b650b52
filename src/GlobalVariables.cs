/*
 * Holds the application's shared settings and helpers: one lazily created instance of
 * GlobalVariables exposes string and number properties that start from the field defaults and
 * raise PropertyChanged when set. ReadFenvirixXML fills several of those properties once from an
 * XML file in the working directory and sets ReadXML so later calls skip the file. Static helpers
 * cover key-based string encryption, window titles, and reading the MAC address and OS version
 * through WMI. Static path and name strings give other code fixed registry and file locations.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Xml.Linq;
using System.Management;
using System.Diagnostics.CodeAnalysis;

namespace TalbeVan
{
    // Strings written '{get;set;}' are just a shorthand way to create getter and setter methods
    // Properties allow you to control how variables are 'got' and 'set' (including providing some error checking)
    // The part after 'set' is always value and does not have to be declared but the compiler treats is as a local variable
    // INotifyPropertyChanged provides the capability to tell the part of the code using GlobalVariables class when they change

    public class GlobalVariables : INotifyPropertyChanged
    {
        #region Encrypt
        /// <summary>
        /// Encrypt reads this as its key source; when hashing is off, its UTF-8 bytes become the
        /// TripleDES key directly, so their length must be 16 or 24.
        /// </summary>
        internal static string Securitykey = "<SECURITY_KEY>";
        /// <summary>
        /// Returns Base64 text of the UTF-8 input encrypted with TripleDES in ECB mode. Because ECB
        /// uses no IV, the same text and key always give the same output, so results can be
        /// compared directly.
        /// </summary>
        internal static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            // A null toEncrypt throws here, before any key work starts.
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            string key = Securitykey;

            // With hashing, the 16-byte MD5 digest of the key is the TripleDES key, so a key of
            // any length works.
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                // ReSharper disable once PossibleNullReferenceException
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));

                // Clearing the provider releases it as soon as the digest has been taken.
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            // Assigning a key that is not 16 or 24 bytes throws a CryptographicException, which
            // reaches the caller.
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            // PKCS7 pads to the 8-byte block size, always adding at least one byte. For example, a
            // 5-byte input becomes 8 bytes (12 Base64 characters) and an 8-byte input becomes 16
            // bytes (24 characters).
            tdes.Padding = PaddingMode.PKCS7;

            // ReSharper disable once PossibleNullReferenceException
            ICryptoTransform cTransform = tdes.CreateEncryptor();
            // The whole input is transformed in one final-block call, so no streaming state is
            // kept between calls.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        #endregion Encrypt

        // ReSharper disable once InconsistentNaming
        public string NERCText
        {
            // Each notifying setter passes its own property name as a literal, so renaming a
            // property also means changing that string or bound listeners miss the update.
            get
            {
                return _nercText;
            }
            set
            {
                _nercText = value;
                OnPropertyChanged("NERCText");
            }
        }
        public string MinEmulatorVer
        {
            get { return _minemuver; }
            set
            {
                _minemuver = value;
                OnPropertyChanged("MinEmulatorVer");
            }
        }

        public string CurEmulatorVer
        {
            get { return _curemuver; }
            set
            {
                _curemuver = value;     
                OnPropertyChanged("CurEmulatorVer");
            }
        }

        public string Installver
        {
            get { return _replaceTSver; }
            set
            {
                _replaceTSver = value;              
                OnPropertyChanged("Installver");
            }
        }

        public string AppName
        {
            get { return _appname; }
            set
            {
                _appname = value;
                OnPropertyChanged("AppName");
            }
        }

        /// <summary>
        /// Unlike most properties here, this setter raises no PropertyChanged, so bindings are not
        /// told when it changes; the same holds for LicenseValue, PON, Organization, UserName,
        /// Email and PhoneNumber.
        /// </summary>
        public string apptsv
        {
            get { return _apptsv; }
            set
            {
                _apptsv = value;              
            }
        }

        public string AppType
        {
            get { return _apptype; }
            set
            {
                _apptype = value;
                OnPropertyChanged("AppType");
            }
        }

        public string AppVers
        {
            get { return _appversion; }
            set
            {
                _appversion = value;
                OnPropertyChanged("AppVers");
            }
        }

        public string UserInfo
        {
            get { return _userinfro; }
            set
            {
                _userinfro = value;
                OnPropertyChanged("UserInfo");
            }
        }
        public string UserOrgs
        {
            get {  return _userOrgs; }
            set
            {
                _userOrgs = value;
                OnPropertyChanged("UserOrgs");
            }
        }
        public string TriStationType
        {
            get { return _tstype; }
            set
            {
                _tstype = value;
                OnPropertyChanged("TriStationType");
            }
        }

        public string FenvirixInstallKey
        {
            get { return _fenvirixinstallKey; }
            set
            {
                _fenvirixinstallKey = value;
                OnPropertyChanged("FenvirixInstallKey");
            }
        }

        public string TS1131SetupCode
        {
            get { return _tssetupcode; }
            set
            {
                _tssetupcode = value;
                OnPropertyChanged("TS1131SetupCode");
            }
        }

        public string TS1131LicenseCode
        {
            get { return _tslicenseCode; }
            set
            {
                _tslicenseCode = value;
                OnPropertyChanged("TS1131LicenseCode");
            }
        }

        public long FenvirixProdectCode
        {
            get { return _prodid; }
            set
            {
                _prodid = value;              
                OnPropertyChanged("FenvirixProdectCode");
            }
        }

        public string FenvirixProdectVerion
        {
            get { return _prodver; }            
            set
            {
                _prodver = value;              
                OnPropertyChanged("FenvirixProdectVerion");
            }
        }

        public string AppRun
        {
            get { return _apprun; }
            set
            {
                _apprun = value;
                OnPropertyChanged("AppRun");
            }
        }
        /// <summary>
        /// ReadFenvirixXML sets this to true only after every element has been read, which marks
        /// the file as loaded.
        /// </summary>
        public bool ReadXML
        {
            get { return _readXML; }
            set
            {
                _readXML = value; OnPropertyChanged("ReadXML");
            }
        }
        public string LicenseValue
        {
            get {return _licenseValue;}
            set { _licenseValue = value;}
        }
        public string PON
        {
            get { return _pon; }
            set { _pon = value; }
        }
        public string Organization
        {
            get { return _org; }
            set { _org = value; }
        }
        public string UserName
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { _phoneNumber = value; }
        }

        private bool _readXML;

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Listeners subscribe to the shared instance from GlobalValue, since the notifying setters
        /// raise this on that object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event 
        [ExcludeFromCodeCoverage]
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;

            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        // Set default values
        #region Declare Class Level Variables

        private string _nercText = "This system is for use by authorized Safety System personnel only.";
        /// <summary>
        /// These defaults stay in effect until a setter or ReadFenvirixXML replaces them. For
        /// example, FenvirixProdectCode reads 100 until the file's prodid value is parsed.
        /// </summary>
        private string _appname = "Fenvirix Emulator 1.7.0";
        private string _apptsv = "Fenvirix Safety Validator 1.1.0";
        private string _apptype = "Emulator";
        private string _appversion = "v1.0.0";
        private string _userinfro = string.Empty;
        private string _userOrgs = string.Empty;
        private string _tstype = "0X000";
        private string _fenvirixinstallKey = "";
        private string _tslicenseCode = "0";
        private string _tssetupcode = "0";
        private string _minemuver = "1.0.0";
        private string _replaceTSver = "0";
        private long _prodid = 100;
        private string _prodver = "4.15";
        private string _curemuver = "1.7.0";
        private string _apprun = "no application";
        private string _licenseValue = string.Empty;

        private string _pon = string.Empty;
        private string _org = string.Empty;
        private string _name = string.Empty;
        private string _email = string.Empty;
        private string _phoneNumber = string.Empty;
        #endregion Declare Variables

        #region Create Static Class

        /// <summary>
        /// Backing store for the shared instance; it stays null until GlobalValue is first read.
        /// </summary>
        private static GlobalVariables globalValue = null;

        /// <summary>
        /// Creates the instance on first read and returns that same object afterwards, so every
        /// caller sees the same property values and events.
        /// </summary>
        public static GlobalVariables GlobalValue
        {
            get
            {
                // HINT: this removes need to instantiate globalValue class 
                if (globalValue == null)
                {
                    globalValue = new GlobalVariables();
                }
                return globalValue;
            }
        }
        #endregion Create Static Class

        #region Static UI Class

        /// <summary>
        /// Joins the product name and the resource title with a single space. For example,
        /// productName "Setup" gives "Setup " followed by the title text.
        /// </summary>
        public static string SetWindowTitle(string productName)
        {
            return string.Format("{0} {1}", productName, Resources.FenvirixNGResource.IDS_APP_Title);
        }
        #endregion Static UI Class

        #region MACAddress

        /// <summary>
        /// Queries every network adapter configuration and keeps the first non-null MAC address; it
        /// returns an empty string when no adapter reports one.
        /// </summary>
        public static string GetMACAddress()
        {
            var mc = new ManagementObjectSearcher("SELECT MACAddress FROM Win32_NetworkAdapterConfiguration");
            var moc = mc.Get();
            var MacAddress = string.Empty;
            foreach (ManagementObject mo in moc)
            {
                object tempobj = mo["MacAddress"];
                // The IsNullOrEmpty check keeps the first address found, so later adapters never
                // overwrite it.
                if (tempobj != null && string.IsNullOrEmpty(MacAddress))
                {
                    MacAddress = mo["MacAddress"].ToString();
                } 
                // Every returned object is disposed, including those after the first match,
                // because the loop runs through the whole collection.
                mo.Dispose();
            }
            // Removed all : from strings. examples: 00:50:C2:30:DD:INC
            MacAddress = MacAddress.Replace(":", "");
            // For example, "00:1A:2B:3C:4D:5E" is returned as "001A2B3C4D5E".
            return MacAddress;
        }
        #endregion MacAddress

        #region Constant STrings

        /// <summary>
        /// Registry paths end in a backslash so that value or subkey names can be appended
        /// directly.
        /// </summary>
        public static string TriStationRegistryPath = @"SOFTWARE\Fenvirix\TriStation 1131\";
        public static bool RestartAction = false;

        public static string RPTGENRegistryPath = @"SOFTWARE\Fenvirix\Fenvirix Report Generator\";
        public static string EnDMRegistryPath = @"SOFTWARE\Fenvirix\Enhanced Diagnostic Monitor\";
        public static string SOERegistryPath = @"SOFTWARE\Fenvirix\Fenvirix Sequence of Events Recorder\";
        public static string DDERegistryPath = @"SOFTWARE\Fenvirix\Fenvirix DDE Server\";

        /// <summary>
        /// Paths here begin with a backslash, so they are meant to be appended to a base folder
        /// path that has no trailing separator.
        /// </summary>
        public static string SOEProgramdataPath = @"\Fenvirix\Fenvirix SOE Recorder\SoeConfig\";
        public static string SOECFGName = @"SOE.cfg";
        public static string SOECFGBackUpName = @"SoeBlkCfg.cfg";
        public static string SOECFGRedundantName = @"Soe_Redundant.cfg";
        public static string OldSOEProgramdataPath = @"\Fenvirix\TcxSoe\SoeConfig\";
        public static string NonAdminSOEProgramdataPath = @"\Fenvirix\TcxSoe\SoeConfig\";

        /// <summary>
        /// The trailing space is part of the value, so code that joins it with another string
        /// relies on that separator.
        /// </summary>
        public static string TriStationRegistryName = "TriStation 1131 ";
        public static string TristationProductName = "ts1131";
        public static string TSVProductName = "tsv";
        public static string EmulatorProductName = "emulator";
        public static string EnDMProductName = "endm";
        public static string SOEProductName = "soe";
        public static string DDEProductName = "dde";
        public static string RPTGENProductName = "rptgen";
        public static string APIXMLProductName = "apixml";
        public static string TDACProductName = "tdac";

        public static string AppUserName = "AppUserName";
        public static string AppUserCompany = "AppUserCompany";
        public static string AppData = "AppData";

        public static string NERCTextFileName = "NERCBANNER.TXT";

        public static string APIInstallID = "APIProductCode";

        #endregion Constant STrings

        /// <summary>
        /// Loads the XML file at most once per process into the shared instance; a missing file or
        /// any error leaves ReadXML false, so the next call tries again.
        /// </summary>
        public static void ReadFenvirixXML()
        {
            try
            {
                if (GlobalValue.ReadXML == false)
                {
                    // The relative name is resolved against the current working directory, not the
                    // executable's folder.
                    if (File.Exists("Fenvirix.xml"))
                    {
                        var xDoc = XElement.Load("Fenvirix.xml");

                        // If an element is missing, Element returns null and reading Value throws.
                        // The catch below absorbs that, but properties already assigned keep their
                        // new values while the rest keep their defaults.
                        GlobalValue.AppType = xDoc.Element("prod").Value;
                        GlobalValue.AppVers = xDoc.Element("Vers").Value;
                        GlobalValue.TriStationType = xDoc.Element("TSTYPE").Value;
                        // A prodid value that is not a valid 64-bit integer throws a
                        // FormatException or OverflowException, which is handled the same way as a
                        // missing element.
                        GlobalValue.FenvirixProdectCode = Convert.ToInt64(xDoc.Element("prodid").Value);
                        GlobalValue.FenvirixProdectVerion = xDoc.Element("prodval").Value;
                        GlobalValue.MinEmulatorVer = xDoc.Element("MINACK").Value;
                        GlobalValue.CurEmulatorVer = xDoc.Element("CURACK").Value;
                        GlobalValue.AppRun = xDoc.Element("Run").Value;                                                
                        // Set last so that only a read in which every step succeeded stops later
                        // calls from reading the file again.
                        GlobalValue.ReadXML = true;
                        
                    } // else do not show a messgage
                } // else do not read multiple times                
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Pairs a text label with a selection flag, so a list of choices can carry which items are
        /// checked.
        /// </summary>
        public class BoolStringClass
        {
            public string TheText { get; set; }
            // ReSharper disable once InconsistentNaming
            public bool IsSelected { get; set; }
        }

        /// <summary>
        /// Returns the version string of the first operating system object that WMI reports, or an
        /// empty string if the query yields none.
        /// </summary>
        public static string GetOSFriendlyName()
        {
            var getOSInfo = string.Empty;
            var managementObjectSearcher = new ManagementObjectSearcher("SELECT version FROM Win32_OperatingSystem");

            // Breaking after the first non-null object means only one version string is read, even
            // if the query returns several.
            foreach (ManagementObject managementObject in managementObjectSearcher.Get())
            {
                if (managementObject != null)
                {
                    getOSInfo = managementObject["version"].ToString();
                    break;
                }
            }
            return getOSInfo;
        }

    }
}
