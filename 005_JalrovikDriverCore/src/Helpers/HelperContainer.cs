/*
 * Holds the property bags, helpers and UI services one driver component shares with others, each
 * reachable through a property on the instance. The bags, MSO container, tab manager and data
 * storage can be filled only once. The UI service slots can be replaced at any time. IsPCLXL can
 * only move from false to true. IsAdmin is static, so one delegate serves every instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Jalrovik.Driver.Core.Helpers.Storage;
using Jalrovik.Driver.Core.InterfaceLibrary;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;

namespace Jalrovik.Driver.Core.Helpers
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Setter logic is needed - XML support.")]
    public class HelperContainer
    {
        private KXPTPCHelper _kxPTPCHelper;
        private PropertyBagHelper _driverPropertyBag;
        private PropertyBagHelperWithWriteAccess _queuePropertyBag;
        private PropertyBagHelperWithWriteAccess _userPropertyBag;
        private MSOContainer _msoContainer;
        private TabChangeManager _tabChangeMgr;
        private KXDataStorage _kxDataStorage;
        private IMessageBox _MessageBox;
        private IPMClient _PMClient;
        private IWatermark _Watermark;
        private IUACHelper _UACHelper;
        /// <summary>
        /// This field is protected, so derived classes can read or replace it directly as well as
        /// through ImageFile.
        /// </summary>
        protected IImageFile _ImageFile = null;
        private ILoadStatus _LoadStatus;
        /// <summary>
        /// A static field shared by all instances. GlobalSettings.IsAdmin returns false while it is
        /// null and otherwise calls it.
        /// </summary>
        private static Func<bool> _IsAdmin;
        private IProfileImportMessageBox _ProfileImportMessageBox;
        private bool _isPCLXL;

        /// <summary>
        /// No guard here, so each assignment replaces the previous helper, including with null.
        /// </summary>
        public KXPTPCHelper kxPTPCHelper
        {
            get
            {
                return _kxPTPCHelper;
            }
            set
            {
                _kxPTPCHelper = value;
            }
        }

        /// <summary>
        /// Write-once: a value is stored only while the field is still null, and later assignments
        /// are silently ignored. Assigning null first leaves the slot open for a later value.
        /// </summary>
        public PropertyBagHelper DriverPropertyBag
        {
            get
            {
                return _driverPropertyBag;
            }
            set
            {
                if (_driverPropertyBag == null)
                    _driverPropertyBag = value;
            }
        }

        /// <summary>
        /// Same write-once rule as DriverPropertyBag.
        /// </summary>
        public PropertyBagHelperWithWriteAccess QueuePropertyBag
        {
            get
            {
                return _queuePropertyBag;
            }
            set
            {
                if (_queuePropertyBag == null)
                    _queuePropertyBag = value;
            }
        }

        /// <summary>
        /// Same write-once rule as DriverPropertyBag, kept apart from the queue bag.
        /// </summary>
        public PropertyBagHelperWithWriteAccess UserPropertyBag
        {
            get
            {
                return _userPropertyBag;
            }
            set
            {
                if (_userPropertyBag == null)
                    _userPropertyBag = value;
            }
        }

        /// <summary>
        /// Write-once like the property bags.
        /// </summary>
        public MSOContainer MsoContainer
        {
            get
            {
                return _msoContainer;
            }
            set
            {
                if (_msoContainer == null)
                    _msoContainer = value;
            }
        }

        /// <summary>
        /// Write-once like the property bags.
        /// </summary>
        public TabChangeManager TabChangeMgr
        {
            get
            {
                return _tabChangeMgr;
            }
            set
            {
                if (_tabChangeMgr == null)
                    _tabChangeMgr = value;
            }
        }

        /// <summary>
        /// Write-once like the property bags.
        /// </summary>
        public KXDataStorage KxDataStorage
        {
            get
            {
                return _kxDataStorage;
            }
            set
            {
                if (_kxDataStorage == null)
                    _kxDataStorage = value;
            }
        }

        /// <summary>
        /// From here on the service slots are plain replaceable references: each set overwrites the
        /// previous value, and nothing here creates a default.
        /// </summary>
        public IMessageBox MessageBox
        {
            get
            {
                return _MessageBox;
            }
            set
            {
                _MessageBox = value;
            }
        }

        public IPMClient PMClient
        {
            get
            {
                return _PMClient;
            }
            set
            {
                _PMClient = value;
            }
        }

        public IWatermark Watermark
        {
            get
            {
                return _Watermark;
            }
            set
            {
                _Watermark = value;
            }
        }

        public IUACHelper UACHelper
        {
            get
            {
                return _UACHelper;
            }
            set
            {
                _UACHelper = value;
            }
        }

        public IImageFile ImageFile
        {
            get
            {
                return _ImageFile;
            }
            set
            {
                _ImageFile = value;
            }
        }

        public ILoadStatus LoadStatus
        {
            get
            {
                return _LoadStatus;
            }
            set
            {
                _LoadStatus = value;
            }
        }

        public static Func<bool> IsAdmin
        {
            get { return _IsAdmin; }
            set { _IsAdmin = value; }
        }

        public IProfileImportMessageBox ProfileImportMessageBox
        {
            get
            {
                return _ProfileImportMessageBox;
            }
            set
            {
                _ProfileImportMessageBox = value;
            }
        }

        /// <summary>
        /// Auto-properties with no guard, null until a caller assigns them.
        /// </summary>
        public IProgressMessage ProgressMessage { get; set; }

        public IUIThreadExecutionContext UIThreadExecutionContext { get; set; }

        /// <summary>
        /// This value latches. Setting true sticks, and setting false is ignored, so once any
        /// caller marks the instance as PCL XL it stays that way.
        /// </summary>
        public bool IsPCLXL
        {
            get
            {
                return _isPCLXL;
            }
            set
            {
                if (value == true)
                    _isPCLXL = value; //once it is PCL XL, it is PCL XL .. do not change it back to PCL
            }
        }

        /// <summary>
        /// Jalrovik encryption. For old HIP printers, lazy creation.
        /// </summary>
        public IKyAes KyAes { get; set; }
    }
}
