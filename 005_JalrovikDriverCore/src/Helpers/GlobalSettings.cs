using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.Properties;
using Jalrovik.Driver.Core.Types;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Settings held in statics. Fields marked [ThreadStatic] are per thread, so a thread only sees
    /// values it set itself. Plain statics and auto-properties such as IsExtendedUserLogin, Units
    /// and IsPwaSupported are shared by all threads.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "XML support")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Setter logic is needed - XML support.")]
    public class GlobalSettings
    {
        public enum UnitOfMeasure
        {
            Inch = 0,
            MM = 1
        }

        /// <summary>
        /// Runs once per process. Units follow the region current at that moment and are not
        /// updated if the region changes later.
        /// </summary>
        static GlobalSettings()
        {
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                Units = UnitOfMeasure.MM;
                UnitOfMeasureString = Resources.Millimeter;
            }
            else
            {
                Units = UnitOfMeasure.Inch;
                UnitOfMeasureString = Resources.Inch_abbrev;
            }

            // The currency decimal separator is fixed to "." whatever the current culture is.
            PTNumberFormatInfo = new NumberFormatInfo();
            PTNumberFormatInfo.CurrencyDecimalSeparator = ".";
        }

        public static UnitOfMeasure Units { get; set; }
        public static string UnitOfMeasureString { get; set; }
        public static NumberFormatInfo PTNumberFormatInfo { get; private set; }

        /// <summary>
        /// Per thread. InitializePrinterQueue must run on the same thread that reads ServerName,
        /// PrinterName and IsClientServerEnvironment.
        /// </summary>
        [ThreadStatic]
        private static string _ServerName;
        public static string ServerName
        {
            get
            {
                return _ServerName;
            }
            private set
            {
                if (value != _ServerName)
                {
                    _ServerName = value;
                }
            }
        }

        [ThreadStatic]
        private static string _PrinterName;
        public static string PrinterName
        {
            get
            {
                return _PrinterName;
            }
            private set
            {
                if (value != _PrinterName)
                {
                    _PrinterName = value;
                }
            }
        }

        [ThreadStatic]
        private static bool _IsClientServerEnvironment;
        public static bool IsClientServerEnvironment
        {
            get
            {
                return _IsClientServerEnvironment;
            }
            private set
            {
                if (value != _IsClientServerEnvironment)
                {
                    _IsClientServerEnvironment = value;
                }
            }
        }

        /// <summary>
        /// A null queue, or a queue whose name is null, leaves this thread's previous values in
        /// place.
        /// </summary>
        public static void InitializePrinterQueue(IPrinterQueue printerQueue)
        {
            if (printerQueue == null)
                return;

            var printerEnvironment = GetPrinterEnvironment(printerQueue.Name);
            if (printerEnvironment != null)
            {
                IsClientServerEnvironment = printerEnvironment.IsClientServerEnvironment;
                ServerName = printerEnvironment.ServerName;
                PrinterName = printerEnvironment.PrinterName;
            }
        }

        [ThreadStatic]
        private static PropertyBagHelper _DriverPropertyBag;
        /// <summary>
        /// Clears the cached lengths and the A3 flag so they are read again from the new bag. The
        /// extended login flag is true only when "ExtUserLogin" reads as exactly 1. Because that
        /// flag is shared, this call changes it for every thread.
        /// </summary>
        public static void InitializeModelSettings(PropertyBagHelper driverPropertyBag)
        {
            _DriverPropertyBag = driverPropertyBag;
            _MaxUserNameLength = null;
            _MaxPasswordLength = null;
            _IsA3Machine = null;
            UserNameAcceptsNonUPNOnly = false;
            IsExtendedUserLogin = false;
            int isExtendedLogin;
            if (_DriverPropertyBag != null && _DriverPropertyBag.GetInt("ExtUserLogin", out isExtendedLogin) == ErrStatus.STATUS_OK)
            {
                if (isExtendedLogin == 1)
                {
                    IsExtendedUserLogin = true;
                }
            }
        }

        private static string _AppName;

        public static string AppName
        {
            get { return _AppName; }
        }

        public static void InitializeAppName(string appName)
        {
            _AppName = appName;
        }

        // added for paper size default... 
        public static string RegionCode
        {
            get
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
        }
        /// <summary>
        /// Only the US and CA regions get Letter. Every other region code gets A4.
        /// </summary>
        public static string DefaultPaperSizePTOption
        {
            get
            {
                // The .ini files for EU were incorrect for a while, so they ended up specifying Letter for their paper size.
                // Giving them A4 is not too bad because the job they printed would still come out on Plain A4, and users can always manually pick a different paper size.

                if (RegionCode == "US" || RegionCode == "CA")
                {
                    return "NorthAmericaLetter";
                }

                return "ISOA4";
            }
        }

        /// <summary>
        /// False when there is no bag or the "ColorSynk" key cannot be read.
        /// </summary>
        public static bool IsColorSynk
        {
            get
            {
                bool isColorSynk;

                if (_DriverPropertyBag != null)
                {
                    var result = _DriverPropertyBag.GetBool("ColorSynk", out isColorSynk);
                    if (result == ErrStatus.STATUS_OK)
                    {
                        return isColorSynk;
                    }
                }

                return false;
            }
        }

        public static string CultureName
        {
            get
            {
                return CultureInfo.CurrentCulture.Name;
            }
        }

        public static string CurrentUICultureParentName
        {
            get
            {
                return CultureInfo.CurrentUICulture.Parent.Name;
            }
        }

        /// <summary>
        /// Set once. Assignments are ignored while a list is present, and assigning null leaves it
        /// open for a later value.
        /// </summary>
        protected static FeatureType[] featureList;

        public static FeatureType[] FeatureList
        {
            get
            {
                return featureList;
            }
            set
            {
                if (featureList == null)
                    featureList = value;
            }
        }

        /// <summary>
        /// used for settings in UIDriverResourceAccess
        /// </summary>
        [ThreadStatic]
        protected static string _SourceApplication;

        /// <summary>
        /// For old Industrial printer
        /// </summary>
        [ThreadStatic]
        protected static bool _IsJalrovikPC;

        /// <summary>
        /// Has no default. Throws InvalidOperationException when there is no bag or the "OEMResID"
        /// key cannot be read.
        /// </summary>
        public static int OemResID
        {
            get
            {
                // This is a critical value so we won't have default values and we'll throw an exception if we don't see a value.
                int oemResValue;
                if (_DriverPropertyBag != null && _DriverPropertyBag.GetInt("OEMResID", out oemResValue) == ErrStatus.STATUS_OK)
                    return oemResValue;
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// -1 means there is no bag or the key is missing.
        /// </summary>
        public static int VendorId
        {
            get
            {
                // Do not throw exception when not found
                int vendorValue;
                if (_DriverPropertyBag != null && _DriverPropertyBag.GetInt("Vendor", out vendorValue) == ErrStatus.STATUS_OK)
                    return vendorValue;
                else
                    return -1;
            }
        }

        /// <summary>
        /// Has no default. Throws InvalidOperationException when there is no bag or the "GroupID"
        /// key cannot be read.
        /// </summary>
        public static int GroupId
        {
            get
            {
                // This is a critical value so we won't have default values and we'll throw an exception if we don't see a value.
                int groupID;
                if (_DriverPropertyBag != null && _DriverPropertyBag.GetInt("GroupID", out groupID) == ErrStatus.STATUS_OK)
                    return groupID;
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// -1 means there is no bag or the key is missing.
        /// </summary>
        public static int ExtGroupIdValue
        {
            get
            {
                // Do not throw exception when not found
                int value;
                if (_DriverPropertyBag != null && _DriverPropertyBag.GetInt("ExtGroupIDValue", out value) == ErrStatus.STATUS_OK)
                    return value;
                else
                    return -1;
            }
        }

        /// <summary>
        /// A non-empty AppName settles the answer by itself. Only the first listed name gives
        /// false, and any other name gives true. The bag's "OEMID" key is used only when AppName is
        /// null or empty.
        /// </summary>
        public static bool IsOEM
        {
            get
            {
                if (AppName != null && AppName.Length > 0)
                {
                    switch (AppName)
                    {
                        case "A97ECD55.JALROVIKPrintCenter":
                            return false;

                        case "TAJaltaZaGmbH.TAUTAXPrintCenter":
                        default:
                            return true;
                    }
                }

                // nope - use .ini
                bool isOem;
                if (_DriverPropertyBag != null)
                {
                    var result = _DriverPropertyBag.GetBool("OEMID", out isOem);

                    if (result == ErrStatus.STATUS_OK)
                    {
                        return isOem;
                    }
                }

                return false;
            }
        }

        // using delegate to refer to Priv.IsAdministrator but removing any reference to CDLL
        public static bool IsAdmin
        {
            // False until HelperContainer.IsAdmin has been given a delegate.
            get
            {
                if (HelperContainer.IsAdmin == null)
                {
                    return false;
                }
                else
                {
                    return HelperContainer.IsAdmin();
                }
            }
        }

        //
        // Summary:
        //     Unless you are really sure that you are the FIRST point of entry into the driver, please get an instance of:
        //     IUIDriverResourceAccess interface. Pilot code will set this value to the "Source Application"
        //     value for Notifications and MessageBox behavior. This will also drive information sent to
        //     Notification controller and XPS instances
        public static string SourceApplication
        {
            get
            {
                return _SourceApplication;
            }
            set
            {
                if (_SourceApplication != value)
                {
                    _SourceApplication = value;
                }
            }
        }

        //
        // Summary:
        //     only used by Legacy or HBP
        public static bool IsJalrovikPC
        {
            get
            {
                return _IsJalrovikPC;
            }
            set
            {
                if (_IsJalrovikPC != value)
                {
                    _IsJalrovikPC = value;
                }
            }
        }

        //
        // Summary:
        //     extended userlogin is now controlled by the ini file
        public static bool IsExtendedUserLogin { get; set; }

        //
        // Summary:
        //     maximum username length
        [ThreadStatic]
        private static int? _MaxUserNameLength;

        /// <summary>
        /// Set only as a side effect of reading MaxUserNameLength, which must be read first for
        /// this flag to reflect the bag. Reset to false by InitializeModelSettings.
        /// </summary>
        [ThreadStatic]
        public static bool UserNameAcceptsNonUPNOnly;
        /// <summary>
        /// Computed once per thread and cached until InitializeModelSettings runs again. The
        /// default is 16, and it stays 16 when there is no bag. The "MaxUserName" key wins when
        /// present. Without it the value is 64 when extended login is on.
        /// </summary>
        public static int MaxUserNameLength
        {
            get
            {
                if (!_MaxUserNameLength.HasValue)
                {
                    //Assume it is legacy device
                    _MaxUserNameLength = 16;
                    int userNameLength;

                    if (_DriverPropertyBag != null)
                    {
                        if (_DriverPropertyBag.GetInt("MaxUserName", out userNameLength) == ErrStatus.STATUS_OK)
                        {
                            _MaxUserNameLength = userNameLength;
                        }
                        else
                        {
                            //This will be coming from machine features. 1024 label does not contain MaxUserName and ini file, but 64-bytes Non-UPN is supported
                            if (IsExtendedUserLogin)
                            {
                                _MaxUserNameLength = 64;
                            }
                        }

                        // A stored 0 is mapped to 64 or 16 and marks the device as accepting
                        // non-UPN names only.
                        if (_MaxUserNameLength == 0)
                        {
                            // Value found in 0-setting, we will need to concert it to either 16-bytes or 64-bytes
                            if (IsExtendedUserLogin)
                                _MaxUserNameLength = 64;
                            else
                                _MaxUserNameLength = 16;

                            // 0 value usually represent "Not UPN Support", so let's add this flag
                            UserNameAcceptsNonUPNOnly = true;
                        }
                    }
                }

                return _MaxUserNameLength.Value;
            }
        }

        //
        // Summary:
        //     maximum password length
        [ThreadStatic]
        private static int? _MaxPasswordLength;
        /// <summary>
        /// Cached on first read, so it reflects IsExtendedUserLogin as it stood at that moment.
        /// Read it after InitializeModelSettings.
        /// </summary>
        public static int MaxPasswordLength
        {
            get
            {
                if (!_MaxPasswordLength.HasValue)
                {
                    if (IsExtendedUserLogin)
                    {
                        _MaxPasswordLength = 64;
                    }
                    else
                    {
                        _MaxPasswordLength = 16;
                    }
                }
                return _MaxPasswordLength.Value;
            }
        }

        [ThreadStatic]
        public static DriverInfo DriverInfo;

        /// <summary>
        /// Not per thread, unlike DriverInfo. One value is shared by all threads.
        /// </summary>
        public static IApplicationInfo ApplicationInfo; //will not be create thru initializeGlobalSettings and the default connection

        [ThreadStatic]
        private static bool? _IsA3Machine;

        /// <summary>
        /// Kx API for driver to get whether the connected machine is A3 Machine Type or A4
        /// </summary>
        public static bool IsA3Machine
        {
            get
            {
                // Caches false when there is no bag or the "A3Machine" key cannot be read.
                if (!_IsA3Machine.HasValue)
                {
                    _IsA3Machine = false;
                    bool isA3Machine;
                    // Handle DRIVER-7823 for driver who instantiated GlobalSetting without passing property back
                    if (_DriverPropertyBag != null && _DriverPropertyBag.GetBool("A3Machine", out isA3Machine) == ErrStatus.STATUS_OK)
                    {
                        _IsA3Machine = isA3Machine;
                    }
                }
                return _IsA3Machine.Value;
            }
        }

        // This is useful for checking if credentials are stored for a queue without setting global states
        public static PrinterEnvironment GetPrinterEnvironment(string printerQueueName)
        {
            // A name starting with \\ is split as \\server\printer, for example "\\srv\q1" gives
            // server "srv" and printer "q1". Segments after the second are ignored. A name with no
            // printer segment, such as "\\srv", throws IndexOutOfRangeException.
            if (printerQueueName == null)
                return null;

            if (printerQueueName.StartsWith(@"\\"))
            {
                var splitParts = (printerQueueName.TrimStart('\\')).Split('\\');
                return new PrinterEnvironment()
                {
                    IsClientServerEnvironment = true,
                    ServerName = splitParts[0],
                    PrinterName = splitParts[1]
                };
            }
            else
            {
                return new PrinterEnvironment()
                {
                    PrinterName = printerQueueName
                };
            }
        }

        public static bool IsPwaSupported { get; private set; }

        public static void SetPwaStatus(bool isPwaSupported)
        {
            IsPwaSupported = isPwaSupported;
        }

        public static bool IsDF7130Installed { get; set; }

        public static bool IsDF7150Installed { get; set; }

        public static bool IsZFoldUnitInstalled { get; set; }

        public static bool IsFoldingUnitInstalled { get; set; }

        public static bool IsInnershiftInstalled { get; set; }

        public static bool IsInserterInstalled { get; set; }
    }
}
