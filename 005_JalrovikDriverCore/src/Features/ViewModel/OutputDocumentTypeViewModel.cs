/*
 * Holds the job's output document type (Auto, XPS, OpenXPS or PCLXL), read from and written back
 * to the private print ticket feature JobOutputDocumentType. Initialization loads the full option
 * list and the current selection through the base class. It then builds a second list holding only
 * Auto plus the options whose page description language msoContainer reports as supported. The
 * selection property routes changes through the base HandleValue and the list setter through
 * HandleList. SaveState, RestoreState and WriteToPrintTicket persist, recover and emit the
 * selection. Five fixed groups of feature types go to the base constructor, but notifications from
 * them cause no action here.
 */
using System.Collections.Generic;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Features.ViewModel
{
    #region OutputDocumentTypeViewModel
    /// <summary>
    /// The base class FeatureViewModelWithPTPCFeature owns the shared state used below, including
    /// msoContainer, featureFromCap, featureFromTicket and _IsModified.
    /// </summary>
    public class OutputDocumentTypeViewModel : FeatureViewModelWithPTPCFeature
    {
        #region type declarations and constants
        /// <summary>
        /// WriteToPrintTicket writes these member names as the option name. XPS, OpenXPS and PCLXL
        /// are each tied to a PDL identifier in the support filter.
        /// </summary>
        public enum OutputDocumentTypeValue { Auto, XPS, OpenXPS, PCLXL };

        /// <summary>
        /// Single value identifier handed to HandleValue, HandleList and the restore helper.
        /// </summary>
        public enum FVMValue
        {
            OutputDocumentType
        }

        /// <summary>
        /// Feature name and namespace URI as one row, passed to GetPTPCFeatureProperties.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
            {
                { "JobOutputDocumentType", UriString.kxPrivate }
            };
        /// <summary>
        /// Name handed to the base constructor for this view model.
        /// </summary>
        protected const string viewModelName = "OutputDocumentTypeViewModel";

        /// <summary>
        /// First of five feature type groups passed in order to the base constructor.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 =
        {
            FeatureType.FeatureTypeSecurePrint,
            FeatureType.FeatureTypeDataEncryption,
            FeatureType.FeatureTypeAuthentication,
            FeatureType.FeatureTypeNamedSettings,
            FeatureType.FeatureTypeJobLog,
            FeatureType.FeatureTypeJobSettings,
            FeatureType.FeatureTypeStapling,
            FeatureType.FeatureTypeStamp,
            FeatureType.FeatureTypeErase,
            FeatureType.FeatureTypeSaveAndPrint,
            FeatureType.FeatureTypeOutputDocumentType,
            FeatureType.FeatureTypeHoldAll,
            FeatureType.FeatureTypePunch,
            FeatureType.FeatureTypeFold,
            FeatureType.FeatureTypeBooklet,
            FeatureType.FeatureTypeOutputTray,
            FeatureType.FeatureTypeOutputTrayBin,
            FeatureType.FeatureTypeOutputTrayBinA,
            FeatureType.FeatureTypeOutputTrayBinB,
            FeatureType.FeatureTypeOutputTrayBinC,
            FeatureType.FeatureTypeOutputTrayBinD,
            FeatureType.FeatureTypeOutputTrayBinE,
            FeatureType.FeatureTypeOutputTrayBinStaple,
            FeatureType.FeatureTypeOutputSeparationPlate,
            FeatureType.FeatureTypeOutputSeparationType,
            FeatureType.FeatureTypeOutputSeparationInsert,
            FeatureType.FeatureTypeOutputSeparationUntilBlank,
            FeatureType.FeatureTypeOutputSeparationPrint,
            FeatureType.FeatureTypeOutputSeparationPage,
            FeatureType.FeatureTypeOutputSeparationPageX,
            FeatureType.FeatureTypeOutputGroup,
            FeatureType.FeatureTypeOutputSeparationOffset,
            FeatureType.FeatureTypeOutputSeparationOrientation,
            FeatureType.FeatureTypeOutputSeparationStack,
            FeatureType.FeatureTypeOutputSeparationSheetsPerSet,
            FeatureType.FeatureTypeUserAccount,
            FeatureType.FeatureTypeOutputTrayMode,
            FeatureType.FeatureTypeOutputMailbox,
            FeatureType.FeatureTypeOutputMailboxUserB0,
            FeatureType.FeatureTypeOutputMailboxUserB1,
            FeatureType.FeatureTypeOutputMailboxUserB2,
            FeatureType.FeatureTypeOutputMailboxUserB3,
            FeatureType.FeatureTypeOutputMailboxUserB4,
            FeatureType.FeatureTypeOutputMailboxUserB5,
            FeatureType.FeatureTypeOutputMailboxUserB6,
            FeatureType.FeatureTypeOutputMailboxUserB7,
            FeatureType.FeatureTypeOutputMailboxUserB8,
            FeatureType.FeatureTypeOutputMailboxUserB9,
            FeatureType.FeatureTypeOutputMailboxUserB10,
            FeatureType.FeatureTypeOutputMailboxUserB11,
            FeatureType.FeatureTypeOutputMailboxUserB12,
            FeatureType.FeatureTypeOutputMailboxUserB13,
            FeatureType.FeatureTypeOutputMailboxUserB14,
            FeatureType.FeatureTypeOutputMailboxUserB15,
            FeatureType.FeatureTypeOutputMailboxUserC0,
            FeatureType.FeatureTypeOutputMailboxUserC1,
            FeatureType.FeatureTypeOutputMailboxUserC2,
            FeatureType.FeatureTypeOutputMailboxUserC3,
            FeatureType.FeatureTypeOutputMailboxUserC4,
            FeatureType.FeatureTypeOutputMailboxUserC5,
            FeatureType.FeatureTypeOutputMailboxUserC6,
            FeatureType.FeatureTypeOutputMailboxUserC7,
            FeatureType.FeatureTypeOutputMailboxUserC8,
            FeatureType.FeatureTypeOutputMailboxUserC9,
            FeatureType.FeatureTypeOutputMailboxUserC10,
            FeatureType.FeatureTypeOutputMailboxUserC11,
            FeatureType.FeatureTypeOutputMailboxUserC12,
            FeatureType.FeatureTypeOutputMailboxUserC13,
            FeatureType.FeatureTypeOutputMailboxUserC14,
            FeatureType.FeatureTypeOutputMailboxUserC15,
            FeatureType.FeatureTypeOutputMailboxUserC16,
            FeatureType.FeatureTypeOutputMailboxUserC17,
            FeatureType.FeatureTypeOutputMailboxUserC18,
            FeatureType.FeatureTypeOutputMailboxUserC19,
            FeatureType.FeatureTypeOutputMailboxUserC20,
            FeatureType.FeatureTypeOutputMailboxUserC21,
            FeatureType.FeatureTypeOutputMailboxUserC22,
            FeatureType.FeatureTypeOutputMailboxUserC23,
            FeatureType.FeatureTypeOutputMailboxUserC24,
            FeatureType.FeatureTypeOutputMailboxUserC25,
            FeatureType.FeatureTypeOutputMailboxUserC26,
            FeatureType.FeatureTypeOutputMailboxUserC27,
            FeatureType.FeatureTypeOutputMailboxUserC28,
            FeatureType.FeatureTypeOutputMailboxUserC29,
            FeatureType.FeatureTypeOutputMailboxUserC30,
            FeatureType.FeatureTypeOutputMailboxUserC31,
            FeatureType.FeatureTypeOutputMailboxUserC32,
            FeatureType.FeatureTypeOutputMailboxUserC33,
            FeatureType.FeatureTypeOutputMailboxUserC34,
            FeatureType.FeatureTypeOutputMailboxUserC35,
            FeatureType.FeatureTypeOutputMailboxUserC36,
            FeatureType.FeatureTypeOutputMailboxUserC37,
            FeatureType.FeatureTypeOutputMailboxUserC38,
            FeatureType.FeatureTypeOutputMailboxUserC39,
            FeatureType.FeatureTypeOutputMailboxUserC40,
            FeatureType.FeatureTypeOutputMailboxUserC41,
            FeatureType.FeatureTypeOutputMailboxUserC42,
            FeatureType.FeatureTypeOutputMailboxUserC43,
            FeatureType.FeatureTypeOutputMailboxUserC44,
            FeatureType.FeatureTypeOutputMailboxUserC45,
            FeatureType.FeatureTypeOutputMailboxUserC46,
            FeatureType.FeatureTypeOutputMailboxUserC47,
            FeatureType.FeatureTypeOutputMailboxUserC48,
            FeatureType.FeatureTypeOutputMailboxUserC49,
            FeatureType.FeatureTypeOutputMailboxUserC50,
            FeatureType.FeatureTypeOutputMailboxUserC51,
            FeatureType.FeatureTypeOutputMailboxUserC52,
            FeatureType.FeatureTypeOutputMailboxUserC53,
            FeatureType.FeatureTypeOutputMailboxUserC54,
            FeatureType.FeatureTypeOutputMailboxUserC55,
            FeatureType.FeatureTypeOutputMailboxUserC56,
            FeatureType.FeatureTypeOutputMailboxUserC57,
            FeatureType.FeatureTypeOutputMailboxUserC58,
            FeatureType.FeatureTypeOutputMailboxUserC59,
            FeatureType.FeatureTypeOutputMailboxUserC60,
            FeatureType.FeatureTypeOutputMailboxUserC61,
            FeatureType.FeatureTypeOutputMailboxUserC62,
            FeatureType.FeatureTypeOutputMailboxUserC63,
            FeatureType.FeatureTypeOutputMailboxUserC64,
            FeatureType.FeatureTypeOutputMailboxUserC65,
            FeatureType.FeatureTypeOutputMailboxUserC66,
            FeatureType.FeatureTypeOutputMailboxUserC67,
            FeatureType.FeatureTypeOutputMailboxUserC68,
            FeatureType.FeatureTypeOutputMailboxUserC69,
            FeatureType.FeatureTypeOutputMailboxUserC70,
            FeatureType.FeatureTypeOutputMailboxUserC71,
            FeatureType.FeatureTypeOutputMailboxUserC72,
            FeatureType.FeatureTypeOutputMailboxUserC73,
            FeatureType.FeatureTypeOutputMailboxUserC74,
            FeatureType.FeatureTypeOutputMailboxUserC75,
            FeatureType.FeatureTypeOutputMailboxUserC76,
            FeatureType.FeatureTypeOutputMailboxUserC77,
            FeatureType.FeatureTypeOutputMailboxUserC78,
            FeatureType.FeatureTypeOutputMailboxUserC79,
            FeatureType.FeatureTypeOutputMailboxUserC80,
            FeatureType.FeatureTypeOutputMailboxUserC81,
            FeatureType.FeatureTypeOutputMailboxUserC82,
            FeatureType.FeatureTypeOutputMailboxUserC83,
            FeatureType.FeatureTypeOutputMailboxUserC84,
            FeatureType.FeatureTypeOutputMailboxUserC85,
            FeatureType.FeatureTypeOutputMailboxUserC86,
            FeatureType.FeatureTypeOutputMailboxUserC87,
            FeatureType.FeatureTypeOutputMailboxUserC88,
            FeatureType.FeatureTypeOutputMailboxUserC89,
            FeatureType.FeatureTypeOutputMailboxUserC90,
            FeatureType.FeatureTypeOutputMailboxUserC91,
            FeatureType.FeatureTypeOutputMailboxUserC92,
            FeatureType.FeatureTypeOutputMailboxUserC93,
            FeatureType.FeatureTypeOutputMailboxUserC94,
            FeatureType.FeatureTypeOutputMailboxUserC95,
            FeatureType.FeatureTypeOutputMailboxUserC96,
            FeatureType.FeatureTypeOutputMailboxUserC97,
            FeatureType.FeatureTypeOutputMailboxUserC98,
            FeatureType.FeatureTypeOutputMailboxUserC99,
            FeatureType.FeatureTypeOutputMailboxUserInterruptive,
            FeatureType.FeatureTypeOutputMailboxUserNonsorting,
            FeatureType.FeatureTypeOutputMailboxBulkUserA0,
            FeatureType.FeatureTypeOutputMailboxBulkUserA1,
            FeatureType.FeatureTypeOutputMailboxBulkUserA2,
            FeatureType.FeatureTypeOutputMailboxBulkUserA3,
            FeatureType.FeatureTypeOutputMailboxBulkUserA4,
            FeatureType.FeatureTypeOutputMailboxBulkUserA5,
            FeatureType.FeatureTypeOutputMailboxBulkUserA6,
            FeatureType.FeatureTypeOutputMailboxBulkUserA7,
            FeatureType.FeatureTypeOutputMailboxBulkUserA8,
            FeatureType.FeatureTypeOutputMailboxBulkUserA9,
    };

        /// <summary>
        /// Second group: media feature types.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority2 =
        {
            FeatureType.FeatureTypeMedia,
            FeatureType.FeatureTypeMediaSaddle,
            FeatureType.FeatureTypeMediaInputTray,
            FeatureType.FeatureTypeMediaFinisherTray,
    };

        /// <summary>
        /// Third group: media quality and UI.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 =
            {
            FeatureType.FeatureTypeMediaQuality,
            FeatureType.FeatureTypeUI,
    };

        /// <summary>
        /// Fourth group: duplex, binding, cover, page and layout feature types.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority4 =
        {
            FeatureType.FeatureTypeDuplex,
            FeatureType.FeatureTypeDuplexType,
            FeatureType.FeatureTypeBinding,
            FeatureType.FeatureTypeCover,
            FeatureType.FeatureTypeCoverFrontInsert,
            FeatureType.FeatureTypeCoverFrontInsertAttribute,
            FeatureType.FeatureTypeCoverBackInsert,
            FeatureType.FeatureTypeCoverBackInsertAttribute,
            FeatureType.FeatureTypePageMulti,
            FeatureType.FeatureTypePageMultiOrderControl,
            FeatureType.FeatureTypePageMultiPageBorder,
            FeatureType.FeatureTypePage,
            FeatureType.FeatureTypePageFormat,
            FeatureType.FeatureTypePageBackground,
            FeatureType.FeatureTypePageChapter,
            FeatureType.FeatureTypePageTOC,
            FeatureType.FeatureTypePageList,
            FeatureType.FeatureTypePageIndex,
            FeatureType.FeatureTypeLayout,
    };

        /// <summary>
        /// Fifth group: color and render information.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority5 =
        {
            FeatureType.FeatureTypeColor,
            FeatureType.FeatureTypeRenderInfo
    };
        #endregion

        #region properties and members
        // fvmOutputDocumentTypeProperty
        private FListElement<OutputDocumentTypeValue> _OutputDocumentType;
        /// <summary>
        /// Property name of the selection; it is given to HandleValue, HandleList and the save and
        /// restore helpers.
        /// </summary>
        protected const string OutputDocumentTypeProperty = "OutputDocumentType";
        // fvmOutputDocumentTypeListProperty
        private List<FListElement<OutputDocumentTypeValue>> _OutputDocumentTypeList;
        /// <summary>
        /// Property name of the full option list, passed to HandleValue and HandleList.
        /// </summary>
        protected const string OutputDocumentTypeListProperty = "OutputDocumentTypeList";
        // modelSupportedOutputDocumentTypeListProperty
        private List<FListElement<OutputDocumentTypeValue>> _ModelSupportedOutputDocumentTypeList;
        /// <summary>
        /// Names the device-filtered list built during initialization.
        /// </summary>
        protected const string ModelSupportedOutputDocumentTypeListProperty = "ModelSupportedOutputDocumentTypeList";

        protected PSParameterDef paramFromCap = null;
        protected PSParameterInit paramFromTicket = null;
        #endregion
        #region constructor
        /// <summary>
        /// Empty Constructor for PresentationFramework.dll framework Msg: Cannot specify a constructor arguments
        /// </summary>
        public OutputDocumentTypeViewModel()
        {
        }
        /// <summary>
        /// Passes the five priority groups to the base in fixed order; the data itself comes from
        /// InitializeDataFromPrintTicketPrintCapabilities.
        /// </summary>
        public OutputDocumentTypeViewModel(FeatureType featureType,
                         ConstraintManager constraintManager,
                         ViewModelContainer viewModelContainer,
                         HelperContainer helperContainer)
            : base(viewModelName,
              featureType,
              constraintManager,
              viewModelContainer,
              helperContainer,
              featureTypeSubscriptionPriority1,
              featureTypeSubscriptionPriority2,
              featureTypeSubscriptionPriority3,
              featureTypeSubscriptionPriority4,
              featureTypeSubscriptionPriority5)
        {
        }
        #endregion

        #region methods

        /// <summary>
        /// InitializeDataFromPrintTicketPrintCapabilities()
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Reads the feature through the base helper and writes the selection and full list
            // fields directly, without going through the property setters.
            if (GetPTPCFeatureProperties<OutputDocumentTypeValue>(null,
                                                          null,
                                                          vmPTPCFeatureName,
                                                          ref vmPTPCNameUsed,
                                                          ref vmPTPCUriUsed,
                                                          ref featureFromCap,
                                                          ref featureFromTicket,
                                                          ref _OutputDocumentType,
                                                          out _OutputDocumentTypeList)
                 != ErrStatus.STATUS_OK)
            {
                // On failure the method returns before the filtered list is built, so
                // ModelSupportedOutputDocumentTypeList keeps whatever it held before, which is
                // null on a first call.
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            //Filter out OutputDocumentTypes that are not supported by the device
            _ModelSupportedOutputDocumentTypeList = new List<FListElement<OutputDocumentTypeValue>>();
            // Reused as the out target of every support query. Each query overwrites it before it
            // is tested, and the && chain reads it only after the query returned STATUS_OK.
            bool isPdlSupported = false;
            // Keeps the order of the full list. Example: a full list of Auto, XPS, OpenXPS, PCLXL
            // on a device reporting XPS and PCLXL support but not OpenXPS gives Auto, XPS, PCLXL.
            foreach (FListElement<OutputDocumentTypeValue> option in _OutputDocumentTypeList)
            {
                // Null entries are skipped rather than dereferenced.
                if(option == null)
                {continue;}
                // Auto is added without any device query.
                if(option.enumType == OutputDocumentTypeValue.Auto)
                {
                    _ModelSupportedOutputDocumentTypeList.Add(option);
                }
                else if ( option.enumType == OutputDocumentTypeValue.XPS &&
                        msoContainer.GetIsPDLSupported(PdlId.PD_PDL_ID_XPS, out isPdlSupported) == ErrStatus.STATUS_OK &&
                        isPdlSupported)
                {
                    // Reached only when the option is XPS, its query succeeds and it reports
                    // support. A query that fails drops the option just as an unsupported one
                    // does, and thanks to short-circuiting no query is made for options of other
                    // types.
                    _ModelSupportedOutputDocumentTypeList.Add(option);
                }
                else if ( option.enumType == OutputDocumentTypeValue.OpenXPS &&
                        msoContainer.GetIsPDLSupported(PdlId.PD_PDL_ID_OPENXPS, out isPdlSupported) == ErrStatus.STATUS_OK &&
                        isPdlSupported)
                {
                    // OpenXPS is checked under its own PDL identifier, separately from XPS.
                    _ModelSupportedOutputDocumentTypeList.Add(option);
                }
                else if(option.enumType == OutputDocumentTypeValue.PCLXL &&
                        msoContainer.GetIsPDLSupported(PdlId.PD_PDL_ID_XL, out isPdlSupported) == ErrStatus.STATUS_OK &&
                        isPdlSupported)
                {
                    // PCLXL is checked against the PDL identifier PD_PDL_ID_XL.
                    _ModelSupportedOutputDocumentTypeList.Add(option);
                }
            }
            // The full list and the current selection stay as read; only the separate
            // model-supported list is narrowed.
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// SaveState(propertyStorage)
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Stores the selection and its list under the OutputDocumentType property name.
            HandleSaveStateFeatureType(
                _OutputDocumentType, _OutputDocumentTypeList,
                        OutputDocumentTypeProperty,
                        propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// RestoreState(propertyStorage, type)
        /// </summary>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // This restore overload receives no default value and no extra property names, only
            // the selection, list, property name, identifier, restore type and storage.
            HandleRestoreStateFeatureType<OutputDocumentTypeValue, FVMValue>(
                ref _OutputDocumentType,
                        _OutputDocumentTypeList,
                        OutputDocumentTypeProperty,
                        FVMValue.OutputDocumentType,
                        type,
                        propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// FeatureChangeNotificationReceiver()
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(
             FeatureType featureType,
             FeatureViewModel feature, params object[] args)
        {
            // Notifications from the subscribed feature types do not change this setting.
            return ErrStatus.STATUS_OK;
        }

       
        /// <summary>
        /// This will write the settings back to the PTPC data.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            // Writes the selected enum name, for example OpenXPS, as the option under the private
            // namespace. The selection must be set, because its enumType is read directly.
            return SetPTPCFeatureOption(UriString.kxPrivate,
                this._OutputDocumentType.enumType.ToString(),
                featureFromCap,
                featureFromTicket);
        }
        #endregion

        /// <summary>
        /// The attribute tags this property for analytics with the Feature member type.
        /// </summary>
        [AnalyticsMember(AnalyticsMemberType.Feature)]
        public FListElement<OutputDocumentTypeValue> OutputDocumentType
        {
            get
            {
                return _OutputDocumentType;
            }
            set
            {
                // Null assignments are ignored, so a binding that clears its selection leaves the
                // current option in place.
                if (value != null)
                {
                    HandleValue(ref _OutputDocumentType,
                                ref _OutputDocumentTypeList,
                                OutputDocumentTypeProperty,
                                OutputDocumentTypeListProperty,
                                FVMValue.OutputDocumentType,
                                value);
                }
            }
        }
        /// <summary>
        /// Full option list as read from capabilities and ticket, before the device filter is
        /// applied.
        /// </summary>
        public List<FListElement<OutputDocumentTypeValue>> OutputDocumentTypeList
        {
            get
            {
                return _OutputDocumentTypeList;
            }
            protected set
            {
                // This HandleList overload also receives the base _IsModified field by reference,
                // so the base helper can update the modified flag along with the list and
                // selection.
                HandleList(ref _OutputDocumentType,
                           ref _OutputDocumentTypeList,
                           OutputDocumentTypeProperty,
                           OutputDocumentTypeListProperty,
                           ref _IsModified,
                           FVMValue.OutputDocumentType,
                           value);
            }
        }


        /// <summary>
        /// Read-only access to the device-filtered list. It is null until the first successful
        /// feature read, and each successful initialization replaces it with a new list.
        /// </summary>
        public List<FListElement<OutputDocumentTypeValue>> ModelSupportedOutputDocumentTypeList
        {
            get
            {
                return _ModelSupportedOutputDocumentTypeList;
            }
        }

    }
    #endregion
}
