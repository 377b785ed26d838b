/*
 * Holds the job's save-and-print mode (Print, Save or SaveAndPrint) together with three settings
 * that matter only when saving: file or folder target, target path, and naming mode.
 * Initialization reads the mode as a print ticket feature and the three settings as separate
 * parameters in the private namespace. It decodes the path from Base64 and forces Folder and an
 * empty path in Print mode. WriteToPrintTicket validates a folder path first, then writes the mode
 * and removes all three parameters; for any saving mode it adds them back from the current fields.
 * Switching to Print resets the three settings through their own setters, each of which marks the
 * view model modified and broadcasts its change.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Features.ViewModel;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Features.ViewModel
{
    #region SaveAndPrintViewModel
    /// <summary>
    /// kxPTPCHelper, featureFromCap, featureFromTicket, IsModified, FeatureVMFeatureType and
    /// FeatureChangeNotificationSend all come from the base class.
    /// </summary>
    public class SaveAndPrintViewModel : FeatureViewModelWithPTPCFeature
    {
        #region type declarations and constants
        /// <summary>
        /// Member names are written as the feature option. In Print mode, WriteToPrintTicket leaves
        /// none of the save parameters in the ticket.
        /// </summary>
        public enum SaveAndPrintValue { Print, Save, SaveAndPrint };
        /// <summary>
        /// Parsed from and written to the JobSavePathType parameter by member name.
        /// </summary>
        public enum SavePathTypeValue { File, Folder };
        /// <summary>
        /// Parsed from and written to the JobSaveNamingMode parameter by member name.
        /// </summary>
        public enum NamingModeValue { None, AppendDateTime };

        /// <summary>
        /// SaveAndPrint goes to HandleValue and the restore helper; the other three identifiers
        /// accompany FeatureChangeNotificationSend in their setters.
        /// </summary>
        public enum FVMValue
        {
            SaveAndPrint, SavePathType, SavePath, NamingMode
        }

        /// <summary>
        /// Feature table for the mode itself, read by GetPTPCFeatureProperties.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,]
            {
                { "JobSaveAndPrint", UriString.kxPrivate }
            };
        /// <summary>
        /// All parameter tables share one layout: [0, 0] is the parameter name and [0, 1] its
        /// namespace URI, as WriteToPrintTicket indexes them.
        /// </summary>
        protected string[,] vmPTPCSavePathTypeParameterName = new string[,]
            {
                { "JobSavePathType", UriString.kxPrivate }
            };
        /// <summary>
        /// Path parameter; its value in the ticket is Base64 text, decoded on read and encoded on
        /// write.
        /// </summary>
        protected string[,] vmPTPCSavePathParameterName = new string[,]
            {
                { "JobSavePath", UriString.kxPrivate }
            };
        /// <summary>
        /// Naming mode parameter, stored by enum member name.
        /// </summary>
        protected string[,] vmPTPCNamingModeParameterName = new string[,]
            {
                { "JobSaveNamingMode", UriString.kxPrivate }
            };
        /// <summary>
        /// Name handed to the base constructor for this view model.
        /// </summary>
        protected const string viewModelName = "SaveAndPrintViewModel";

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
        // fvmSaveAndPrintProperty
        private FListElement<SaveAndPrintValue> _SaveAndPrint;
        /// <summary>
        /// Property name of the mode, used with HandleValue, HandleList and the save and restore
        /// helpers.
        /// </summary>
        protected const string SaveAndPrintProperty = "SaveAndPrint";
        // fvmSaveAndPrintListProperty
        private List<FListElement<SaveAndPrintValue>> _SaveAndPrintList;
        /// <summary>
        /// Property name of the mode's option list.
        /// </summary>
        protected const string SaveAndPrintListProperty = "SaveAndPrintList";
        /// <summary>
        /// A plain enum value rather than a list element, so it is saved and restored as a single
        /// property.
        /// </summary>
        private SavePathTypeValue _SavePathType;
        protected const string SavePathTypeProperty = "SavePathType";
        /// <summary>
        /// Decoded path text; it is empty after initialization whenever the mode is Print.
        /// </summary>
        private string _SavePath;
        protected const string SavePathProperty = "SavePath";
        /// <summary>
        /// Naming mode taken from the ticket; unlike the other two settings, it is not forced in
        /// Print mode during initialization.
        /// </summary>
        private NamingModeValue _NamingMode;
        protected const string NamingModeProperty = "NamingMode";

        /// <summary>
        /// Passed by reference to every parameter read, so after initialization they hold whatever
        /// the last read left in them.
        /// </summary>
        protected PSParameterDef paramFromCap = null;
        protected PSParameterInit paramFromTicket = null;
        #endregion
        #region constructor
        /// <summary>
        /// Passes the five priority groups to the base in fixed order; all values are filled later
        /// by InitializeDataFromPrintTicketPrintCapabilities.
        /// </summary>
        public SaveAndPrintViewModel(FeatureType featureType,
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
        /// Reads the mode first, then the parameters in the order path type, path, naming mode. The
        /// first failing read ends the method with STATUS_NOT_AVAILABLE, leaving the fields after
        /// it at their previous values. Example: if the path read fails, _SavePath has already been
        /// reset to empty and _NamingMode is left untouched.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            if (GetPTPCFeatureProperties<SaveAndPrintValue>(null,
                                                            null,
                                                            vmPTPCFeatureName,
                                                            ref vmPTPCNameUsed,
                                                            ref vmPTPCUriUsed,
                                                            ref featureFromCap,
                                                            ref featureFromTicket,
                                                            ref _SaveAndPrint,
                                                            out _SaveAndPrintList)
                   != ErrStatus.STATUS_OK)
            {
                // Without the mode feature, none of the parameters are read.
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            // parameterConstraint and priority are shared by reference across all three parameter
            // reads.
            int parameterConstraint = 0;

            //SavePathType
            string savePathTypeStr = SavePathTypeValue.Folder.ToString();
            int priority = 0;
            // savePathTypeStr enters the read with Folder as its starting text and is passed by
            // reference, so the helper can replace that text.
            if (GetPTPCParameterInitString(null, vmPTPCSavePathTypeParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref savePathTypeStr, ref parameterConstraint, ref priority) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            // In Print mode the ticket's value is ignored and Folder is used, which matches what
            // the SaveAndPrint setter resets to.
            if(_SaveAndPrint.enumType == SaveAndPrintValue.Print)
            {
                _SavePathType = SavePathTypeValue.Folder;
            }
            else
            {
                // Converts the text to the enum; for example, the text File gives
                // SavePathTypeValue.File.
                _SavePathType = EnumUtil.ParseEnum<SavePathTypeValue>(savePathTypeStr);
            }

            //SavePath
            string savePath = string.Empty;
            // Reset before the read, so the field is empty even if the read below fails.
            _SavePath = string.Empty;
            if (GetPTPCParameterInitString(null, vmPTPCSavePathParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref savePath, ref parameterConstraint, ref priority) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            // Print mode keeps the path empty whatever the ticket holds.
            if (_SaveAndPrint.enumType == SaveAndPrintValue.Print)
            {
                _SavePath = string.Empty;
            }
            else
            {
                // The ticket stores the path as Base64; this decode is the counterpart of
                // ConvertStringBytesToBase64 in WriteToPrintTicket.
                StringEncoding.ConvertBase64ToStringBytes(savePath, out _SavePath);
            }

            //NamingMode
            string namingMode = NamingModeValue.None.ToString();
            // Naming mode is read with None as its starting text.
            if (GetPTPCParameterInitString(null, vmPTPCNamingModeParameterName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket, ref namingMode, ref parameterConstraint, ref priority) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            // Parsed even in Print mode, so a naming mode stored in the ticket survives
            // initialization.
            _NamingMode = EnumUtil.ParseEnum<NamingModeValue>(namingMode);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // The mode is saved through the feature helper with its list; the three settings are
            // saved as plain properties, each under its own property name.
            HandleSaveStateFeatureType(_SaveAndPrint, _SaveAndPrintList, SaveAndPrintProperty, propertyStorage);
            HandleSaveProperty(_SavePathType, SavePathTypeProperty, propertyStorage);
            HandleSaveProperty(_SavePath, SavePathProperty, propertyStorage);
            HandleSaveProperty(_NamingMode, NamingModeProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Restores the mode through the feature helper before the three settings.
            HandleRestoreStateFeatureType<SaveAndPrintValue, FVMValue>(ref _SaveAndPrint,
                                                                    _SaveAndPrintList,
                                                                    SaveAndPrintProperty,
                                                                    FVMValue.SaveAndPrint,
                                                                    type,
                                                                    propertyStorage);
            // The settings are written directly by reference, bypassing the property setters
            // below, so their IsModified and notification steps do not run from here.
            HandleRestoreProperty(ref _SavePathType, SavePathTypeProperty, propertyStorage);
            HandleRestoreProperty(ref _SavePath, SavePathProperty, propertyStorage);
            HandleRestoreProperty(ref _NamingMode, NamingModeProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType,
                                                                       FeatureViewModel feature,
                                                                       params object[] args)
        {
            // Notifications from the subscribed feature types do not change these settings.
            return ErrStatus.STATUS_OK;
        }

       
        /// <summary>
        /// Returns the status of the feature option write, or, for a saving mode, of the last
        /// parameter addition attempted.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus status = ErrStatus.STATUS_OK;
            // An invalid folder setting is never written; the else branch writes Print instead.
            if (IsSettingValid())
            {
                status = SetPTPCFeatureOption(UriString.kxPrivate,
                                      this._SaveAndPrint.enumType.ToString(),
                                      featureFromCap,
                                      featureFromTicket);

                // All three parameters are removed before anything is added, so parameters from an
                // earlier ticket never survive; in Print mode they stay removed.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCSavePathTypeParameterName[0, 0],
                                                                vmPTPCSavePathTypeParameterName[0, 1]);
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCSavePathParameterName[0, 0],
                                                                vmPTPCSavePathParameterName[0, 1]);
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCNamingModeParameterName[0, 0],
                                                                vmPTPCNamingModeParameterName[0, 1]);
                // Only saving modes get the parameters back.
                if (_SaveAndPrint.enumType != SaveAndPrintValue.Print)
                {
                    // Each addition runs only if everything before it succeeded, and the first is
                    // gated by the feature option write. One failure skips the remaining
                    // parameters, and its status is returned.
                    if (status == ErrStatus.STATUS_OK)
                    {
                        PSParameterInit newSavePathType = kxPTPCHelper.CreateNewParameterInit(vmPTPCSavePathTypeParameterName[0, 0],
                                                                                              vmPTPCSavePathTypeParameterName[0, 1],
                                                                                              ValueString.stringVal);
                        // Stored by enum member name, for example Folder.
                        newSavePathType.Value = _SavePathType.ToString();
                        status = kxPTPCHelper.AddNewParameterInitToPrintTicket(newSavePathType);
                    }
                    if (status == ErrStatus.STATUS_OK)
                    {
                        PSParameterInit newSavePath = kxPTPCHelper.CreateNewParameterInit(vmPTPCSavePathParameterName[0, 0],
                                                                                              vmPTPCSavePathParameterName[0, 1],
                                                                                              ValueString.stringVal);
                        string encodingParam = null;
                        // Encoded to Base64 before storing, the inverse of the decode during
                        // initialization.
                        StringEncoding.ConvertStringBytesToBase64(_SavePath.ToString(), out encodingParam);
                        newSavePath.Value = encodingParam;
                        status = kxPTPCHelper.AddNewParameterInitToPrintTicket(newSavePath);
                    }
                    if (status == ErrStatus.STATUS_OK)
                    {
                        PSParameterInit newNamingMode = kxPTPCHelper.CreateNewParameterInit(vmPTPCNamingModeParameterName[0, 0],
                                                                                              vmPTPCNamingModeParameterName[0, 1],
                                                                                              ValueString.stringVal);
                        // Stored by enum member name, for example AppendDateTime.
                        newNamingMode.Value = _NamingMode.ToString();
                        status = kxPTPCHelper.AddNewParameterInitToPrintTicket(newNamingMode);
                    }
                }
            }
            else
            {
                // Writes Print to the ticket while leaving _SaveAndPrint and the three settings
                // unchanged. Example: mode Save, type Folder and a path of only spaces fails
                // IsSettingValid, so the ticket gets Print and no save parameters.
                status = SetPTPCFeatureOption(UriString.kxPrivate,
                                      SaveAndPrintValue.Print.ToString(),
                                      featureFromCap,
                                      featureFromTicket);

                // Same removal as in the valid branch; nothing is added back.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCSavePathTypeParameterName[0, 0],
                                                                vmPTPCSavePathTypeParameterName[0, 1]);
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCSavePathParameterName[0, 0],
                                                                vmPTPCSavePathParameterName[0, 1]);
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCNamingModeParameterName[0, 0],
                                                                vmPTPCNamingModeParameterName[0, 1]);
            }
            return status;
        }

        /// <summary>
        /// Rejects exactly one case: a saving mode with path type Folder whose path is null, empty,
        /// all whitespace, or contains a character from Path.GetInvalidPathChars. File targets and
        /// Print mode always pass.
        /// </summary>
        bool IsSettingValid()
        {
            if( _SaveAndPrint != null &&
                _SaveAndPrint.enumType != SaveAndPrintValue.Print &&
                SavePathType == SavePathTypeValue.Folder)
            {
                // IndexOfAny returns -1 when none of the characters occurs, so any higher index
                // means an invalid character was found.
                if (String.IsNullOrWhiteSpace(_SavePath) || _SavePath.IndexOfAny(System.IO.Path.GetInvalidPathChars()) > -1)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Bindable mode selection; only this setter resets the save settings.
        /// </summary>
        public FListElement<SaveAndPrintValue> SaveAndPrint
        {
            get
            {
                return _SaveAndPrint;
            }
            set
            {
                // Null assignments are ignored.
                if (value != null)
                {
                    // Switching to Print clears the save settings through their public setters, so
                    // each one that actually changes marks the view model modified and sends its
                    // own notification. All of this happens before HandleValue updates the
                    // selection, so receivers of those notifications still see the previous mode.
                    if(value.enumType == SaveAndPrintValue.Print)
                    {
                        SavePath = string.Empty; // reset save path to empty
                        SavePathType = SavePathTypeValue.Folder; // reset save path type to folder
                        NamingMode = NamingModeValue.None; // reset naming mode to none
                    }
                    // The new element then goes to HandleValue with the field, list, both property
                    // names and the SaveAndPrint identifier.
                    HandleValue(ref _SaveAndPrint,
                                ref _SaveAndPrintList,
                                SaveAndPrintProperty,
                                SaveAndPrintListProperty,
                                FVMValue.SaveAndPrint,
                                value);
                }
            }
        }
        
        /// <summary>
        /// Mode option list as read from capabilities and ticket.
        /// </summary>
        public List<FListElement<SaveAndPrintValue>> SaveAndPrintList
        {
            get
            {
                return _SaveAndPrintList;
            }
            protected set
            {
                // This HandleList overload also receives the base _IsModified field by reference,
                // along with the selection and list.
                HandleList(ref _SaveAndPrint,
                           ref _SaveAndPrintList,
                           SaveAndPrintProperty,
                           SaveAndPrintListProperty,
                           ref _IsModified,
                           FVMValue.SaveAndPrint,
                           value);
            }
        }

        /// <summary>
        /// File or folder target; only a saving mode writes it to the ticket.
        /// </summary>
        public SavePathTypeValue SavePathType
        {
            get
            {
                return _SavePathType;
            }
            set
            {
                // Equal values do nothing, so assigning the current type neither marks the view
                // model modified nor notifies anyone.
                if (_SavePathType != value)
                {
                    _SavePathType = value;
                    // Marks unsaved changes, then notifies bindings and sends a feature change
                    // tagged FVMValue.SavePathType carrying the new value.
                    IsModified = true;

                    NotifyPropertyChange(SavePathTypeProperty);
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.SavePathType, _SavePathType);
                }
            }
        }

        /// <summary>
        /// Decoded target path; WriteToPrintTicket encodes it to Base64 before writing.
        /// </summary>
        public string SavePath
        {
            get
            {
                return _SavePath;
            }
            set
            {
                // String inequality compares by value, so assigning an identical path does
                // nothing; null and empty count as different values.
                if (_SavePath != value)
                {
                    _SavePath = value;
                    IsModified = true;

                    NotifyPropertyChange(SavePathProperty);
                    // Other view models receive the decoded path text, not its Base64 form.
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.SavePath, _SavePath);
                }
            }
        }

        /// <summary>
        /// Naming mode for saved output; written to the ticket only in a saving mode.
        /// </summary>
        public NamingModeValue NamingMode
        {
            get
            {
                return _NamingMode;
            }
            set
            {
                // Same change-only rule as the other two settings.
                if (_NamingMode != value)
                {
                    _NamingMode = value;
                    IsModified = true;

                    NotifyPropertyChange(NamingModeProperty);
                    // Broadcast tagged FVMValue.NamingMode with the new enum value.
                    FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.NamingMode, _NamingMode);
                }
            }
        }

    }
    #endregion
}
