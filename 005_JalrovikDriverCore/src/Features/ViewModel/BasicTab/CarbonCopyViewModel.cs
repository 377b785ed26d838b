/*
 * Backs the basic tab's carbon copy option. It holds an Off/On choice, one original copy count
 * shared by all sets, and up to sixteen sets, each with its own copy count, media source and media
 * type. Values are read from the print ticket and capabilities during initialization, checked
 * against the available trays, and written back as the JobCarbonCopy feature plus one parameter
 * init per value. Notifications from the cover, insert, interleaving, binding, size, duplex and
 * net-manager view models decide whether the option may be changed and which sets stay in the
 * filtered list bound to the view. Saved state and reset checks carry all sets as one XML string
 * under the key CarbonCopySettings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KNetManager;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Features.ViewModel.PublishingTab;
using Jalrovik.Driver.Core.Features.ViewModel.FinishingTab;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
    /// <summary>
    /// CarbonCopySettingList is the full model of sixteen sets. CarbonCopySettingFilteredList holds
    /// the leading sets that ValidateCarbonCopySettings leaves usable for the trays in use.
    /// </summary>
    public class CarbonCopyViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature, IKNetManagerFeature
    {
        /// <summary>
        /// Upper bound on sets. The full constructor builds exactly this many parameter-name
        /// entries and SingleCarbonCopySetting objects, so indices 0 to 15 line up across all four
        /// lists.
        /// </summary>
        private const int MAX_NUMBER_OF_CARBON_COPIES = 16;

        /// <summary>
        /// Subscription tiers handed to the base constructor. Tier one holds only the net manager,
        /// and tier three holds the eight features that FeatureChangeNotificationReceiver reacts
        /// to; the other tiers are passed as null.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = { FeatureType.KMNetManager };
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.Cover, FeatureType.PageInsert, FeatureType.ChapterPageInsert, FeatureType.TransparencyInterleaving, 
            FeatureType.BindAllDocuments, FeatureType.PageSize, FeatureType.PrintSize, FeatureType.Duplex };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        protected const string viewModelName = "CarbonCopyViewModel";

        /// <summary>
        /// Each name is a one-row array of name and namespace URI; callers read [0,0] for the name
        /// and [0,1] for the URI.
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "JobCarbonCopy", UriString.kxPrivate } };
        protected string[,] vmPTPCOriginalCopyCountFeatureName = { { "JobCarbonCopyOriginalCopyCount", UriString.kxPrivate } };

        /// <summary>
        /// Filled by the full constructor, with index i holding the names for set i+1; for example,
        /// index 0 of this list gives JobCarbonCopy01CopyCount.
        /// </summary>
        protected List<string[,]> vmPTPCCarbonCopyCopyCountParameterNameList = new List<string[,]>();          // settings dependent, such as "JobCarbonCopy01CopyCount", "JobCarbonCopy02CopyCount", etc
        protected List<string[,]> vmPTPCCarbonCopyMediaTypeParameterNameList = new List<string[,]>();          // settings dependent, such as "JobCarbonCopy01MediaType", "JobCarbonCopy02MediaType", etc
        protected List<string[,]> vmPTPCCarbonCopyMediaSourceParameterNameList = new List<string[,]>();          // settings dependent, such as "JobCarbonCopy01MediaSource", "JobCarbonCopy02MediaSource", etc

        /// <summary>
        /// Passed by ref into every parameter read during initialization, so one pair is shared by
        /// all those reads rather than kept per parameter.
        /// </summary>
        protected PSParameterDef paramFromCap;
        protected PSParameterInit paramFromTicket;

        protected const string CanModifyFeatureProperty = "CanModifyFeature";

        /// <summary>
        /// Off is declared first and so has underlying value 0. CarbonCopyBool's setter relies on
        /// this when it picks the first element with a non-zero value to mean On.
        /// </summary>
        public enum CarbonCopyValue
        {
            Off,
            On,
        }
        protected CarbonCopyValue _CarbonCopyDefault = CarbonCopyValue.Off;

        /// <summary>
        /// Keys for the change dictionaries passed to HandleValueChange and the restore helpers.
        /// Only CarbonCopy and OriginalCopyCount are used in this class.
        /// </summary>
        public enum FVMValue
        {
            CarbonCopy,
            OriginalCopyCount,
            CarbonCopyCount,
            CarbonCopyMediaType,
            CarbonCopyMediaSource,
        }

        /// <summary>
        /// Fills only the filtered list, with three sets numbered 1 to 3 built by their
        /// parameterless constructor. CarbonCopySettingList stays unset and the parameter name
        /// lists stay empty.
        /// </summary>
        public CarbonCopyViewModel()
        {
            this.CarbonCopySettingFilteredList = new ObservableCollection<SingleCarbonCopySetting>();
            this.CarbonCopySettingFilteredList.Add(new SingleCarbonCopySetting() { _CarbonCopySettingNumber = 1 });
            this.CarbonCopySettingFilteredList.Add(new SingleCarbonCopySetting() { _CarbonCopySettingNumber = 2 });
            this.CarbonCopySettingFilteredList.Add(new SingleCarbonCopySetting() { _CarbonCopySettingNumber = 3 });
        }

        /// <summary>
        /// Builds the full set list once. Nothing is read from the print ticket here, so each set
        /// keeps the values SingleCarbonCopySetting starts with until
        /// InitializeDataFromPrintTicketPrintCapabilities runs.
        /// </summary>
        public CarbonCopyViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer,
            HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer, featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2,
            featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
            this.CarbonCopySettingList = new List<SingleCarbonCopySetting>();

            // We need to handle up to 16 carbon copy settings
            for (int carbonCopySettingCounter = 1; carbonCopySettingCounter <= MAX_NUMBER_OF_CARBON_COPIES; carbonCopySettingCounter++)
            {
                // The {0:00} format pads to two digits, so counter 7 yields
                // JobCarbonCopy07CopyCount and counter 16 yields JobCarbonCopy16CopyCount.
                this.vmPTPCCarbonCopyCopyCountParameterNameList.Add(new string[,] { { String.Format("JobCarbonCopy{0:00}CopyCount", carbonCopySettingCounter), UriString.kxPrivate } });
                this.vmPTPCCarbonCopyMediaSourceParameterNameList.Add(new string[,] { { String.Format("JobCarbonCopy{0:00}MediaSource", carbonCopySettingCounter), UriString.kxPrivate } });
                this.vmPTPCCarbonCopyMediaTypeParameterNameList.Add(new string[,] { { String.Format("JobCarbonCopy{0:00}MediaType", carbonCopySettingCounter), UriString.kxPrivate } });

                // Also create the new SingleCarbonCopySetting object with all of their data
                SingleCarbonCopySetting _SingleCarbonCopySetting = new SingleCarbonCopySetting(carbonCopySettingCounter, viewModelContainer, helperContainer,
                    x => { _IsModified = x; },
                    (x, y) => FeatureChangeNotificationSend(FeatureVMFeatureType, x, y));
                // The two callbacks above let each set mark this view model modified and forward
                // its own changes as notifications under this feature's type. Only a copy count
                // change is re-raised as a CarbonCopySettingList change, so views bound to the
                // whole list refresh when any set's count moves; source and type changes are not
                // re-raised here.
                _SingleCarbonCopySetting.PropertyChanged += (x, y) => 
                {
                    if (y.PropertyName == SingleCarbonCopySetting.CarbonCopyCountProperty)
                    {
                        NotifyPropertyChange(CarbonCopySettingListProperty);
                    }
                };
                this.CarbonCopySettingList.Add(_SingleCarbonCopySetting);
            }

            // Starts empty. ValidateCarbonCopySettings fills it once the number of usable sources
            // is known.
            this.CarbonCopySettingFilteredList = new ObservableCollection<SingleCarbonCopySetting>();
        }

        /// <summary>
        /// Reads the on/off choice, then the shared original copy count with its range, then each
        /// set's count, source and type. Any failed read returns STATUS_NOT_AVAILABLE at once;
        /// later sets stay unread, and the tab listener and summary tree registration below are
        /// skipped.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Fills _CarbonCopy with the current choice and _CarbonCopyList with the options the
            // capabilities offer.
            if (GetPTPCFeatureProperties<CarbonCopyValue>(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket,
                ref _CarbonCopy, out _CarbonCopyList) != ErrStatus.STATUS_OK)
                return ErrStatus.STATUS_NOT_AVAILABLE;

            // Original Copy Count (shared for all settings)
            if (GetPTPCParameterInitInt(null, vmPTPCOriginalCopyCountFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket,
                ref _CarbonCopyOriginalCopyCount, ref _CarbonCopyOriginalCopyCountMinValue, ref _CarbonCopyOriginalCopyCountMaxValue) != ErrStatus.STATUS_OK)
                return ErrStatus.STATUS_NOT_AVAILABLE;

            // Sets are read in index order, each from its own three parameter names built by the
            // constructor.
            for (int carbonCopySettingCounter = 0; carbonCopySettingCounter < this.CarbonCopySettingList.Count; carbonCopySettingCounter++)
            {
                // Copy Count (dependent on carbon copy setting count)
                int copyCount = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCount;
                // Properties cannot be passed by ref, so the count and its bounds are copied to
                // locals, read into, and then written back to the set.
                int copyCountMin = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCountMinValue;
                int copyCountMax = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCountMaxValue;

                if (GetPTPCParameterInitInt(null, this.vmPTPCCarbonCopyCopyCountParameterNameList[carbonCopySettingCounter], ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket,
                    ref copyCount, ref copyCountMin, ref copyCountMax) != ErrStatus.STATUS_OK)
                    return ErrStatus.STATUS_NOT_AVAILABLE;
            
                this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCount = copyCount;
                this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCountMinValue = copyCountMin;
                this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCountMaxValue = copyCountMax;


                // Media Source (dependent on carbon copy setting count)
                int mediaSourceMinValue = 0;
                int mediaSourceMaxValue = 0;
                string mediaSource = string.Empty;
                // The source comes back as a string and is compared with each list element's enum
                // name.
                if (GetPTPCParameterInitString(null, vmPTPCCarbonCopyMediaSourceParameterNameList[carbonCopySettingCounter], ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket,
                    ref mediaSource, ref mediaSourceMinValue, ref mediaSourceMaxValue) != ErrStatus.STATUS_OK)
                    return ErrStatus.STATUS_NOT_AVAILABLE;

                // Fallback order is the exact enum-name match, then the AutoSelect entry, then the
                // first entry in the list.
                this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSourceList.Find(x => x.enumType.ToString() == mediaSource);
                if (this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource == null)
                {
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource = (this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSourceList.Find(x => x.enumType.ToString() == "AutoSelect"));
                }
                if (this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource == null)
                {
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSourceList.First();
                }


                // Media Type (dependent on carbon copy setting count)
                string mediaType = string.Empty;
                // Uses the same pattern as the source. The string is matched by enum name, falling
                // back to the Unspecified entry and then to the first entry.
                if (GetPTPCParameterInitString(null, this.vmPTPCCarbonCopyMediaTypeParameterNameList[carbonCopySettingCounter], ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref paramFromCap, ref paramFromTicket,
                    ref mediaType, ref mediaSourceMinValue, ref mediaSourceMaxValue) != ErrStatus.STATUS_OK)
                    return ErrStatus.STATUS_NOT_AVAILABLE;

                // Set the corresponding value for this SingleCarbonCopySetting
                this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaTypeList.FirstOrDefault(
                    x => x.enumType.ToString() == mediaType);
                if (this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType == null)
                {
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaTypeList.FirstOrDefault(
                        x => x.enumType.ToString() == "Unspecified");
                }
                if (this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType == null)
                {
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaTypeList.First();
                }
            }

            // Make sure we append ourselves still to the list of tabs after we possibly go invisible
            helperContainer.TabChangeMgr.AddListenerToTab(TabEnum.Basic, this.IsTabChangeOK);

            // Ok, now add ourselves to the summary tree
            bool hideOtherTabs = false;
            // The enum member's name is the key looked up in the queue property bag. If the
            // container or bag is null, the null-conditional skips the lookup, hideOtherTabs stays
            // false, and the entry is added.
            string mode = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            helperContainer?.QueuePropertyBag?.GetBool(mode, out hideOtherTabs);

            if (!hideOtherTabs)
            {
                // Registers the carbon copy entry under the Basic heading with the current
                // choice's display name. UpdateSummaryTree later edits this same entry.
                var featureModel = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                featureModel.AddToSummaryTree(Properties.Resources.CarbonCopy, CarbonCopy.displayName, Properties.Resources.Basic);
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Runs after initialization. ValidateCarbonCopySettings trims the sets to the usable
        /// sources before CanModifyFeature is raised for the view, and then the base class finishes
        /// its own step.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            this.ValidateCarbonCopySettings();
            if (this.CarbonCopyBool && this.CarbonCopySettingList != null)
            {
                this.CarbonCopySettingList.TrueForAll(x => x.CarbonCopyCount == 0);
            }
            NotifyPropertyChange(CanModifyFeatureProperty);

            return base.FinalInitialization();
        }

        /// <summary>
        /// Cover, insert, interleaving and binding changes only alter the result of
        /// CanModifyFeature, so only that property is re-raised. Size and duplex changes can change
        /// which sources and types apply, so the sets are validated again.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            bool IsDisbledFromKM = false;
            ErrStatus vmStatus = ErrStatus.STATUS_OK;

            switch (featureType)
            {
                case FeatureType.Cover:
                case FeatureType.PageInsert:
                case FeatureType.TransparencyInterleaving:
                case FeatureType.BindAllDocuments:
                case FeatureType.ChapterPageInsert:
                    NotifyPropertyChange(CanModifyFeatureProperty);
                    break;

                case FeatureType.PrintSize:         // All of those features just need the validation
                case FeatureType.Duplex:
                case FeatureType.PageSize:
                    this.ValidateCarbonCopySettings();
                    break;

                // A NetManager notification carries the FVMValue in args[0] and the new
                // NetManagerValue in args[1]. Any NetManager notification skips the policy check
                // below.
                case FeatureType.KMNetManager:
                    if (((KNetManagerViewModel.FVMValue)args[0]) == KNetManagerViewModel.FVMValue.NetManager)
                    {
                        IsDisbledFromKM = true;
                        if (((KNetManagerViewModel.NetManagerValue)args[1]) == KNetManagerViewModel.NetManagerValue.Off)
                        {
                            // Setting FVMIsEnabled to true does not re-enable the option while a
                            // conflicting feature is on, because CanModifyFeature also checks
                            // those features.
                            FVMIsEnabled = true;
                            NotifyPropertyChange(CanModifyFeatureProperty);
                        }
                    }
                    break;
            }

            // For every other notification, including other net-manager values, the current
            // policies are applied again, which can force carbon copy off.
            if (!IsDisbledFromKM)
            {
                this.ProcessChangeWithNetManager();
            }

            return vmStatus;
        }

        /// <summary>
        /// Writes the on/off option first, then replaces the original copy count init and each
        /// set's three inits. Every init is removed first and added back only while the option is
        /// On, so Off leaves none of them in the ticket. Status starts as STATUS_NG and is then
        /// replaced by the result of the feature write.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus status = ErrStatus.STATUS_NG;

            if (this.CarbonCopy.enumType == CarbonCopyValue.On)
            {
                if (this.CarbonCopySettingList != null)
                {
                    // Corner case where they've enabled carbon copy (and we have properly reset all carbon copy settings), but they aren't allowed to use this feature
                    if (this.CarbonCopySettingList.TrueForAll(x => x.CarbonCopyCount == 0))
                    {
                        // The field is set directly, so no change notification fires. Off is then
                        // written below, and every parameter init is removed instead of added.
                        _CarbonCopy = _CarbonCopyList.FirstOrDefault(x => x.enumType == CarbonCopyValue.Off);
                    }
                }
            }

            // Both the capability and ticket forms of JobCarbonCopy are looked up for this write.
            PSFeature feature = kxPTPCHelper.GetFeatureFromPrintCapabilities(vmPTPCFeatureName[0, 0], vmPTPCFeatureName[0, 1]);
            PSFeature featureFromTicket = kxPTPCHelper.GetFeatureFromPrintTicket(vmPTPCFeatureName[0, 0], vmPTPCFeatureName[0, 1]);
            // The option is written under the psk namespace as the enum name, Off or On.
            status = SetPTPCFeatureOption(UriString.psk, this.CarbonCopy.enumType.ToString(), feature, featureFromTicket);

            if (status == ErrStatus.STATUS_OK)
            {
                // Remove the OriginalCopyCount ParamInit 
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCOriginalCopyCountFeatureName[0, 0], vmPTPCOriginalCopyCountFeatureName[0, 1]);

                // Only add parameter inits if Carbon Copy is on
                if (this.CarbonCopy.enumType == CarbonCopyValue.On)
                {
                    // The original copy count init is typed as an integer and added only while the
                    // option is On.
                    PSParameterInit psParameterInit = kxPTPCHelper.CreateNewParameterInit(vmPTPCOriginalCopyCountFeatureName[0, 0], vmPTPCOriginalCopyCountFeatureName[0, 1], ValueString.integerVal);
                    psParameterInit.Value = this.CarbonCopyOriginalCopyCount.ToString();
                    status = kxPTPCHelper.AddNewParameterInitToPrintTicket(psParameterInit);
                }
            }

            // Status is checked only at the start of each set, so it reflects the last add made
            // for the previous set. Within one set, all three removals and adds run and each add
            // overwrites status. If set 3's last add fails, sets 4 to 16 are left as they were in
            // the ticket.
            for (int carbonCopySettingCounter = 0; carbonCopySettingCounter < this.CarbonCopySettingList.Count; carbonCopySettingCounter++)
            {
                if (status == ErrStatus.STATUS_OK)
                {
                    // Remove the CarbonCopyCount ParamInit 
                    kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCCarbonCopyCopyCountParameterNameList[carbonCopySettingCounter][0, 0],
                        vmPTPCCarbonCopyCopyCountParameterNameList[carbonCopySettingCounter][0, 1]);

                    // Only add parameter inits if Carbon Copy is on
                    if (this.CarbonCopy.enumType == CarbonCopyValue.On)
                    {
                        PSParameterInit psParameterInit = kxPTPCHelper.CreateNewParameterInit(vmPTPCCarbonCopyCopyCountParameterNameList[carbonCopySettingCounter][0, 0],
                            vmPTPCCarbonCopyCopyCountParameterNameList[carbonCopySettingCounter][0, 1], ValueString.integerVal);
                        // Values are written as the integer count and as enum names, the same
                        // names InitializeDataFromPrintTicketPrintCapabilities compares against
                        // when reading.
                        psParameterInit.Value = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCount.ToString();
                        status = kxPTPCHelper.AddNewParameterInitToPrintTicket(psParameterInit);
                    }

                    // Now remove the CarbonCopyMediaSource param inits
                    kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCCarbonCopyMediaSourceParameterNameList[carbonCopySettingCounter][0, 0],
                        vmPTPCCarbonCopyMediaSourceParameterNameList[carbonCopySettingCounter][0, 1]);

                    // Only add parameter inits if Carbon Copy is on
                    if (this.CarbonCopy.enumType == CarbonCopyValue.On)
                    {
                        PSParameterInit psParameterInit = kxPTPCHelper.CreateNewParameterInit(vmPTPCCarbonCopyMediaSourceParameterNameList[carbonCopySettingCounter][0, 0],
                            vmPTPCCarbonCopyMediaSourceParameterNameList[carbonCopySettingCounter][0, 1], ValueString.stringVal);
                        psParameterInit.Value = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource.enumType.ToString();
                        status = kxPTPCHelper.AddNewParameterInitToPrintTicket(psParameterInit);
                    }

                    // Finally remove the CarbonCopyMediaType param inits
                    kxPTPCHelper.RemoveParameterInitFromPrintTicket(vmPTPCCarbonCopyMediaTypeParameterNameList[carbonCopySettingCounter][0, 0],
                        vmPTPCCarbonCopyMediaTypeParameterNameList[carbonCopySettingCounter][0, 1]);

                    // Only add parameter inits if Carbon Copy is on
                    if (this.CarbonCopy.enumType == CarbonCopyValue.On)
                    {
                        PSParameterInit psParameterInit = kxPTPCHelper.CreateNewParameterInit(vmPTPCCarbonCopyMediaTypeParameterNameList[carbonCopySettingCounter][0, 0],
                            vmPTPCCarbonCopyMediaTypeParameterNameList[carbonCopySettingCounter][0, 1], ValueString.stringVal);
                        psParameterInit.Value = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType.enumType.ToString();
                        status = kxPTPCHelper.AddNewParameterInitToPrintTicket(psParameterInit);
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Sets are stored as one XML string under CarbonCopySettings. Each is converted to
        /// SingleCarbonCopySettingSerializable holding its count, bounds, and source and type
        /// enums. The on/off choice and the original copy count are saved separately through the
        /// base helpers.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // First change the CarbonCopySettings over to a serializable class
            List<SingleCarbonCopySettingSerializable> ccSettingSerializableList = new List<SingleCarbonCopySettingSerializable>();

            foreach (SingleCarbonCopySetting ccSetting in this.CarbonCopySettingList)
            {
                ccSettingSerializableList.Add(
                    new SingleCarbonCopySettingSerializable()
                    {
                        Count = ccSetting.CarbonCopyCount,
                        CountMin = ccSetting.CarbonCopyCountMinValue,
                        CountMax = ccSetting.CarbonCopyCountMaxValue,
                        MediaSource = ccSetting.CarbonCopyMediaSource.enumType,
                        MediaType = ccSetting.CarbonCopyMediaType.enumType
                    });
            }

            // Do a XML serialize to save these settings as a string
            StringBuilder sb = new StringBuilder();
            // The StringWriter appends to sb, so sb holds the full XML once the using block has
            // disposed the writer.
            using (StringWriter writer = new StringWriter(sb))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<SingleCarbonCopySettingSerializable>));
                serializer.Serialize(writer, ccSettingSerializableList);
            }
            // This key must match the one RestoreState and IsResetPossible read back.
            propertyStorage.SaveProperty("CarbonCopySettings", sb.ToString());

            this.HandleSaveStateFeatureType<CarbonCopyValue>(this._CarbonCopy, this._CarbonCopyList, CarbonCopyProperty, propertyStorage);
            this.HandleSaveProperty<int>(this._CarbonCopyOriginalCopyCount, CarbonCopyOriginalCopyCountProperty, propertyStorage);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Restores the sets first, then the original copy count and the on/off choice through the
        /// helpers, passing their defaults and the restore type. It then raises CarbonCopyBool and
        /// refreshes the summary tree.
        /// </summary>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // First get the CarbonCopySettings which are saved as an xml serialized string
            String ccSettingString = propertyStorage.RestoreProperty("CarbonCopySettings") as String;
            // A missing or non-string property leaves this null, and the sets keep their current
            // values.
            List<SingleCarbonCopySettingSerializable> ccSettingSerializableList = null;

            // Do a XML deserialize to reset these settings from the string
            if (ccSettingString != null)
            {
                using (StringReader reader = new StringReader(ccSettingString))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<SingleCarbonCopySettingSerializable>));
                    ccSettingSerializableList = serializer.Deserialize(reader) as List<SingleCarbonCopySettingSerializable>;
                }
            }

            // And create the new SingleCarbonCopySettingsSerializable
            if (ccSettingSerializableList != null)
            {
                // Only the overlap is restored. With sixteen live sets and ten saved, sets 11 to
                // 16 keep their current values.
                for (int ccSerializedCounter = 0; ccSerializedCounter < CarbonCopySettingList.Count && ccSerializedCounter < ccSettingSerializableList.Count; ccSerializedCounter++)
                {
                    // Count and maximum are capped at the original copy count's maximum. For
                    // example, with that maximum at 10, a saved count of 12 is restored as 10; the
                    // minimum is copied as saved.
                    if (ccSettingSerializableList[ccSerializedCounter].Count > _CarbonCopyOriginalCopyCountMaxValue)
                    {
                        CarbonCopySettingList[ccSerializedCounter].CarbonCopyCount = _CarbonCopyOriginalCopyCountMaxValue;
                    }
                    else
                    {
                        CarbonCopySettingList[ccSerializedCounter].CarbonCopyCount = ccSettingSerializableList[ccSerializedCounter].Count;
                    }
                    CarbonCopySettingList[ccSerializedCounter].CarbonCopyCountMinValue = ccSettingSerializableList[ccSerializedCounter].CountMin;

                    if (ccSettingSerializableList[ccSerializedCounter].CountMax > _CarbonCopyOriginalCopyCountMaxValue)
                    {
                        CarbonCopySettingList[ccSerializedCounter].CarbonCopyCountMaxValue = _CarbonCopyOriginalCopyCountMaxValue;
                    }
                    else
                    {
                        CarbonCopySettingList[ccSerializedCounter].CarbonCopyCountMaxValue = ccSettingSerializableList[ccSerializedCounter].CountMax;
                    }

                    // Saved enums are matched against the current lists. A source or type that is
                    // no longer offered falls back to the first list entry.
                    CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaSource = CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaSourceList.Find(x => x.enumType ==
                        ccSettingSerializableList[ccSerializedCounter].MediaSource) ?? CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaSourceList.FirstOrDefault();
                    CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaType = CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaTypeList.FirstOrDefault(x => 
                        x.enumType == ccSettingSerializableList[ccSerializedCounter].MediaType) ?? CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaTypeList.FirstOrDefault();
                }
            }

            this.HandleRestoreProperty<int, FVMValue>(ref _CarbonCopyOriginalCopyCount, _CarbonCopyOriginalCopyCountDefault, CarbonCopyOriginalCopyCountProperty, 
                FVMValue.OriginalCopyCount, type, propertyStorage);
            this.HandleRestoreStateFeatureType<CarbonCopyValue, FVMValue>(ref _CarbonCopy, _CarbonCopyDefault, _CarbonCopyList, CarbonCopyProperty, 
                FVMValue.CarbonCopy, type, propertyStorage);
            // Raised explicitly because CarbonCopyBool is derived from _CarbonCopy.
            NotifyPropertyChange(CarbonCopyBoolProperty);

            this.UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Refreshes each set's source and type lists and replaces any selection no longer listed
        /// with the first entry. It then sizes the filtered list to the number of sources not
        /// constrained as DeviceSettings, and returns STATUS_OK on every path. It reads
        /// CarbonCopySettingList[0], so the list must be non-empty.
        /// </summary>
        private ErrStatus ValidateCarbonCopySettings()
        {
            ErrStatus Status = ErrStatus.STATUS_OK;

            for (int carbonCopySettingCounter = 0; carbonCopySettingCounter < this.CarbonCopySettingList.Count; carbonCopySettingCounter++)
            {
                // Media Source
                this.CarbonCopySettingList[carbonCopySettingCounter].ResetSourceList();
                if (!CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSourceList.Contains(CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource))
                {
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSourceList.FirstOrDefault();
                }

                // Media Type
                this.CarbonCopySettingList[carbonCopySettingCounter].UpdateCarbonCopyMediaTypeList();
                if (!CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaTypeList.Contains(CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType))
                {
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaTypeList.FirstOrDefault();
                }
            }

            // Now handle CarbonCopyFilteredList (we need to filter out the number of CarbonCopys that we can have)
            // First get the number of valid tray inputs, subtracting our "DeviceSetting" InputSettings
            int validCarbonCopySouceCount = this.CarbonCopySettingList[0].CarbonCopyMediaSourceList.Count(x => x.constraint != ConstraintType.DeviceSettings);

            // And remove the copy count (only 0 is allowed)
            for (int carbonCopySettingCounter = validCarbonCopySouceCount; carbonCopySettingCounter < this.CarbonCopySettingList.Count; carbonCopySettingCounter++)
            {
                // For example, five sources with one marked DeviceSettings give 4 usable ones, so
                // sets at indices 4 to 15 are zeroed. A filtered list that starts empty then ends
                // up holding sets 1 to 4.
                this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCount = 0;
            }

            // Just to be safe, if our CarbonCopyFilteredList is not set to equal the number of tray inputs that we're allowed to have, add the missing ones
            // to the end
            for (int carbonCopySettingCounter = this.CarbonCopySettingFilteredList.Count(); carbonCopySettingCounter < validCarbonCopySouceCount; carbonCopySettingCounter++)
            {
                // Appends from the full list starting at the filtered list's current length, so
                // order stays aligned only while the filtered list is a prefix of the full list,
                // as it is when built here.
                this.CarbonCopySettingFilteredList.Add(this.CarbonCopySettingList[carbonCopySettingCounter]);
            }

            // There is no increment because RemoveAt shifts later items down. The same index is
            // removed until the count equals the allowed number, and a list that is already short
            // enough skips the loop.
            for (int carbonCopySettingCounter = validCarbonCopySouceCount; carbonCopySettingCounter < this.CarbonCopySettingFilteredList.Count; )
            {
                this.CarbonCopySettingFilteredList.RemoveAt(carbonCopySettingCounter);
            }

            return Status;
        }

        /// <summary>
        /// Registered as a Basic tab listener during initialization. It refuses the change only
        /// when carbon copy is on and every set's count is 0, and then returns the Basic title and
        /// CarbonCopyErrorNoSettings message resource names. Otherwise both names are null and the
        /// change is allowed.
        /// </summary>
        public bool IsTabChangeOK(out string messageResourceName, out string titleResourceName)
        {
            bool isTabChangeOK = true;
            messageResourceName = null;
            titleResourceName = null;

            // If we are worried about this, i.e. we are currently showing the Carbon Copy page but we do not want it on
            if (this.CarbonCopyBool)
            {
                if (this.CarbonCopySettingList != null)
                {
                    // If this is true, there hasn't been any carbon copies set up yet
                    if (this.CarbonCopySettingList.TrueForAll(x => x.CarbonCopyCount == 0))
                    {
                        titleResourceName = "Basic";
                        messageResourceName = "CarbonCopyErrorNoSettings";
                        isTabChangeOK = false;
                    }
                }
            }

            return isTabChangeOK;
        }

        #region properties
        [SnapShotMemberAttribute()]
        public bool CanModifyFeature
        {
            // Computed on every read from the other view models, so CanModifyFeatureProperty is
            // re-raised whenever one of them changes. A missing view model counts as off, and
            // Booklet is the only BindAllDocuments value that blocks changes.
            get
            {
                // Disable this functionality if any tabs which conflict with this feature are checked
                CoverViewModel coverViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Cover) as CoverViewModel;
                PageInsertViewModel pageInsertViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.PageInsert) as PageInsertViewModel;
                ChapterPageInsertViewModel chapterPageInsertViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.ChapterPageInsert) as ChapterPageInsertViewModel;
                TransparencyInterleavingViewModel transInterleaveViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.TransparencyInterleaving) as TransparencyInterleavingViewModel;
                BindAllDocumentsViewModel bindAllDocumentsViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.BindAllDocuments) as BindAllDocumentsViewModel;

                // Return false if any of the conflicting features is on
                if (coverViewModel != null && coverViewModel.CoverBool == true)
                {
                    return false;
                }

                if (pageInsertViewModel != null && pageInsertViewModel.PageInsertBool == true)
                {
                    return false;
                }

                if (chapterPageInsertViewModel != null && chapterPageInsertViewModel.ChapterPageInsertBool == true)
                {
                    return false;
                }

                if (transInterleaveViewModel != null && transInterleaveViewModel.TransInterleaveBool == true)
                {
                    return false;
                }

                if (bindAllDocumentsViewModel != null && bindAllDocumentsViewModel.BindAllDocuments != null && bindAllDocumentsViewModel.BindAllDocuments.enumType == BindAllDocumentsViewModel.BindAllDocumentsValue.Booklet)
                {
                    return false;
                }

                // Otherwise return a boolean enable/disable from above
                return FVMIsEnabled == true;
            }
        }

        // CarbonCopy
        private FListElement<CarbonCopyValue> _CarbonCopy;
        /// <summary>
        /// Ignores null, an unchanged value, a value not in _CarbonCopyList, and any change while
        /// CanModifyFeature is false. HandleValueChange receives a lambda that reads the new enum
        /// under FVMValue.CarbonCopy, plus both property names to raise.
        /// </summary>
        public FListElement<CarbonCopyValue> CarbonCopy
        {
            get { return _CarbonCopy; }
            set
            {
                if (value != null && value != _CarbonCopy && this.CanModifyFeature && _CarbonCopyList != null && _CarbonCopyList.Contains(value))
                {
                    this.HandleValueChange(ref this._CarbonCopy, value, this._CarbonCopyList, new Dictionary<FVMValue, Func<object>>()
                    {
                        {FVMValue.CarbonCopy, () => this._CarbonCopy?.enumType },
                    }, CarbonCopyBoolProperty, CarbonCopyProperty);
                }
            }
        }
        protected const string CarbonCopyProperty = "CarbonCopy";

        /// <summary>
        /// Returns the same list instance as the backing field, which initialization fills.
        /// </summary>
        public List<FListElement<CarbonCopyViewModel.CarbonCopyValue>> CarbonCopyList
        {
            get { return _CarbonCopyList; }
        }
        private List<FListElement<CarbonCopyValue>> _CarbonCopyList;
        protected const string CarbonCopyListProperty = "CarbonCopyList";

        // CarbonCopyBool
        [SnapShotMemberAttribute()]
        public bool CarbonCopyBool
        {
            // Any value other than Off reads as on, and a null choice reads as false.
            get
            {
                if (_CarbonCopy != null && _CarbonCopy.enumType != CarbonCopyValue.Off)
                    return true;
                else
                    return false;
            }
            // Uses the same guards as CarbonCopy plus a non-null set list. True goes through the
            // CarbonCopy setter with the first element whose value is non-zero; false writes Off
            // inside HandleValueChange. The summary tree is refreshed in both cases, even if the
            // CarbonCopy setter then ignores the value.
            set
            {
                if (value != CarbonCopyBool && this.CanModifyFeature && _CarbonCopyList != null && this.CarbonCopySettingList != null)
                {
                    if (value == true)
                        CarbonCopy = _CarbonCopyList.FirstOrDefault(x => (uint)x.enumType != 0);
                    else
                    {
                        this.HandleValueChange(() =>
                        {
                            _CarbonCopy = _CarbonCopyList.FirstOrDefault(x => x.enumType == CarbonCopyValue.Off);
                        }, new Dictionary<FVMValue, Func<object>>()
                        {
                            {FVMValue.CarbonCopy, () => this._CarbonCopy?.enumType },
                        }, CarbonCopyBoolProperty, CarbonCopyProperty);
                    }

                    UpdateSummaryTree();
                }
            }
        }
        protected const string CarbonCopyBoolProperty = "CarbonCopyBool";

        // CarbonCopyOriginalCopyCount
        protected int _CarbonCopyOriginalCopyCountDefault;
        private int _CarbonCopyOriginalCopyCount;
        public int CarbonCopyOriginalCopyCount
        {
            get { return _CarbonCopyOriginalCopyCount; }
            set
            {
                // Accepts only a changed value inside the inclusive range read from the
                // capabilities, and only while CanModifyFeature is true. For example, with a range
                // of 1 to 10, both 0 and 11 are ignored without any notice.
                if (value != this._CarbonCopyOriginalCopyCount && this.CanModifyFeature && value >= this._CarbonCopyOriginalCopyCountMinValue && value <= this._CarbonCopyOriginalCopyCountMaxValue)
                {
                    Action CopyCountChanged = () => { this._CarbonCopyOriginalCopyCount = value; };
                    this.HandleValueChange(CopyCountChanged, new Dictionary<FVMValue, Func<object>>()
                    {
                        {FVMValue.OriginalCopyCount, () => this._CarbonCopyOriginalCopyCount },
                    }, CarbonCopyOriginalCopyCountProperty);
                }
            }
        }
        protected const string CarbonCopyOriginalCopyCountProperty = "CarbonCopyOriginalCopyCount";

        /// <summary>
        /// These read-only bounds are filled by reference during initialization and also cap
        /// restored set counts.
        /// </summary>
        private int _CarbonCopyOriginalCopyCountMinValue;
        public int CarbonCopyOriginalCopyCountMinValue
        {
            get { return _CarbonCopyOriginalCopyCountMinValue; }
        }

        private int _CarbonCopyOriginalCopyCountMaxValue;
        public int CarbonCopyOriginalCopyCountMaxValue
        {
            get { return _CarbonCopyOriginalCopyCountMaxValue; }
        }

        // Used to store a list of CarbonCopySettings
        protected const string CarbonCopySettingListProperty = "CarbonCopySettingList";
        /// <summary>
        /// Holds sixteen entries after the full constructor, with indices lining up with the
        /// parameter name lists.
        /// </summary>
        public List<SingleCarbonCopySetting> CarbonCopySettingList { get; private set; }


        // And the filtered CarbonCopySettingList, which is actually bound in the UI to the view
        [SnapShotMemberAttribute()]
        public ObservableCollection<SingleCarbonCopySetting> CarbonCopySettingFilteredList { get; private set; }
        #endregion

        #region given methods
        public virtual ErrStatus InitializeDefaults()
        {
            // Currently, everything is read through the print ticket, so there's no need to do anything here
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Writes defaults straight to the fields, so the CanModifyFeature and range checks in the
        /// setters do not apply. For the same reason it sets IsModified and raises the
        /// notifications itself, and it refreshes the summary tree at the end.
        /// </summary>
        public virtual ErrStatus RestoreDefault()
        {
            // Need to check all the properties with defaults and restore them
            if (this.CarbonCopy.enumType != _CarbonCopyDefault)
            {
                IsModified = true;
                _CarbonCopy = FListUtil.GetElementFromList(_CarbonCopyList, _CarbonCopyDefault);
                NotifyPropertyChange(CarbonCopyBoolProperty);
                NotifyPropertyChange(CarbonCopyProperty);
            }

            if (this._CarbonCopyOriginalCopyCount != this._CarbonCopyOriginalCopyCountDefault)
            {
                IsModified = true;
                this._CarbonCopyOriginalCopyCount = this._CarbonCopyOriginalCopyCountDefault;
                NotifyPropertyChange(CarbonCopyOriginalCopyCountProperty);
            }

            // If they set Carbon Copy to off, right after turning it on, this block should come into play and set the various settings to the basic/default settings
            // This happens to the other featurePropertyItems when you change a feature, but since the FeaturePropertyItems for the Carbon Copy only handle the Carbon Copy option
            // This happens automatically, but it does not set any of the settings within the Carbon Copy option, so we have to do that here

            if (this.CarbonCopy.enumType == CarbonCopyValue.Off)
            {
                // Runs only when the result is Off. Each set is reset to the AutoSelect source,
                // the Unspecified type and a count of 0.
                for (int carbonCopySettingCounter = 0; carbonCopySettingCounter < this.CarbonCopySettingList.Count; carbonCopySettingCounter++)
                {
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSource = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaSourceList.FirstOrDefault(x => x.enumType == SourceViewModel.SourceValue.AutoSelect);
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaType = this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyMediaTypeList.FirstOrDefault(x => x.enumType == MediaTypeViewModel.MediaTypeValue.Unspecified);
                    this.CarbonCopySettingList[carbonCopySettingCounter].CarbonCopyCount = 0;
                }
            }

            UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Copies new defaults for the on/off choice and the original copy count from storage;
        /// individual sets have no stored default here.
        /// </summary>
        public virtual ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            this.HandleChangeDefaultSettingFeatureType<CarbonCopyValue>(ref this._CarbonCopyDefault, this._CarbonCopyList, CarbonCopyProperty, propertyStorage);
            this.HandleChangeDefaultSettingPropertyType<int>(ref this._CarbonCopyOriginalCopyCountDefault, 
                CarbonCopyOriginalCopyCountProperty, propertyStorage);

            return ErrStatus.STATUS_OK;
        }
        public virtual ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        /// <summary>
        /// Only the on/off choice is compared. A stored value that differs from the default is
        /// added to the profile detail list as an enum setting.
        /// </summary>
        public virtual ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            CarbonCopyValue ReadVal;

            if (this.HandleGetDiffFromDefaultFeatureType<CarbonCopyValue>(out ReadVal, this.CarbonCopyList, CarbonCopyProperty, propertyStorage) == ErrStatus.STATUS_OK)
            {
                if (ReadVal != this._CarbonCopyDefault)
                {
                    profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.CarbonCopy, ProfileDetailType.Enum, ReadVal);
                }
            }

            return ErrStatus.STATUS_OK;
        }
        public virtual ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        public virtual ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        public virtual ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        /// <summary>
        /// Returns true if the stored on/off choice differs from the current one, or if any set in
        /// the overlap of live and stored sets differs in count, source or type. Bounds and the
        /// original copy count are not compared. If the helper does not return STATUS_OK, the check
        /// moves on to the sets.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            CarbonCopyValue Val;

            if (this.HandleGetDiffFromDefaultFeatureType<CarbonCopyValue>(out Val, this.CarbonCopyList, CarbonCopyProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (this.CarbonCopy.enumType != Val)
                {
                    return true;
                }
            }

            // Now handle the Carbon Copy Settings to see if we have any resets possible
            // Start by gathering the string
            String ccSettingString = baseStorage.RestoreProperty("CarbonCopySettings") as String;
            List<SingleCarbonCopySettingSerializable> ccSettingSerializableList = null;

            // Do a XML deserialize to reset those settings
            if (ccSettingString != null)
            {
                using (StringReader reader = new StringReader(ccSettingString))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<SingleCarbonCopySettingSerializable>));
                    ccSettingSerializableList = serializer.Deserialize(reader) as List<SingleCarbonCopySettingSerializable>;
                }
            }

            // And compare against the SingleCarbonCopySettingsSerializable
            if (ccSettingSerializableList != null)
            {
                int ccSerializedCounter = 0;
                for (; ccSerializedCounter < CarbonCopySettingList.Count && ccSerializedCounter < ccSettingSerializableList.Count; ccSerializedCounter++)
                {
                    if (this.CarbonCopySettingList[ccSerializedCounter].CarbonCopyCount != ccSettingSerializableList[ccSerializedCounter].Count)
                    {
                        return true;
                    }

                    // A stored source that is no longer in the list matches null, so any current
                    // selection then counts as a difference.
                    if (this.CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaSource != this.CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaSourceList.Find(x => x.enumType ==
                        ccSettingSerializableList[ccSerializedCounter].MediaSource))
                    {
                        return true;
                    }

                    if (this.CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaType != this.CarbonCopySettingList[ccSerializedCounter].CarbonCopyMediaTypeList.FirstOrDefault(x => x.enumType ==
                       ccSettingSerializableList[ccSerializedCounter].MediaType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
        #region kCTOtherVMs

        /// <summary>
        /// Stays null until PoliciesChanged supplies a dictionary. Null means unconstrained, while
        /// an empty dictionary counts as constrained but forces nothing off.
        /// </summary>
        private Dictionary<Modules.KNetManager.Policies, object> kNetPolicies = null;

        /// <summary>
        /// Any non-empty policy set turns carbon copy off and disables the feature, and
        /// CanModifyFeature is re-raised in either case.
        /// </summary>
        public ErrStatus ProcessChangeWithNetManager()
        {
            if (this.kNetPolicies != null && this.kNetPolicies?.Count != 0)
            {
                // Off is written before FVMIsEnabled is cleared, because the CarbonCopyBool setter
                // ignores changes once CanModifyFeature is false.
                this.CarbonCopyBool = false;
                this.FVMIsEnabled = false;
            }

            NotifyPropertyChange(CanModifyFeatureProperty);

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Reports a constraint whenever a dictionary has been supplied, even an empty one.
        /// </summary>
        public bool IsFeatureConstrained()
        {
            return (this.kNetPolicies != null);
        }

        /// <summary>
        /// Only stores the dictionary. It takes effect at the next ProcessChangeWithNetManager,
        /// which FeatureChangeNotificationReceiver calls.
        /// </summary>
        public void PoliciesChanged(Dictionary<Modules.KNetManager.Policies, object> kNetPolicies)
        {
            this.kNetPolicies = kNetPolicies;
        }

        /// <summary>
        /// Updates the entry added during initialization with the current choice's display name,
        /// and sets the NameWithColon entry to the Off resource.
        /// </summary>
        private void UpdateSummaryTree()
        {
            var featureModel = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
            featureModel.EditItemInSummaryTree(Properties.Resources.CarbonCopy, CarbonCopy.displayName);
            featureModel.EditItemInSummaryTree(Properties.Resources.NameWithColon, Properties.Resources.Off);
        }
        #endregion
    }
}
