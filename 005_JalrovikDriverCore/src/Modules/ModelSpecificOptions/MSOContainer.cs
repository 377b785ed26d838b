/*
 * Builds a read-only model of one printer's capabilities from two property bags and answers
 * per-setting questions against it. The constructor reads scalar flags from the driver bag and one
 * from the queue bag. It then decodes JSON lists of device options, media types, sizes, sources,
 * output bins and PDLs into wrapper objects, in an order where later objects are given the earlier
 * lists. An entry code, built either from reverse-Polish formulas or from a stored per-combination
 * entry, links installed options to sources and bins. The public query methods afterwards only
 * look values up in the finished collections.
 */
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.IO;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// Holds the decoded model-specific option data for one driver and queue, built once in the
    /// constructor and exposed through getter-only properties plus lookup methods that report
    /// results through out parameters.
    /// </summary>
    public class MSOContainer
    {
        /// <summary>
        /// Driver-level bag that supplies almost every value read here; the constructor stores it
        /// before any read and it must not be null.
        /// </summary>
        private PropertyBagHelper _DriverPropertyBag = null;
        private PropertyBagHelper _QueuePropertyBag = null;
        /// <summary>
        /// Vendor and group identifiers read from the driver bag; when both are -1 the constructor
        /// skips all loading and leaves every collection property null.
        /// </summary>
        private int _vendorId;
        private int _groupId;
        /// <summary>
        /// Extended group value and flag; the value selects per-model exceptions in the OpenXPS and
        /// booklet rules, and both feed the job storage access-code default.
        /// </summary>
        private int _extGroupIdValue;
        private bool _extGroupIdFlag;
        /// <summary>
        /// Read from the driver bag; when false, media-type duplex checks always report true and
        /// booklet sizes fall back to a fixed list of six page sizes.
        /// </summary>
        private bool SoftBookletSupport = false;
        /// <summary>
        /// C#から移行不可のストラクチャ受け取り用
        /// </summary>
        public static ErrStatus GetStructure<T1>(string property, PropertyBagHelper propertyBag, out T1 str)
               where T1 : struct
        {
            // str is default-initialised first so callers get a zeroed struct when the property is
            // missing; on failure the bag's own status is replaced by STATUS_NOT_AVAILABLE.
            str = new T1();
            ErrStatus errStatus = ErrStatus.STATUS_OK;

            byte[] src;
            errStatus = propertyBag.GetBytes(property, out src);
            if (errStatus != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            // Copies exactly Marshal.SizeOf(T1) bytes, so the stored byte array must be at least
            // that long or Marshal.Copy throws; extra trailing bytes are ignored. The copy goes
            // through unmanaged memory because PtrToStructure needs a native pointer.
            int size = Marshal.SizeOf(str);
            IntPtr dest = Marshal.AllocHGlobal(size);
            Marshal.Copy(src, 0, dest, size);
            str = (T1)Marshal.PtrToStructure(dest, str.GetType());
            Marshal.FreeHGlobal(dest);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// jsonフォーマットのストラクチャ受け取り用
        /// </summary>
        public static ErrStatus GetJsonStructure<T1>(string property, PropertyBagHelper propertyBag, out T1 str)
        {
            // Reference types such as the List results used by the constructor come back as null
            // when neither lookup succeeds.
            str = default(T1);

            byte[] src;
            // Binary form is tried first: the stored bytes are parsed directly as JSON text.
            if (propertyBag.GetBytes(property, out src) == ErrStatus.STATUS_OK)
            {
                using (var stream = new MemoryStream(src))
                {
                    var serializer = new DataContractJsonSerializer(typeof(T1));
                    stream.Position = 0;
                    str = (T1)serializer.ReadObject(stream);
                }
                return ErrStatus.STATUS_OK;
            }
            else
            {
                // Fallback: when the property is stored as a string, the string itself is treated
                // as the JSON document, not as a path to a file.
                string filepath;
                if (propertyBag.GetString(property, out filepath) == ErrStatus.STATUS_OK)
                {
                    using (var stream = new MemoryStream())
                    {
                        // StreamWriter writes UTF-8 without a byte-order mark by default, which
                        // DataContractJsonSerializer can read; Flush must come before rewinding or
                        // the stream would still be empty.
                        using (var writer = new StreamWriter(stream))
                        {
                            writer.Write(filepath);
                            writer.Flush();
                            var serializer = new DataContractJsonSerializer(typeof(T1));
                            stream.Position = 0;
                            str = (T1)serializer.ReadObject(stream);
                        }
                    }
                    return ErrStatus.STATUS_OK;
                }
            }

            return ErrStatus.STATUS_NOT_AVAILABLE;
        }


        /// <summary>
        /// These six collections are assigned together at the end of the constructor and stay null
        /// when it skips loading; the query methods below read them.
        /// </summary>
        public ReadOnlyCollection<IDeviceOption> PrintSetUp { get; private set; }
        public ReadOnlyCollection<IMediaType> MediaTypes { get; private set; }
        public ReadOnlyCollection<IMediaSize> MediaSizes { get; private set; }
        public ReadOnlyCollection<IMediaSource> MediaSources { get; private set; }
        public ReadOnlyCollection<IOutputBin> OutputBins { get; private set; }
        public ReadOnlyCollection<PdlId> SupportedPdls { get; private set; }

        /// <summary>
        /// Derived from media sources: true when at least one available source accepts custom
        /// sizes, and the min and max sizes then come from those sources only.
        /// </summary>
        public bool IsSupportCustomPaperSize { get; private set; }
        public bool IsSupportCustomEnvelopeSize { get; private set; }
        public SizeLN MinimumPaperSize { get; private set; }
        public SizeLN MaximumPaperSize { get; private set; }

        // result of getbid.(80000080H)
        public bool DisableGutterSetting { get; private set; }
        /// <summary>
        /// Each of these flags keeps its default of false or 0 when its bag entry is missing,
        /// because the constructor assigns it only on STATUS_OK.
        /// </summary>
        public bool FeedingEdgeSupport { get; private set; }
        public bool HardDiskSupport { get; private set; }
        public bool NewEMPS { get; private set; }
        public bool HardDiskStandard { get; private set; }// H-size feature
        public int RDHDDefault { get; private set; }  // H-Size feature
        public bool IsColorPrinter { get; private set; }
        public bool IsA3Machine { get; private set; }
        public bool IsPunchSupport { get; private set; }
        public bool IsPhysicalStapleSupport { get; private set; }
        public bool IsA4MachineWithFinisher { get; private set; }
        public bool IsZFoldSupported { get; private set; }
        public bool IsHalfZFoldSupported { get; private set; }
        public bool IsSupportAutoColor { get; private set; }
        public bool IsSupportTwoColor { get; private set; }
        /// <summary>
        /// Static, so every construction overwrites it and the most recently built container
        /// decides its value for all instances.
        /// </summary>
        public static bool IsJPUserLogin { get; private set; }
        public int NewResolutionGroupID { get; private set; }
        public bool IsUPD { get; private set; }
        public bool IsJobStorageAccessCodeNumericOnly { get; private set; }
        public bool IsSupportNetManager { get; private set; }
        public bool HideContinuousTone { get; private set; }
        public bool IsColorType3D { get; private set; }
        public int Select3DColor { get; private set; }
        public bool IsSupportDP { get; private set; }
        public bool IsSupportChapterPageInsert { get; private set; }
        public bool DuplexIsCass1 { get; private set; }
        /// <summary>
        /// Set in the constructor when installed options break a conflict or requirement rule and a
        /// CustomDevOption mask was used to replace their installed states.
        /// </summary>
        public bool IsKmTypeA { get; private set; }
        public bool IsConfigurationReset { get; private set; }


        // TrayA to Mailbox
        public int TrayAToMailbox { get; private set; }


        // Cost-Down拡張かどうか
        private bool LimitRC = false;
        /// <summary>
        /// Bit masks of rotatable media sizes by position in MediaSizes: Lower covers indexes 0 to
        /// 15, Upper covers 16 and above.
        /// </summary>
        private int EnableRCSizeLower = 0;
        private int EnableRCSizeUpper = 0;
        /// <summary>
        /// Custom-size duplex limits in the bag's units; GetIsMediaSizeDuplexable multiplies each
        /// by ten and treats any zero as no duplex for custom sizes.
        /// </summary>
        private int MinCustomDuplexMmX = 0;
        private int MinCustomDuplexMmY = 0;
        private int MaxCustomDuplexMmX = 0;
        private int MaxCustomDuplexMmY = 0;

        public int VendorId
        {
            get { return this._vendorId; }
        }

        public int GroupId
        {
            get { return this._groupId; }
        }

        public int ExtGroupIdValue
        {
            get { return _extGroupIdValue; }
        }

        public bool ExtGroupIdFlag
        {
            get { return _extGroupIdFlag; }
        }

        /// <summary>
        /// Reads everything eagerly in one pass. Order matters: scalar flags such as IsUPD and
        /// TrayAToMailbox must be set before the collections that use them, media sizes and types
        /// before sources and bins, and the entry code before both.
        /// </summary>
        public MSOContainer(PropertyBagHelper driverPropertyBag, PropertyBagHelper queuePropertyBag)
        {
            this._DriverPropertyBag = driverPropertyBag;
            this._QueuePropertyBag = queuePropertyBag;

            // The GetInt status is not checked, so the fields keep whatever out value the bag
            // returns when an entry is missing.
            this._DriverPropertyBag.GetInt("Vendor", out _vendorId);
            this._DriverPropertyBag.GetInt("GroupID", out _groupId);

            // Loading runs if either identifier is not -1; only when both are -1 does the
            // container stay empty with null collections.
            if (VendorId != -1 || GroupId != -1)
            {

                this._DriverPropertyBag.GetInt("ExtGroupIDValue", out _extGroupIdValue);
                this._DriverPropertyBag.GetBool("ExtGroupIDFlag", out _extGroupIdFlag);
                this._DriverPropertyBag.GetBool("SoftBookletSupport", out SoftBookletSupport);               

                // Computed up front as the default for the access-code rule; an explicit
                // JobStorageAlphaNumeric entry read later overrides it.
                bool alphaNumeric = FeatureLogic.IsJobStorageAccessCodeAlphaNumeric(VendorId, GroupId, ExtGroupIdFlag, ExtGroupIdValue);

                // TrayA to Mailbox
                int index;
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetInt("TrayAToMailbox", out index))
                {
                    TrayAToMailbox = index;
                }


                // Cost-Down拡張
                this._DriverPropertyBag.GetBool("LimitRC", out LimitRC);
                // These cost-down values stay 0 when missing, which GetIsMediaSizeRotatable and
                // GetIsMediaSizeDuplexable read as "no mask" and "no limits".
                this._DriverPropertyBag.GetInt("EnableRCSizeLower", out EnableRCSizeLower);
                this._DriverPropertyBag.GetInt("EnableRCSizeUpper", out EnableRCSizeUpper);
                this._DriverPropertyBag.GetInt("MinCustomDuplexMmX", out MinCustomDuplexMmX);
                this._DriverPropertyBag.GetInt("MinCustomDuplexMmY", out MinCustomDuplexMmY);
                this._DriverPropertyBag.GetInt("MaxCustomDuplexMmX", out MaxCustomDuplexMmX);
                this._DriverPropertyBag.GetInt("MaxCustomDuplexMmY", out MaxCustomDuplexMmY);


                bool flag;
                // One reusable out variable serves all the following optional boolean reads; each
                // property is written only on success.
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("SupportZFold", out flag))
                {
                    this.IsZFoldSupported = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("SupportHalfZFold", out flag))
                {
                    this.IsHalfZFoldSupported = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("DisableGutterSetting", out flag))
                {
                    this.DisableGutterSetting = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("FeedingEdgeSupport", out flag))
                {
                    this.FeedingEdgeSupport = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("HardDiskSupport", out flag))
                {
                    this.HardDiskSupport = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("NewEMPS", out flag))
                {
                    this.NewEMPS = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetInt("RDHDDefault", out index))
                {
                    this.RDHDDefault = index;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("ColorPrinter", out flag))
                {
                    this.IsColorPrinter = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("A3Machine", out flag))
                {
                    this.IsA3Machine = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("PunchSupport", out flag))
                {
                    this.IsPunchSupport = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("PhysicalStapleSupport", out flag))
                {
                    this.IsPhysicalStapleSupport = flag;
                }

                // Derived rather than read: for example A3Machine false with PunchSupport true
                // gives true, while A3Machine true gives false whatever the finishing flags are.
                this.IsA4MachineWithFinisher = !IsA3Machine && (IsPunchSupport || IsPhysicalStapleSupport);

                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("PrintGrayBlackToner", out flag))
                {
                    this.IsSupportAutoColor = flag;
                }
                // Unlike most flags, TwoColorSupport and HideContinuousTone are explicitly reset
                // to false on a missing entry.
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("TwoColorSupport", out flag))
                {
                    this.IsSupportTwoColor = flag;
                }
                else
                {
                    this.IsSupportTwoColor = false;
                }
                // Any positive integer counts as logged in; a missing entry, 0 or a negative value
                // sets the static flag to false.
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetInt("JPUserLogin", out index) && index > 0)
                {
                    IsJPUserLogin = true;
                }
                else
                {
                    IsJPUserLogin = false;
                }

                if(ErrStatus.STATUS_OK == this._DriverPropertyBag.GetInt("NewResolutionGroupID", out index))
                {
                    this.NewResolutionGroupID = index;
                }
                //C++と取得元を合わせたが、合わせ込んだ値はDPポートでなくても1になる.C++準拠.
                if (ErrStatus.STATUS_OK == this._QueuePropertyBag.GetBool("SupportNetManager", out flag))
                {
                    // Taken from the queue bag rather than the driver bag, so its value follows
                    // the print queue's settings.
                    this.IsSupportNetManager = flag;
                }


                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("HideContinuousTone", out flag))
                {
                    this.HideContinuousTone = flag;
                }
                else
                {
                    this.HideContinuousTone = false;
                }


                // Must be read before the PDL block below, which adds OpenXPS only for non-UPD
                // models.
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("IsUPD", out flag))
                {
                    this.IsUPD = flag;
                }

                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("ColorType3D", out flag))
                {
                    this.IsColorType3D = flag;
                }

                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetInt("Select3DColor", out index))
                {
                    this.Select3DColor = index;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("SupportDP", out flag))
                {
                    this.IsSupportDP = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("DuplexIsCass1", out flag))
                {
                    this.DuplexIsCass1 = flag;
                }
                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("KmTypeA", out flag))
                {
                    this.IsKmTypeA = flag;
                }
                // An explicit bag entry wins; otherwise the FeatureLogic result computed earlier
                // is used. Either way the stored property is the negation, meaning numeric only.
                if (ErrStatus.STATUS_OK == _DriverPropertyBag.GetBool("JobStorageAlphaNumeric", out flag))
                {
                    IsJobStorageAccessCodeNumericOnly = !flag;
                }
                else
                {
                    IsJobStorageAccessCodeNumericOnly = !alphaNumeric;
                }

                if (ErrStatus.STATUS_OK == this._DriverPropertyBag.GetBool("ChapterPageInsert", out flag))
                {
                    this.IsSupportChapterPageInsert = flag;
                }



                #region 機種依存設定の取得

                #region 付属品

                // Working lists are filled below and wrapped as read-only collections at the end;
                // the sources and bins are built with references to these same lists.
                List<IDeviceOption> deviceOptionList = new List<IDeviceOption>();

                List<IMediaType> mediaTypeList = new List<IMediaType>();

                List<IMediaSize> mediaSizeList = new List<IMediaSize>();

                List<IMediaSource> mediaSourceList = new List<IMediaSource>();

                List<IOutputBin> outputBinList = new List<IOutputBin>();

                List<PdlId> supportedPdlList = new List<PdlId>();

                List<MD_PRINTER_SETUP> printerSetupList;

                // Starts true and is cleared by the first conflict or unmet requirement found; the
                // scan loops stop as soon as it turns false.
                bool isConfiguredDevices = true;
                IsConfigurationReset = false;

                // Record whether specific named options are installed; they are published to
                // GlobalSettings and also relax the requirement check below.
                bool isDF7130 = false;
                bool isDF7150 = false;
                bool isZFold = false;
                bool isFolding = false;
                bool isInnerShift = false;
                bool isInserter = false;


                // The PrinterSetUp JSON gives one entry per option, and each DeviceOption is built
                // from its entry together with the queue bag, so list index i of both lists refers
                // to the same option.
                if (ErrStatus.STATUS_OK == MSOContainer.GetJsonStructure("PrinterSetUp", driverPropertyBag, out printerSetupList))
                {
                    foreach (MD_PRINTER_SETUP prs in printerSetupList)
                    {
                        deviceOptionList.Add(new DeviceOption(prs, queuePropertyBag));
                    }

                    // Both counts bound the loop; they are equal here because one DeviceOption is
                    // added per setup entry.
                    for (int i = 0; i < deviceOptionList.Count && i < printerSetupList.Count && isConfiguredDevices; i++)
                    {
                        // Only installed options have their conflict and requirement bits checked.
                        if (deviceOptionList[i].IsInstalled)
                        {
                            // The named-option flags are set as the scan reaches each option, so
                            // while option i is checked the relaxation below only reflects options
                            // at indexes up to i.
                            if (deviceOptionList[i].DeviceName == "4000SheetFinisherDF7130" && deviceOptionList[i].IsInstalled)
                            {
                                isDF7130 = true;
                            }
                            if (deviceOptionList[i].DeviceName == "4000SheetFinisherDF7150" && deviceOptionList[i].IsInstalled)
                            {
                                isDF7150 = true;
                            }
                            if (deviceOptionList[i].DeviceName == "InnerShiftTray" && deviceOptionList[i].IsInstalled)
                            {
                                isInnerShift = true;
                            }
                            if (deviceOptionList[i].DeviceName == "FoldingUnit" && deviceOptionList[i].IsInstalled)
                            {
                                isFolding = true;
                            }
                            if (deviceOptionList[i].DeviceName == "ZFoldUnit" && deviceOptionList[i].IsInstalled)
                            {
                                isZFold = true;
                            }
                            if (deviceOptionList[i].DeviceName == "Inserter" && deviceOptionList[i].IsInstalled)
                            {
                                isInserter = true;
                            }


                            // Confliction and Requirement are bit sets over option indexes: bit k
                            // refers to deviceOptionList[k]. They are shifted right one step per
                            // k.
                            ulong bit = 0;
                            ulong conflictBitArray = printerSetupList[i].Confliction;
                            ulong requirementBitArray = printerSetupList[i].Requirement;

                            // Stops when the remaining bits are exhausted or a rule fails. For
                            // example Confliction 0b100 checks only option 2 and fails if it is
                            // installed.
                            while (((int)bit < deviceOptionList.Count && conflictBitArray > 0 || requirementBitArray != 0) && isConfiguredDevices)
                            {
                                // Conflict: option i is installed and so is option k, whose bit is
                                // set.
                                if (((conflictBitArray & 0x01) == 0x01) && deviceOptionList[(int)bit].IsInstalled)
                                {
                                    isConfiguredDevices = false;
                                    break;
                                }

                                // Requirement: option k must be installed but is not. This is
                                // waived once any of the five named finishing or inserter options
                                // has been seen installed.
                                if (((requirementBitArray & 0x01) == 0x01) && !deviceOptionList[(int)bit].IsInstalled &&
                                    !isDF7130 && !isDF7150 && !isFolding && !isZFold && !isInserter)
                                {
                                    isConfiguredDevices = false;
                                    break;
                                }

                                // bit tracks the option index matching the low bit of both shifted
                                // arrays.
                                bit++;
                                conflictBitArray >>= 1;
                                requirementBitArray >>= 1;
                            }
                        }
                    }

                    // On an invalid combination, CustomDevOption, if present, supplies replacement
                    // installed states: bit i applies to option i. For example 0b011 marks options
                    // 0 and 1 installed and all others not.
                    if (!isConfiguredDevices)
                    {
                        int customDevOption;
                        if (_DriverPropertyBag.GetInt("CustomDevOption", out customDevOption) == ErrStatus.STATUS_OK)
                        {
                            for (int i = 0; i < deviceOptionList.Count; i++)
                            {
                                var temp = deviceOptionList[i];
                                // Each option is replaced by a copy built with the new installed
                                // flag, rather than changed in place.
                                deviceOptionList[i] = new DeviceOption(temp, (customDevOption & 0x1) == 0x1);
                                customDevOption >>= 1;
                            }
                            IsConfigurationReset = true;
                        }
                    }

                    // Published from the scan before any CustomDevOption reset, so these flags
                    // keep the installed states that were read from the setup entries.
                    GlobalSettings.IsDF7130Installed = isDF7130;
                    GlobalSettings.IsDF7150Installed = isDF7150;
                    GlobalSettings.IsInnershiftInstalled = isInnerShift;
                    GlobalSettings.IsZFoldUnitInstalled = isZFold;
                    GlobalSettings.IsFoldingUnitInstalled = isFolding;
                    GlobalSettings.IsInserterInstalled = isInserter;


                }

                // Packs installed states with option 0 in bit 0: walking from the end and shifting
                // left, states [true,false,true] give 0b101 = 5. More than 32 options would shift
                // early ones out of a uint.
                uint selectedDeviceOptions = 0;
                for (int i = (deviceOptionList.Count - 1); i >= 0; i--)
                {
                    selectedDeviceOptions <<= 1;
                    if (deviceOptionList[i].IsInstalled)
                    {
                        selectedDeviceOptions |= 0x0001;
                    }
                }

                MD_ENTRY_CODE entry_code;
                // Formula map first; if it is missing or incomplete, a stored entry keyed by the
                // mask is read instead, e.g. "EntryCode 5" for mask 5, and its status is not
                // checked.
                if (GetEntryCodeFromEntryCodeMap(selectedDeviceOptions, driverPropertyBag, out entry_code) != ErrStatus.STATUS_OK)
                {
                    MSOContainer.GetJsonStructure("EntryCode " + selectedDeviceOptions, driverPropertyBag, out entry_code);
                }

                byte[] rawSupportedPDL;
                if (driverPropertyBag.GetBytes("Pdl", out rawSupportedPDL) == ErrStatus.STATUS_OK)
                {
                    // The Pdl property holds JSON text for an array of numeric PDL identifiers,
                    // each cast to PdlId in stored order.
                    ushort[] supportedPDLIDs = null;
                    using (var stream = new MemoryStream(rawSupportedPDL))
                    {
                        var serializer = new DataContractJsonSerializer(typeof(ushort[]));
                        stream.Position = 0;
                        supportedPDLIDs = serializer.ReadObject(stream) as ushort[];
                    }
                    foreach (var pdl in supportedPDLIDs)
                    {
                        supportedPdlList.Add((PdlId)pdl);
                    }

                    // UPDはOpenXPSサポート外の為、現状一禁止する。
                    if (IsUPD == false)
                    {
                        // 07上期以降の機種はOpenXPSもJSONでサポート判定している。
                        // モデルの出自に関わらないサポート判定としてここで無理やりOpeanXPSサポート判定を行う。
                        if ((VendorId == 2 & ExtGroupIdValue >= 75) ||
                            (VendorId == 3 & ExtGroupIdValue >= 30))
                        {
                            // Added only once, after the stored list, so a model already listing
                            // OpenXPS keeps its original position for GetSupportedPDLIndex.
                            if (!supportedPdlList.Contains(PdlId.PD_PDL_ID_OPENXPS))
                            {
                                supportedPdlList.Add(PdlId.PD_PDL_ID_OPENXPS);
                            }
                        }
                    }
                }

                List<MD_MEDIA_TYPE> mediaTypes;
                // Media types are built first because sources and bins are given this list.
                if (MSOContainer.GetJsonStructure("MediaType", driverPropertyBag, out mediaTypes) == ErrStatus.STATUS_OK)
                {
                    foreach (var mt in mediaTypes)
                    {
                        MediaType temp = null;
                        // Only the string IDs listed in stringIDToResource get a localized
                        // resource string; any other ID uses the constructor without a string.
                        if (stringIDToResource.ContainsKey((int)mt.StringID))
                        {
                            var componentString = this.stringIDToResource[(int)mt.StringID];
                            temp = new MediaType(mt, componentString);
                        }
                        else
                        {
                            temp = new MediaType(mt);
                        }
                        mediaTypeList.Add(temp);
                    }

                }

                List<MD_MEDIA_SIZE> mediaSizes;
                if (MSOContainer.GetJsonStructure("MediaSize", driverPropertyBag, out mediaSizes) == ErrStatus.STATUS_OK)
                {
                    foreach (var ms in mediaSizes)
                    {
                        MediaSize temp = null;
                        if (stringIDToResource.ContainsKey((int)ms.StringID))
                        {
                            var componentString = this.stringIDToResource[(int)ms.StringID];
                            temp = new MediaSize(ms, componentString);
                        }
                        else
                        {
                            temp = new MediaSize(ms);
                        }

                        mediaSizeList.Add(temp);
                    }
                }

                List<MD_MEDIA_SOURCE> mediaSources;
                // Sources are given the entry code, device options, sizes and types, so those must
                // all be complete before this block runs.
                if (MSOContainer.GetJsonStructure("MediaSource", driverPropertyBag, out mediaSources) == ErrStatus.STATUS_OK)
                {
                    // Position within the MediaSource JSON list, counted for every entry, so it
                    // matches the entry's index in that list.
                    int sourceIndex = 0;
                    foreach (var ms in mediaSources)
                    {
                        MediaSource temp = null;
                        if (stringIDToResource.ContainsKey((int)ms.StringID))
                        {
                            var componentString = this.stringIDToResource[(int)ms.StringID];
                            temp = new MediaSource(ms, sourceIndex, entry_code, deviceOptionList, mediaSizeList, mediaTypeList, componentString);
                        }
                        else
                        {
                            temp = new MediaSource(ms, sourceIndex, entry_code, deviceOptionList, mediaSizeList, mediaTypeList);
                        }

                        mediaSourceList.Add(temp);

                        sourceIndex++;
                    }
                }

                List<MD_FINISHER> finishers;
                // The status is ignored; finishers stays null when the property is missing and is
                // passed to every OutputBin as is.
                MSOContainer.GetJsonStructure("Finisher", driverPropertyBag, out finishers);

                List<MD_OUTPUT_BIN> outputBins;
                if (MSOContainer.GetJsonStructure("OutputBin", driverPropertyBag, out outputBins) == ErrStatus.STATUS_OK)
                {
                    // Like sourceIndex, counts every bin entry in JSON order; it is not
                    // incremented for the extra mailbox bins added below.
                    int binIndex = 0;
                    foreach (var ob in outputBins)
                    {
                        OutputBin temp = null;
                        if (stringIDToResource.ContainsKey((int)ob.StringID))
                        {
                            var componentString = this.stringIDToResource[(int)ob.StringID];
                            temp = new OutputBin(ob, binIndex, entry_code, finishers, deviceOptionList, mediaSizeList, mediaTypeList, componentString);
                        }
                        else
                        {
                            temp = new OutputBin(ob, binIndex, entry_code, finishers, deviceOptionList, mediaSizeList, mediaTypeList);
                        }

                        // With TrayAToMailbox set, the main-tray bin may be wrapped so that it
                        // reports a mailbox destination instead.
                        if (TrayAToMailbox != 0 &&
                            temp.Value == DestinationViewModel.DestinationValue.DestMainTray)
                        {
                            // Looks up the first option whose Description is the mailbox-and-punch
                            // value; the wrapper is used only when that option exists and its
                            // installed state equals the bin's availability, whether both are true
                            // or both false.
                            IDeviceOption mi = deviceOptionList.FirstOrDefault(x => x.Description == DeviceDescriptionValue.MAILBOX_AND_PUNCH);
                            if (mi != null && mi.IsInstalled == temp.IsAvailable)
                            {
                                // For example TrayAToMailbox 2 builds the name "DestMailbox2FD2";
                                // Enum.Parse throws if the enum has no member with that name.
                                string mstr = "DestMailbox2FD" + TrayAToMailbox;
                                DestinationViewModel.DestinationValue mailval = (DestinationViewModel.DestinationValue)Enum.Parse(typeof(DestinationViewModel.DestinationValue), mstr);
                                outputBinList.Add(new OutputBinWrapper(temp, mailval));
                            }
                            else
                            {
                                outputBinList.Add(temp);
                            }
                        }
                        else
                        {
                            outputBinList.Add(temp);
                        }

                        // A mailbox bin also yields extra bins, one per set bit of ob.Mailbox
                        // counted upward from bit 1.
                        if (temp.Value == DestinationViewModel.DestinationValue.DestMailbox2FD ||
                            temp.Value == DestinationViewModel.DestinationValue.DestMailbox2FU)
                        {
                            int bit = 2;
                            // Stops at the first clear bit. Mailbox 0b1110 checks i = 2, 4 and 8
                            // and adds bins numbered 2, 3 and 4, then stops at 16; Mailbox 0b1010
                            // adds only bin 2, and bit 0 is never read.
                            for (int i = 2; (i & ob.Mailbox) != 0; i <<= 1)
                            {
                                temp = new OutputBin(ob, binIndex, entry_code, finishers, deviceOptionList, mediaSizeList, mediaTypeList, bit);
                                outputBinList.Add(temp);
                                bit++;
                            }

                        }

                        binIndex++;
                    }
                }

                // Find returns non-null only if some available source supports custom sizes, which
                // guarantees workSize below has at least one element.
                if (mediaSourceList.Find(x => (x.IsAvailable && x.IsSupportCustomPaperSize)) != null)
                {
                    this.IsSupportCustomPaperSize = true;
                    IEnumerable<SizeLN> workSize = mediaSourceList.Where(x => (x.IsAvailable && x.IsSupportCustomPaperSize)).Select(x => x.MinimumPaperSize);

                    // Keeps the size with the smallest Width, with Height playing no part. Minimum
                    // widths of 1000, 900 and 900 yield the first 900-wide size, because a tie
                    // doesn't replace it.
                    this.MinimumPaperSize = workSize.FirstOrDefault();
                    foreach (var size in workSize)
                    {
                        if (this.MinimumPaperSize.Width > size.Width)
                        {
                            this.MinimumPaperSize = size;
                        }
                    }

                    // Same scan for the maximum, keeping the first size with the largest Width.
                    workSize = mediaSourceList.Where(x => (x.IsAvailable && x.IsSupportCustomPaperSize)).Select(x => x.MaximumPaperSize);
                    this.MaximumPaperSize = workSize.FirstOrDefault();
                    foreach (var size in workSize)
                    {
                        if (this.MaximumPaperSize.Width < size.Width)
                        {
                            this.MaximumPaperSize = size;
                        }
                    }
                }
                else
                {
                    this.IsSupportCustomPaperSize = false;
                }

                // Envelope support follows the same rule: at least one source that is available
                // and allows custom envelopes.
                if (mediaSourceList.Find(x => (x.IsAvailable && x.IsSupportCustomEnvelopeSize)) != null)
                {
                    this.IsSupportCustomEnvelopeSize = true;
                }
                else
                {
                    this.IsSupportCustomEnvelopeSize = false;
                }

                // Wrapping the working lists makes them read-only to callers; objects built
                // earlier that were handed these lists see the same contents.
                this.PrintSetUp = new ReadOnlyCollection<IDeviceOption>(deviceOptionList);
                this.MediaTypes = new ReadOnlyCollection<IMediaType>(mediaTypeList);
                this.MediaSizes = new ReadOnlyCollection<IMediaSize>(mediaSizeList);
                this.MediaSources = new ReadOnlyCollection<IMediaSource>(mediaSourceList);
                this.OutputBins = new ReadOnlyCollection<IOutputBin>(outputBinList);
                this.SupportedPdls = new ReadOnlyCollection<PdlId>(supportedPdlList);



                #endregion

                #endregion
            }
        }

        /// <summary>
        /// Maps media string IDs to localized resource strings; as an instance field initializer it
        /// is already filled when the constructor body runs.
        /// </summary>
        public Dictionary<int, string> stringIDToResource = new Dictionary<int, string>
        {
            { 360, Resources.ColorMediaType},
            { 1498, Resources.Foolscap },
            { 565, Resources.FoolscapAlt},
            { 240, Resources.DestTopTray},
            { 236, Resources.DestTopTrayAlt1},
            { 244, Resources.DestTopTrayAlt2},
            { 309, Resources.DestTopTrayAlt3},
            { 641, Resources.DestMainTray},
            { 284, Resources.DestMainTrayAlt1},
            { 566, Resources.DestMainTrayAlt2},
            { 281, Resources.DestFinisher}
        };

        /// <summary>
        /// Builds an entry code whose Choice is the installed-option mask and whose MediaSource and
        /// OutputBin masks come from one formula per source or bin. It fails with STATUS_NG when
        /// either formula list is missing.
        /// </summary>
        private ErrStatus GetEntryCodeFromEntryCodeMap(uint selectedDeviceOptions, PropertyBagHelper driverPropertyBag, out MD_ENTRY_CODE entryCode)
        {
            // Choice is set before the formula lists are read, so on failure the out value still
            // carries the mask.
            entryCode = new MD_ENTRY_CODE { Choice = selectedDeviceOptions };

            {

                List<string> entryCodeMediaSource;
                List<string> entryCodeOutputBin;
                {
                    if (GetJsonStructure("EntryCodeMediaSource", driverPropertyBag, out entryCodeMediaSource) == ErrStatus.STATUS_OK &&
                        GetJsonStructure("EntryCodeOutputBin", driverPropertyBag, out entryCodeOutputBin) == ErrStatus.STATUS_OK)
                    {
                        uint mediaSourceChoice = 0x0;

                        uint outputBinChoice = 0x0;

                        var checkedOptions = new List<bool>();
                        // Expands the mask into per-option booleans up to its highest set bit:
                        // mask 5 gives [true,false,true], and mask 0 gives an empty list.
                        for (uint dOption = 0x01; dOption <= selectedDeviceOptions; dOption <<= 1)
                        {
                            checkedOptions.Add((selectedDeviceOptions & dOption) != 0U);
                        }

                        // Formula i sets bit i of the result. With formulas ["0", "1", "0,1,|"]
                        // and options [true,false] the mask is 0b101.
                        for (uint i = 0, choice = 0x1; i < entryCodeMediaSource.Count; i++, choice <<= 1)
                        {
                            var option = EvaluateReversePolishFormula(checkedOptions, entryCodeMediaSource[(int)i].Split(','));

                            if (option == true)
                            {
                                mediaSourceChoice |= choice;
                            }
                        }

                        for (uint i = 0, choice = 0x1; i < entryCodeOutputBin.Count; i++, choice <<= 1)
                        {
                            // A null result from a malformed formula counts as false, since only
                            // an explicit true sets the bit.
                            var option = EvaluateReversePolishFormula(checkedOptions, entryCodeOutputBin[(int)i].Split(','));

                            if (option == true)
                            {
                                outputBinChoice |= choice;
                            }
                        }

                        entryCode.MediaSource = mediaSourceChoice;
                        entryCode.OutputBin = outputBinChoice;

                        return ErrStatus.STATUS_OK;
                    }
                }
            }

            return ErrStatus.STATUS_NG;
        }

        /// <summary>
        /// Evaluates a comma-split postfix expression over option states. Numbers push input[n],
        /// and an index past the end pushes false. "!" negates, "|" and "&amp;" combine the top two
        /// values, and an empty token yields true. The result is null unless exactly one value
        /// remains.
        /// </summary>
        private bool? EvaluateReversePolishFormula(List<bool> input, string[] formula)
        {
            Stack<bool> stack = new Stack<bool>();
            // For example "0,1,!,&" with input [true,false]: push true, push false, negate to
            // true, AND gives true.
            for (int i = 0; i < formula.Count(); i++)
            {
                int position = 0;

                switch (formula[i])
                {
                    // "!" on an empty stack pushes false instead of failing.
                    case "!":
                        if (stack.Count == 0)
                        {
                            stack.Push(false);
                        }
                        else
                        {
                            stack.Push(!stack.Pop());
                        }
                        continue;
                    // Binary operators need two operands; with fewer the whole formula is rejected
                    // as null.
                    case "|":
                        if (stack.Count < 2)
                        {
                            return null;
                        }
                        else
                        {
                            var a = stack.Pop();
                            var b = stack.Pop();
                            stack.Push(a || b);
                        }
                        continue;
                    case "&":
                        if (stack.Count < 2)
                        {
                            return null;
                        }
                        else
                        {
                            var a = stack.Pop();
                            var b = stack.Pop();
                            stack.Push(a && b);
                        }
                        continue;
                    // An empty token pushes true only onto an empty stack, so an empty formula
                    // string, which splits into one empty token, evaluates to true; elsewhere it
                    // is skipped.
                    case "":
                        if (stack.Count == 0)
                        {
                            stack.Push(true);
                        }
                        continue;
                    default:
                        // Any token that is neither an operator nor an integer rejects the
                        // formula.
                        if (int.TryParse(formula[i], out position))
                        {
                            if (position >= input.Count)
                            {
                                stack.Push(false);
                            }
                            else
                            {
                                stack.Push(input[position]);
                            }
                        }
                        else
                        {
                            return null;
                        }
                        continue;
                }
            }

            // Leftover operands, as in "0,1" with no operator, or an empty result give null rather
            // than a guess.
            if (stack.Count == 1)
            {
                return stack.Pop();
            }

            return null;
        }

        /// <summary>
        /// A media type counts as bookletable unless the duplex check reports it as not duplexable;
        /// this always returns STATUS_OK.
        /// </summary>
        public ErrStatus GetIsMediaTypeBookletable(MediaTypeViewModel.MediaTypeValue mediaTypeValue, out bool isBookletable)
        {
            isBookletable = true;

            bool isDuplexable;
            if ((GetIsMediaTypeDuplexable(mediaTypeValue, out isDuplexable) == ErrStatus.STATUS_OK) && !isDuplexable)
            {
                isBookletable = false;
            }
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaTypeDuplexable(MediaTypeViewModel.MediaTypeValue mediaTypeValue, out bool isDuplexable)
        {
            isDuplexable = true;

            // Without SoftBookletSupport the media type is not consulted and the answer stays
            // true; with it, an unknown type also stays true.
            if (SoftBookletSupport)
            {
                var mediaType = MediaTypes.FirstOrDefault(x => x.Value == mediaTypeValue);
                if (mediaType != null)
                {
                    isDuplexable = mediaType.IsSupportDuplex;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Media types not found in MediaTypes report false; the status is STATUS_OK either way.
        /// </summary>
        public ErrStatus GetIsMediaTypeBiFoldable(MediaTypeViewModel.MediaTypeValue mediaTypeValue, out bool isBiFoldable)
        {
            isBiFoldable = false;

            var mediaType = MediaTypes.FirstOrDefault(x => x.Value == mediaTypeValue);
            if (mediaType != null)
            {
                // Bi-fold is allowed for any fold support except none and tri-fold only; the three
                // methods below follow the same exclusion pattern for their own fold kind.
                isBiFoldable = mediaType.SupportedFold != FoldValue.NoFoldSupport && mediaType.SupportedFold != FoldValue.TriFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaTypeTriFoldable(MediaTypeViewModel.MediaTypeValue mediaTypeValue, out bool isTriFoldable)
        {
            isTriFoldable = false;

            var mediaType = MediaTypes.FirstOrDefault(x => x.Value == mediaTypeValue);
            if (mediaType != null)
            {
                isTriFoldable = mediaType.SupportedFold != FoldValue.NoFoldSupport && mediaType.SupportedFold != FoldValue.BiFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaTypeZFoldable(MediaTypeViewModel.MediaTypeValue mediaTypeValue, out bool isZFoldable)
        {
            isZFoldable = false;

            var mediaType = MediaTypes.FirstOrDefault(x => x.Value == mediaTypeValue);
            if (mediaType != null)
            {
                isZFoldable = mediaType.SupportedFold != FoldValue.NoFoldSupport && mediaType.SupportedFold != FoldValue.HalfZFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaTypeHalfZFoldable(MediaTypeViewModel.MediaTypeValue mediaTypeValue, out bool isHalfZFoldable)
        {
            isHalfZFoldable = false;

            var mediaType = MediaTypes.FirstOrDefault(x => x.Value == mediaTypeValue);
            if (mediaType != null)
            {
                isHalfZFoldable = mediaType.SupportedFold != FoldValue.NoFoldSupport && mediaType.SupportedFold != FoldValue.ZFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Unknown media types report not staplable.
        /// </summary>
        public ErrStatus GetIsMediaTypeStaplable(MediaTypeViewModel.MediaTypeValue mediaTypeValue, out bool isStaplable)
        {
            isStaplable = false;

            var mediaType = MediaTypes.FirstOrDefault(x => x.Value == mediaTypeValue);
            if (mediaType != null)
            {
                isStaplable = mediaType.IsSupportStaple;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Decides booklet support by removing permission step by step: custom size, then no
        /// duplex, then size lists that depend on SoftBookletSupport and on vendor and
        /// extended-group pairs. This always returns STATUS_OK.
        /// </summary>
        public ErrStatus GetIsMediaSizeBookletable(PageSizeViewModel.PageSizeValue mediaSizeValue, int mediaSizeX, int mediaSizeY, out bool isBookletable)
        {
            isBookletable = true;

            // Custom sizes are never bookletable, even when the custom-size duplex check below
            // would pass.
            if (mediaSizeValue == PageSizeViewModel.PageSizeValue.CustomMediaSize)
            {
                isBookletable = false;
            }

            bool isDuplexable;
            if ((GetIsMediaSizeDuplexable(mediaSizeValue, mediaSizeX, mediaSizeY, out isDuplexable) == ErrStatus.STATUS_OK) && !isDuplexable)
            {
                isBookletable = false;
            }
            // Later checks only clear the flag, except the C5 envelope rule, which can restore it
            // inside the envelope branch.
            if (isBookletable)
            {
                // Without SoftBookletSupport only six fixed page sizes qualify, regardless of what
                // MediaSizes says.
                if (!SoftBookletSupport)
                {
                    if (mediaSizeValue != PageSizeViewModel.PageSizeValue.NorthAmericaLetter
                    && mediaSizeValue != PageSizeViewModel.PageSizeValue.NorthAmericaStatement
                    && mediaSizeValue != PageSizeViewModel.PageSizeValue.ISOA4
                    && mediaSizeValue != PageSizeViewModel.PageSizeValue.ISOA5
                    && mediaSizeValue != PageSizeViewModel.PageSizeValue.JISB5
                    && mediaSizeValue != PageSizeViewModel.PageSizeValue.ISOB5Envelope)
                    {
                        isBookletable = false;
                    }
                }
                else
                {
                    // With SoftBookletSupport, envelopes are rejected first; a size missing from
                    // MediaSizes skips this step but still meets the model rules below.
                    var mediaSize = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);
                    if (mediaSize != null)
                    {
                        {
                            if (mediaSize.IsEnvelope)
                            {
                                isBookletable = false;
                                // For these three extended groups of vendor 2, the C5 envelope is
                                // the one envelope allowed.
                                if ((VendorId == 2 && ExtGroupIdValue == 81)
                                  || (VendorId == 2 && ExtGroupIdValue == 82)
                                  || (VendorId == 2 && ExtGroupIdValue == 83))
                                {

                                    if (mediaSizeValue == PageSizeViewModel.PageSizeValue.ISOC5Envelope)
                                    {
                                        isBookletable = true;
                                    }
                                }
                            }
                        }
                    }

                    // For these groups Statement is excluded even though it passed the earlier
                    // checks.
                    if (((VendorId == 2 && ExtGroupIdValue == 84)
                        || (VendorId == 2 && ExtGroupIdValue == 85)
                        || (VendorId == 2 && ExtGroupIdValue == 86)
                        || (VendorId == 2 && ExtGroupIdValue == 87)))
                    {

                        if (mediaSizeValue == PageSizeViewModel.PageSizeValue.NorthAmericaStatement)
                        {
                            isBookletable = false;
                        }
                    }

                    // For these vendor and group pairs PRC 8K is excluded.
                    if (((VendorId == 2 && ExtGroupIdValue == 96)
                        || (VendorId == 2 && ExtGroupIdValue == 97)
                        || (VendorId == 2 && ExtGroupIdValue == 98)
                        || (VendorId == 3 && ExtGroupIdValue == 48)
                        || (VendorId == 3 && ExtGroupIdValue == 49)
                        || (VendorId == 2 && ExtGroupIdValue == 99)))
                    {

                        if (mediaSizeValue == PageSizeViewModel.PageSizeValue.PRC8K)
                        {
                            isBookletable = false;
                        }
                    }

                    // Two exclusive model lists: the first excludes four long sizes including
                    // Oficio2, while the second, in the else-if below, excludes the same sizes
                    // apart from Oficio2.
                    if (((VendorId == 2 && ExtGroupIdValue == 25)
                        || (VendorId == 2 && ExtGroupIdValue == 34)
                        || (VendorId == 1 && ExtGroupIdValue == 41)
                        || (VendorId == 2 && ExtGroupIdValue == 28)))
                    {
                        if (
                            mediaSizeValue == PageSizeViewModel.PageSizeValue.Oficio2
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.OtherMetricFolio
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.Foolscap
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.LedgerFull
                            )
                        {
                            isBookletable = false;
                        }
                    }
                    else if (((VendorId == 2 && ExtGroupIdValue == 39)
                        || (VendorId == 2 && ExtGroupIdValue == 42)
                        || (VendorId == 2 && ExtGroupIdValue == 43)
                        || (VendorId == 1 && ExtGroupIdValue == 46)
                        || (VendorId == 2 && ExtGroupIdValue == 53)
                        || (VendorId == 2 && ExtGroupIdValue == 54)
                        || (VendorId == 2 && ExtGroupIdValue == 56)
                        || (VendorId == 2 && ExtGroupIdValue == 55)
                        || (VendorId == 2 && ExtGroupIdValue == 89)
                        || (VendorId == 2 && ExtGroupIdValue == 90)
                        || (VendorId == 2 && ExtGroupIdValue == 92)
                        || (VendorId == 2 && ExtGroupIdValue == 93)
                        || (VendorId == 2 && ExtGroupIdValue == 94)
                        || (VendorId == 2 && ExtGroupIdValue == 95)
                        || (VendorId == 3 && ExtGroupIdValue == 34)
                        || (VendorId == 3 && ExtGroupIdValue == 58)
                        || (VendorId == 3 && ExtGroupIdValue == 59)
                        || (VendorId == 2 && ExtGroupIdValue == 44)))
                    {
                        if (
                            mediaSizeValue == PageSizeViewModel.PageSizeValue.OtherMetricFolio
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.Foolscap
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.LedgerFull
                            )
                        {
                            isBookletable = false;
                        }
                    }

                    // These three models also appear in the second list above, so both sets of
                    // exclusions apply to them.
                    if ((VendorId == 2 && ExtGroupIdValue == 94)
                     || (VendorId == 3 && ExtGroupIdValue == 34)
                     || (VendorId == 2 && ExtGroupIdValue == 95)
                        )
                    {
                        if (
                            mediaSizeValue == PageSizeViewModel.PageSizeValue.ISOSRA3
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.JISB6
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.ISOB5Envelope
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.ISOA6
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.JapanHagakiPostcard
                         || mediaSizeValue == PageSizeViewModel.PageSizeValue.JapanDoubleHagakiPostcardRotated
                            )
                        {
                            isBookletable = false;
                        }
                    }
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Custom sizes are checked against the stored duplex limits; standard sizes use the
        /// IsSupportDuplex of the MediaSizes entry, and unknown sizes report false.
        /// </summary>
        public ErrStatus GetIsMediaSizeDuplexable(PageSizeViewModel.PageSizeValue mediaSizeValue, int mediaSizeX, int mediaSizeY, out bool isDuplexable)
        {
            isDuplexable = false;

            if (mediaSizeValue == PageSizeViewModel.PageSizeValue.CustomMediaSize)
            {
                // All four limits must be non-zero and SoftBookletSupport on. Each limit is scaled
                // by ten, so MinCustomDuplexMmX 100 and MaxCustomDuplexMmX 300 accept mediaSizeX
                // from 1000 to 3000 inclusive.
                if (
                    SoftBookletSupport
                    && MinCustomDuplexMmX != 0 && MinCustomDuplexMmY != 0
                    && MaxCustomDuplexMmX != 0 && MaxCustomDuplexMmY != 0
                    && mediaSizeX >= MinCustomDuplexMmX * 10 && mediaSizeX <= MaxCustomDuplexMmX * 10
                    && mediaSizeY >= MinCustomDuplexMmY * 10 && mediaSizeY <= MaxCustomDuplexMmY * 10
                   )
                {
                    isDuplexable = true;
                }
            }
            else
            {
                var mediaSize = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);
                if (mediaSize != null)
                {
                    isDuplexable = mediaSize.IsSupportDuplex;
                }
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The fold and staple checks for sizes mirror the media-type versions: unknown sizes
        /// report false and the status is STATUS_OK.
        /// </summary>
        public ErrStatus GetIsMediaSizeBiFoldable(PageSizeViewModel.PageSizeValue mediaSizeValue, out bool isBiFoldable)
        {
            isBiFoldable = false;

            var mediaSize = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);
            if (mediaSize != null)
            {
                isBiFoldable = mediaSize.SupportedFold != FoldValue.NoFoldSupport && mediaSize.SupportedFold != FoldValue.TriFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaSizeTriFoldable(PageSizeViewModel.PageSizeValue mediaSizeValue, out bool isTriFoldable)
        {
            isTriFoldable = false;

            var mediaSize = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);
            if (mediaSize != null)
            {
                isTriFoldable = mediaSize.SupportedFold != FoldValue.NoFoldSupport && mediaSize.SupportedFold != FoldValue.BiFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaSizeZFoldable(PageSizeViewModel.PageSizeValue mediaSizeValue, out bool isZFoldable)
        {
            isZFoldable = false;

            var mediaSize = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);
            if (mediaSize != null)
            {
                isZFoldable = mediaSize.SupportedFold != FoldValue.NoFoldSupport && mediaSize.SupportedFold != FoldValue.HalfZFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaSizeHalfZFoldable(PageSizeViewModel.PageSizeValue mediaSizeValue, out bool isHalfZFoldable)
        {
            isHalfZFoldable = false;

            var mediaSize = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);
            if (mediaSize != null)
            {
                isHalfZFoldable = mediaSize.SupportedFold != FoldValue.NoFoldSupport && mediaSize.SupportedFold != FoldValue.ZFoldOnly;
            }

            return ErrStatus.STATUS_OK;
        }

        public ErrStatus GetIsMediaSizeStaplable(PageSizeViewModel.PageSizeValue mediaSizeValue, out bool isStaplable)
        {
            isStaplable = false;

            var mediaSize = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);
            if (mediaSize != null)
            {
                isStaplable = mediaSize.IsSupportStaple;
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Three rule sets in priority order: LimitRC allows only Letter and A4, non-zero RC masks
        /// select by MediaSizes position, and otherwise Letter, A4 and B5 are allowed.
        /// </summary>
        public ErrStatus GetIsMediaSizeRotatable(PageSizeViewModel.PageSizeValue mediaSizeValue, out bool isRotatable)
        {
            isRotatable = false;

            if (this.LimitRC)
            {
                switch (mediaSizeValue)
                {
                    case PageSizeViewModel.PageSizeValue.NorthAmericaLetter:
                    case PageSizeViewModel.PageSizeValue.ISOA4:
                        {
                            isRotatable = true;
                        }
                        break;
                    default:
                        {
                            isRotatable = false;
                        }
                        break;
                }
            }
            else if (EnableRCSizeLower > 0 || EnableRCSizeUpper > 0)
            {
                // With masks in use, custom sizes and sizes absent from MediaSizes stay not
                // rotatable.
                if (mediaSizeValue != PageSizeViewModel.PageSizeValue.CustomMediaSize)
                {
                    IMediaSize item = MediaSizes.FirstOrDefault(x => x.Value == mediaSizeValue);

                    if (item != null)
                    {
                        // Position in MediaSizes, built in MediaSize JSON order, selects the mask
                        // bit, so reordering that JSON changes which sizes rotate.
                        var itemindex = MediaSizes.IndexOf(item);
                        int rctargetbit = 1;
                        // Index 5 tests bit 5 (value 32) of EnableRCSizeLower.
                        if (itemindex < 16)
                        {
                            rctargetbit <<= itemindex;
                            if ((rctargetbit & EnableRCSizeLower) != 0)
                            {
                                isRotatable = true;
                            }
                            else
                            {
                                isRotatable = false;
                            }
                        }
                        else
                        {
                            // Index 18 becomes 2 and tests bit 2 (value 4) of EnableRCSizeUpper.
                            itemindex -= 16;
                            rctargetbit <<= itemindex;
                            if ((rctargetbit & EnableRCSizeUpper) != 0)
                            {
                                isRotatable = true;
                            }
                            else
                            {
                                isRotatable = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Default rule when LimitRC is off and both masks are 0.
                switch (mediaSizeValue)
                {
                    case PageSizeViewModel.PageSizeValue.NorthAmericaLetter:
                    case PageSizeViewModel.PageSizeValue.ISOA4:
                    case PageSizeViewModel.PageSizeValue.JISB5:
                        {
                            isRotatable = true;
                        }
                        break;
                    default:
                        {
                            isRotatable = false;
                        }
                        break;
                }
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Returns the Value of each media type attached to the matching source. An unknown source,
        /// or collections left null because the constructor skipped loading, give
        /// STATUS_NOT_AVAILABLE with an empty list.
        /// </summary>
        public ErrStatus GetSupportedMediaTypesOfSource(SourceViewModel.SourceValue mediaSourceValue, out List<MediaTypeViewModel.MediaTypeValue> supportedMediaTypeList)
        {
            supportedMediaTypeList = new List<MediaTypeViewModel.MediaTypeValue>();

            if (this.MediaTypes != null && this.MediaSources != null)
            {
                var mediaSource = this.MediaSources.FirstOrDefault(x => x.Value == mediaSourceValue);
                if (mediaSource == null)
                {
                    return ErrStatus.STATUS_NOT_AVAILABLE;
                }

                foreach (var mediaType in mediaSource.MediaTypes)
                {
                    supportedMediaTypeList.Add(mediaType.Value);
                }

                return ErrStatus.STATUS_OK;
            }

            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Sizes of the matching source; an unknown source gives STATUS_NOT_AVAILABLE.
        /// </summary>
        public ErrStatus GetSupportedMediaSizesOfSource(SourceViewModel.SourceValue mediaSourceValue, out List<PageSizeViewModel.PageSizeValue> supportedMediaSizeList)
        {
            supportedMediaSizeList = new List<PageSizeViewModel.PageSizeValue>();

            if (this.MediaSizes != null && this.MediaSources != null)
            {
                var mediaSource = this.MediaSources.FirstOrDefault(x => x.Value == mediaSourceValue);
                if (mediaSource == null)
                {
                    return ErrStatus.STATUS_NOT_AVAILABLE;
                }

                foreach (var mediaSize in mediaSource.MediaSizes)
                {
                    supportedMediaSizeList.Add(mediaSize.Value);
                }
            }

            // Reached with an empty list and STATUS_OK when the collections are null, unlike the
            // media-type version, which reports STATUS_NOT_AVAILABLE for that case.
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// STATUS_NOT_AVAILABLE only when the PDL list was never built; otherwise STATUS_OK, with
        /// isSupported telling whether the id is present.
        /// </summary>
        public ErrStatus GetIsPDLSupported(PdlId pdlID, out bool isSupported)
        {
            ErrStatus errStatus = ErrStatus.STATUS_NOT_AVAILABLE;

            isSupported = false;

            if (SupportedPdls != null)
            {
                isSupported = SupportedPdls.Contains(pdlID);
                errStatus = ErrStatus.STATUS_OK;
            }

            return errStatus;
        }

        public ErrStatus GetSupportedPDLIndex(PdlId pdlID, out int index)
        {
            ErrStatus errStatus = ErrStatus.STATUS_NOT_AVAILABLE;

            index = -1;

            if (this.SupportedPdls != null)
            {
                // Position in the stored PDL order, including an OpenXPS entry added at the end;
                // an absent id gives -1 with STATUS_OK.
                index = this.SupportedPdls.IndexOf(pdlID);
                errStatus = ErrStatus.STATUS_OK;
            }

            return errStatus;
        }
    }
}
