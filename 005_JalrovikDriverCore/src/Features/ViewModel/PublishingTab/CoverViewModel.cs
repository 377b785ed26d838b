/*
 * Holds the cover settings of the publishing tab: whether a front and a back cover sheet are used,
 * which of their sides carry print, and which media source feeds each cover. Initialization reads
 * the cover options and source parameters from the print ticket and capabilities and adds a
 * cover-mode line to the summary tree. After that the bound properties change the values through
 * the base class's HandleValueChange. Notifications from duplex, N-up, booklet binding, poster,
 * carbon copy, transparency interleaving, destination and the net manager turn covers off or
 * narrow them. WriteToPrintTicket writes the result back, and the save, restore, profile and reset
 * members store and compare the same four values: front cover, back cover, front media and back
 * media.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.FinishingTab;
using Jalrovik.Driver.Core.Features.ViewModel.LayoutTab;
using Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KNetManager;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.LockSettings;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.PublishingTab
{
    /// <summary>
    /// Besides the base feature behaviour, the class takes part in profiles, the net manager, tab
    /// reset and locking through the interfaces it implements; most of the profile and lock members
    /// only return a fixed status or value.
    /// </summary>
    public class CoverViewModel: FeatureViewModelWithPTPCFeature, IProfileFeature, IKNetManagerFeature, ITabResetFeature, ILockFeature
    {
        /// <summary>
        /// Name handed to the base constructor with the feature type and the five subscription
        /// arrays.
        /// </summary>
        protected const string viewModelName = "CoverViewModel";
        /// <summary>
        /// Each array passed to the base constructor lists the feature types whose changes this
        /// view model receives. FeatureChangeNotificationReceiver has a case for each type listed
        /// in the first and third arrays.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = { FeatureType.KMNetManager };
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null; // dummy priority
        /// <summary>
        /// Each of these seven feature types has its own case in FeatureChangeNotificationReceiver,
        /// where it can turn covers off, clear back-side printing or reset inserter media.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.Duplex, FeatureType.NUp, FeatureType.BindAllDocuments, FeatureType.Poster, FeatureType.CarbonCopy, FeatureType.TransparencyInterleaving, FeatureType.Destination };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null; // dummy priority
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null; // dummy priority

        /// <summary>
        /// Name and URI of the back-cover feature that GetPTPCFeatureProperties picked from
        /// vmPTPCCoverBackName. The front cover's counterparts are vmPTPCNameUsed and
        /// vmPTPCUriUsed.
        /// </summary>
        protected string ptpcJobCoverBackName;
        protected string ptpcJobCoverBackUri;

        /// <summary>
        /// Back-cover feature nodes from the capabilities and from the ticket, kept so
        /// WriteToPrintTicket can set the chosen option on them.
        /// </summary>
        protected PSFeature featureCoverBackFromCap;
        protected PSFeature featureCoverBackFromTicket;

        /// <summary>
        /// Name and URI of the front-cover source parameter. They are set while reading the ticket
        /// when a front cover is on, and otherwise by the row lookup in WriteToPrintTicket.
        /// </summary>
        protected string ptpcJobCoverFrontMediaName;
        protected string ptpcJobCoverFrontMediaUri;

        /// <summary>
        /// Definition and ticket value of the front-cover source parameter. WriteToPrintTicket
        /// fetches the ticket value when it is still null and writes CoverMedia into it.
        /// </summary>
        protected PSParameterDef paramCoverFrontFromCap;
        protected PSParameterInit paramCoverFrontFromTicket;

        /// <summary>
        /// Back-cover source parameter name and URI, set by the same two paths as the front pair.
        /// </summary>
        protected string ptpcJobCoverBackMediaName;
        protected string ptpcJobCoverBackMediaUri;
        /// <summary>
        /// Back-cover source parameter definition and ticket value, used by WriteToPrintTicket the
        /// way the front pair is used.
        /// </summary>
        protected PSParameterDef paramCoverBackFromCap;
        protected PSParameterInit paramCoverBackFromTicket;

        /// <summary>
        /// One value holds both the on/off state of a cover and which of its sides carries print.
        /// NoCover means the cover is off, BlankCover means a cover with nothing printed on it. The
        /// PrintOnto properties read and set the front and back side as two flags over this one
        /// value, and ToString of the value is the option name written to the ticket.
        /// </summary>
        public enum CoverValue
        {
            NoCover = 0,
            BlankCover,
            PrintFront,
            PrintBack,
            PrintBoth,
        }
        /// <summary>
        /// Keys of the dictionaries passed to HandleValueChange and HandleRestoreStateFeatureType,
        /// each paired with a getter that returns the current value of that field.
        /// </summary>
        public enum FVMValue
        {
            CoverFront,
            CoverBack, 
            CoverMedia,
            CoverMediaBack
        };

        /// <summary>
        /// The five static subscription arrays go to the base together with the name, so every
        /// instance subscribes to the same feature types.
        /// </summary>
        public CoverViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
            : base(viewModelName, featureType, constraintManager, viewModelContainer, helperContainer,
                featureTypeSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3,
                featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
        {
        }
        /// <summary>
        /// Candidate ticket names for the front-cover feature, one row per {name, namespace URI}:
        /// row 0 is the document-level name and row 1 the job-level name. The four tables are
        /// aligned by row, and WriteToPrintTicket relies on this when it maps the feature name in
        /// use to the source parameter of the same row.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[2, 2] { {"DocumentCoverFront", UriString.psk}, {"JobPrimaryCoverFront", UriString.psk} };
        protected string[,] vmPTPCCoverBackName = new string[2, 2] { { "DocumentCoverBack", UriString.psk }, { "JobPrimaryCoverBack", UriString.psk } };
        /// <summary>
        /// Source parameter names in the same row order as the cover feature names, read only when
        /// a cover is on.
        /// </summary>
        protected string[,] vmPTPCCoverFrontSourceName = new string[2, 2] { { "DocumentCoverFrontSource", UriString.psk }, { "JobPrimaryCoverFrontSource", UriString.psk } };
        protected string[,] vmPTPCCoverBackSourceName = new string[2, 2] { { "DocumentCoverBackSource", UriString.psk }, { "JobPrimaryCoverBackSource", UriString.psk } };

        /// <summary>
        /// The steps run in order and the first failure returns STATUS_NOT_AVAILABLE, leaving the
        /// later fields unset. Front and back covers come first, then the media list, then the
        /// source of each cover that is on, and last the summary tree entry.
        /// </summary>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // Fills the front option list and the current front option. The feature name actually
            // used is stored in vmPTPCNameUsed, which WriteToPrintTicket later uses to find the
            // matching source row.
            if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _CoverFront, out _CoverFrontList) != ErrStatus.STATUS_OK)                    
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            
            // The same lookup for the back cover stores its own name, URI and feature nodes in the
            // back-cover fields.
            if (GetPTPCFeatureProperties(null, null, vmPTPCCoverBackName, ref ptpcJobCoverBackName, ref ptpcJobCoverBackUri, ref featureCoverBackFromCap, ref featureCoverBackFromTicket, ref _CoverBack, out _CoverBackList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            ViewModelContainer localViewModelContainer = viewModelContainer;
            // Both calls hand back the media list; the second one's list is the one kept. The
            // media chosen through the ref arguments is replaced below, where both selections are
            // taken from that final list.
            if (PublishingUtil.GetMediaSourceAndTypeList(localViewModelContainer, ref _CoverMedia, out _CoverMediaList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            if (PublishingUtil.GetMediaSourceAndTypeList(localViewModelContainer, ref _CoverMediaBack, out _CoverMediaList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // temp receives the source string read from the ticket and is reused for the back
            // cover after the front one.
            string temp = string.Empty;
            // The source parameter is read only when the front cover is on; with no cover the
            // first media entry is used. If the ticket's source string matches no enumType in the
            // list, FirstOrDefault gives null and CoverMedia starts out null.
            if (_CoverFront.enumType != CoverValue.NoCover)
            {
                // The priority values are needed by the call signature and are not used
                // afterwards.
                int newPriority = 0;
                int maxPriority = 0;
                if (GetPTPCParameterInitString(null, vmPTPCCoverFrontSourceName, ref ptpcJobCoverFrontMediaName, ref ptpcJobCoverFrontMediaUri, ref paramCoverFrontFromCap, ref paramCoverFrontFromTicket, ref temp, ref newPriority, ref maxPriority) != ErrStatus.STATUS_OK)
                {
                    return ErrStatus.STATUS_NOT_AVAILABLE;
                }
                _CoverMedia = _CoverMediaList.FirstOrDefault(x => x.enumType == temp);
            }
            else
            {
                _CoverMedia = _CoverMediaList.FirstOrDefault();
            }
            // Same rule for the back cover: read its source parameter only when it is on,
            // otherwise take the first media entry.
            if (_CoverBack.enumType != CoverValue.NoCover)
            {
                int newPriority = 0;
                int maxPriority = 0;
                if (GetPTPCParameterInitString(null, vmPTPCCoverBackSourceName, ref ptpcJobCoverBackMediaName, ref ptpcJobCoverBackMediaUri, ref paramCoverBackFromCap, ref paramCoverBackFromTicket, ref temp, ref newPriority, ref maxPriority) != ErrStatus.STATUS_OK)
                {
                    return ErrStatus.STATUS_NOT_AVAILABLE;
                }
                _CoverMediaBack = _CoverMediaList.FirstOrDefault(x => x.enumType == temp);
            }
            else
            {
                _CoverMediaBack = _CoverMediaList.FirstOrDefault();
            }

            // hideOtherTabs stays false when the helper container or its property bag is null, and
            // then the summary entry is added.
            bool hideOtherTabs = false;
            string hideOtherTabsName = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            helperContainer?.QueuePropertyBag?.GetBool(hideOtherTabsName, out hideOtherTabs);
            if (!hideOtherTabs)
            {
                // The mode shown is chosen from the two covers. For example, front PrintFront with
                // back NoCover gives Front, and both covers on gives FrontAndBack.
                SummaryTreeViewModel localSummaryTreeVM = localViewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                string modeValue = Properties.Resources.Off;
                if (_CoverFront.enumType == CoverValue.NoCover && _CoverBack.enumType == CoverValue.NoCover)
                    modeValue = Properties.Resources.Off;
                else if ((_CoverFront.enumType != CoverValue.NoCover) && _CoverBack.enumType == CoverValue.NoCover)
                    modeValue = Properties.Resources.Front;
                else if (_CoverFront.enumType == CoverValue.NoCover && (_CoverBack.enumType != CoverValue.NoCover))
                    modeValue = Properties.Resources.Back;
                else if ((_CoverFront.enumType != CoverValue.NoCover) && (_CoverBack.enumType != CoverValue.NoCover))
                    modeValue = Properties.Resources.FrontAndBack;
                // UpdateSummaryTree later edits this entry under the same CoverMode key through
                // EditItemInSummaryTree.
                localSummaryTreeVM.AddToSummaryTree(Properties.Resources.CoverMode, modeValue, Properties.Resources.Publishing);
            }
            return ErrStatus.STATUS_OK;
        }
       

        /// <summary>
        /// CanModifyFeature is computed from other features' view models, so its change is raised
        /// here and bound controls read it again before the base finishing step runs.
        /// </summary>
        public override ErrStatus FinalInitialization()
        {
            NotifyPropertyChange(CanModifyFeatureProperty);
            return base.FinalInitialization();
        }

       
        /// <summary>
        /// Becomes false when carbon copy or transparency interleaving is on. It is also false when
        /// front-only covers are possible and either N-up is locked and on, or the N-up policy is
        /// on while covers are off. Otherwise it returns the base FVMIsEnabled. The CoverFront,
        /// CoverBack, CoverMedia and CoverMediaBack setters, and in part CoverBool, check this
        /// value.
        /// </summary>
        protected const string CanModifyFeatureProperty = "CanModifyFeature";
        [SnapShotMember]
        public bool CanModifyFeature
        {
            get
            {
                CarbonCopyViewModel vm = viewModelContainer.GetFeatureViewModel(FeatureType.CarbonCopy) as CarbonCopyViewModel;
                TransparencyInterleavingViewModel transparencyInterleavingViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.TransparencyInterleaving) as TransparencyInterleavingViewModel;
                if ((vm != null) && (vm.CarbonCopyBool))
                {
                    return false;
                }
                else if (transparencyInterleavingViewModel != null && transparencyInterleavingViewModel.TransInterleaveBool)
                {
                    return false;
                }

                // Comparing with == true makes a missing N-up view model count as false, not
                // throw.
                if (nupVm?.IsLockNup == true && nupVm?.NUpBool == true && CanDoFrontCoverOnly)
                {
                    return false;
                }

                // The policy case blocks only while covers are off, so covers that are already on
                // can still be changed and switched off. For example, with the policy on, covers
                // off and no booklet binding, this returns false.
                if (nupVm != null && nupVm.IsNUpPolicyEnabled && !CoverBool && CanDoFrontCoverOnly)
                {
                    return false;
                }

                return FVMIsEnabled;
            }
        }

        /// <summary>
        /// False only when the BindAllDocuments view model exists and its booklet binding edge is
        /// not Off. With booklet binding, CoverBool turns on both covers and CoverBackBool has no
        /// branch that turns the back cover off.
        /// </summary>
        protected const string CanDoFrontCoverOnlyProperty = "CanDoFrontCoverOnly";
        [SnapShotMember]
		public bool CanDoFrontCoverOnly 
        {
            get
            {
				BindAllDocumentsViewModel vm = viewModelContainer.GetFeatureViewModel(FeatureType.BindAllDocuments) as BindAllDocumentsViewModel;
                if (vm != null && vm.BindingEdgeBooklet != BindAllDocumentsViewModel.BookletBindingEdgeValue.Off)
                {                    
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Requires a duplex view model whose Duplex value is set and is not OneSided. Each cover
        /// media string is parsed case-insensitively as a MediaTypeValue; a value that does not
        /// parse, or a failed duplexable query, is skipped. Only a media type that msoContainer
        /// reports as not duplexable returns false.
        /// </summary>
        protected const string CanPrintOnBackSideProperty = "CanPrintOnBackSide";
        [SnapShotMember]
        public bool CanPrintOnBackSide
        {
            get
            {
                DuplexViewModel duplexViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Duplex) as DuplexViewModel;
                if (duplexViewModel?.Duplex == null || duplexViewModel.Duplex.enumType == DuplexViewModel.DuplexValue.OneSided)
                {
                    return false;
                }

                if (Enum.TryParse(_CoverMedia?.enumType?.ToString(), true, out MediaTypeViewModel.MediaTypeValue temp1)
                    && msoContainer.GetIsMediaTypeDuplexable(temp1, out var result) == ErrStatus.STATUS_OK
                    && !result)
                {
                    return false;
                }

                if (Enum.TryParse(_CoverMediaBack?.enumType?.ToString(), true, out MediaTypeViewModel.MediaTypeValue temp2)
                    && msoContainer.GetIsMediaTypeDuplexable(temp2, out var result1) == ErrStatus.STATUS_OK
                    && !result1)
                {
                    return false;
                }


                return true;
            }
        }
      

        /// <summary>
        /// The setter ignores null, the current element, any element not in _CoverFrontList, and
        /// any change while CanModifyFeature is false. The property is protected, so outside
        /// callers change the front cover only through CoverBool and the front PrintOnto flags.
        /// </summary>
        protected const string CoverFrontProperty = "CoverFront";
        private FListElement<CoverValue> _CoverFront;
        /// <summary>
        /// Front value used by RestoreDefault and by restore and diff comparisons.
        /// </summary>
        protected CoverValue _CoverFrontDefault = CoverValue.NoCover;
        protected FListElement<CoverValue> CoverFront
        {
            get
            {
                return _CoverFront;
            }
            set
            {
                if (value != null && value != _CoverFront)
                {
                    if (CanModifyFeature)
                    {
                        if (_CoverFrontList != null && _CoverFrontList.Contains(value))
                        {
                            // The names after the dictionary are the properties announced after
                            // the change. They cover everything derived from the front value, plus
                            // CanDoFrontCoverOnly and CanPrintOnBackSide.
                            HandleValueChange(ref _CoverFront, value, _CoverFrontList, new Dictionary<FVMValue, Func<object>>()
                            {
                                { FVMValue.CoverFront, () => _CoverFront?.enumType }
                            }, CoverBoolProperty, CoverFrontProperty, CoverFrontPrintOntoFrontProperty, CoverFrontPrintOntoBackProperty, CanDoFrontCoverOnlyProperty, CanPrintOnBackSideProperty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Options read from the ticket and capabilities; null until initialization succeeds. Each
        /// setter checks for null before searching it.
        /// </summary>
        protected const string CoverFrontListProperty = "CoverFrontList";
        private List<FListElement<CoverValue>> _CoverFrontList;
        protected List<FListElement<CoverValue>> CoverFrontList
        {
            get
            {
                return _CoverFrontList;
            }
        }

        /// <summary>
        /// Back-cover value, guarded by the same four checks as the front-cover setter.
        /// </summary>
        protected const string CoverBackProperty = "CoverBack";
        private FListElement<CoverValue> _CoverBack;
        protected CoverValue _CoverBackDefault = CoverValue.NoCover;
        protected FListElement<CoverValue> CoverBack
        {
            get
            {
                return _CoverBack;
            }
            set
            {
                if (value != null && value != _CoverBack)
                {
                    if (CanModifyFeature)
                    {
                        if (_CoverBackList != null && _CoverBackList.Contains(value))
                        {
                            // The back-cover change announces the back-derived flags and both
                            // source-related PrintOnto properties.
                            HandleValueChange(ref _CoverBack, value, _CoverBackList, new Dictionary<FVMValue, Func<object>>()
                            {
                                { FVMValue.CoverBack, () => _CoverBack?.enumType }
                            }, CoverBoolProperty, CoverBackProperty, CoverBackBoolProperty, CoverPrintOntoBackBoolProperty, CoverPrintOntoFrontBoolProperty, CoverBackPrintOntoFrontProperty, CoverBackPrintOntoBackProperty);
                        }
                    }
                }
            }
        }

        protected const string CoverBackListProperty = "CoverBackList";
        /// <summary>
        /// Back options from the ticket and capabilities, searched by the CoverBool, CoverBackBool
        /// and back PrintOnto setters.
        /// </summary>
        private List<FListElement<CoverValue>> _CoverBackList;
        protected List<FListElement<CoverValue>> CoverBackList
        {
            get
            {
                return _CoverBackList;
            }
        }

        /// <summary>
        /// True when either cover is not NoCover. The setter is a no-op when the value already
        /// matches or when either option list is null.
        /// </summary>
        protected const string CoverBoolProperty = "CoverBool";
        [SnapShotMember]
        public bool CoverBool
        {
            get 
            {
                if ((_CoverFront != null && _CoverFront?.enumType != CoverValue.NoCover) ||
                    (_CoverBack != null && _CoverBack?.enumType != CoverValue.NoCover))
                {
                    return true;
                }
                return false;
            }
            set 
            {
                if (value != CoverBool)
                {
                    // When N-up is locked and on and front-only covers are possible,
                    // CanModifyFeature is false, so this second clause lets the off path run. On
                    // the on path the CoverFront setter checks CanModifyFeature again and leaves
                    // the cover off.
                    if (CanModifyFeature || (nupVm?.IsLockNup == true && nupVm?.NUpBool == true && CanDoFrontCoverOnly))
                    {
                        if (_CoverFrontList != null && _CoverBackList != null)
                        {
                            if (value)
                            {
                                // Without booklet binding, only the front cover is turned on, set
                                // to the first front option that is not NoCover.
                                if (CanDoFrontCoverOnly)
                                {
                                    CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType != CoverValue.NoCover);
                                }
                                else
                                {
                                    // With booklet binding both covers are assigned directly
                                    // inside the lambda, bypassing the per-field setter checks.
                                    // One HandleValueChange call then reports both keys and all
                                    // dependent properties.
                                    HandleValueChange(() =>
                                    {
                                        _CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType != CoverValue.NoCover);
                                        _CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType != CoverValue.NoCover);
                                    }, new Dictionary<FVMValue, Func<object>>()
                                    {
                                        { FVMValue.CoverFront, () => _CoverFront?.enumType },
                                        { FVMValue.CoverBack, () => _CoverBack?.enumType }
                                    }, CoverBoolProperty, CoverFrontProperty, CoverFrontPrintOntoFrontProperty, CoverFrontPrintOntoBackProperty, CoverBackProperty, CoverBackBoolProperty, CoverPrintOntoBackBoolProperty, CoverPrintOntoFrontBoolProperty, CoverBackPrintOntoFrontProperty, CoverBackPrintOntoBackProperty, CanDoFrontCoverOnlyProperty, CanPrintOnBackSideProperty);
                                }
                            }
                            else
                            {
                                // Turning covers off sets both covers to NoCover and both media to
                                // the first media entry, reported in one change with all four
                                // keys.
                                HandleValueChange(() =>
                                {
                                    _CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.NoCover);
                                    _CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.NoCover);
                                    _CoverMedia = _CoverMediaList.FirstOrDefault();
                                    _CoverMediaBack = _CoverMediaList.FirstOrDefault();
                                }, new Dictionary<FVMValue, Func<object>>()
                                {
                                    { FVMValue.CoverFront, () => _CoverFront?.enumType },
                                    { FVMValue.CoverBack, () => _CoverBack?.enumType },
                                    { FVMValue.CoverMedia, () => _CoverMedia?.enumType },
                                    { FVMValue.CoverMediaBack, () => _CoverMediaBack?.enumType }
                                }, CoverBoolProperty, CoverFrontProperty, CoverFrontPrintOntoFrontProperty, CoverFrontPrintOntoBackProperty, CoverBackProperty, CoverBackBoolProperty, CoverPrintOntoBackBoolProperty, CoverPrintOntoFrontBoolProperty, CoverBackPrintOntoFrontProperty, CoverBackPrintOntoBackProperty, CoverMediaProperty, CoverMediaBackProperty, CanPrintOnBackSideProperty);
                            }
                            // These style properties are not in the HandleValueChange lists, so
                            // they are raised here. The summary entry is then rewritten for the
                            // new mode.
                            NotifyPropertyChange(nameof(IsCustomizeTextBlockStyle));
                            NotifyPropertyChange(nameof(IsCustomizeTextBlockStyleBackBool));
                            NotifyPropertyChange(nameof(IsCustomizedTextBlockStyleFrontBool));
							NotifyPropertyChange(nameof(IsCustomizedTextBlockStylPrintOnto));
                            NotifyPropertyChange(nameof(IsSourceForBackCoverSupported));
                            UpdateSummaryTree();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the back cover is not NoCover. The setter acts only while CoverBool is already
        /// on and the back option list exists.
        /// </summary>
        protected const string CoverBackBoolProperty = "CoverBackBool";
        [SnapShotMember]
        public bool CoverBackBool
        {
            get 
            {
                if (_CoverBack != null && _CoverBack?.enumType != CoverValue.NoCover)
                {
                    return true;
                }
                return false;
            }
            set 
            {
                if (CoverBool && value != CoverBackBool)
                {
                    if (_CoverBackList != null)
                    {
                        if (value)
                        {
                            // Turning the back cover on picks the first back option that is not
                            // NoCover, through the CoverBack setter and its CanModifyFeature
                            // check.
                            CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType != CoverValue.NoCover);
                        }
                        else if (CanDoFrontCoverOnly)
                        {
                            CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.NoCover);
                            // The lambda assigns NoCover even if the CoverBack setter above was
                            // stopped by CanModifyFeature. It also resets the back media to the
                            // first media entry, so both keys are reported together.
                            HandleValueChange(() =>
                            {
                                _CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.NoCover);
                                _CoverMediaBack = _CoverMediaList.FirstOrDefault();
                            }, new Dictionary<FVMValue, Func<object>>()
                            {
                                { FVMValue.CoverBack, () => _CoverBack?.enumType },
                                { FVMValue.CoverMediaBack, () => _CoverMediaBack?.enumType }
                            }, CoverBoolProperty, CoverFrontProperty, CoverFrontPrintOntoFrontProperty, CoverFrontPrintOntoBackProperty, CoverBackProperty, CoverBackBoolProperty, CoverPrintOntoBackBoolProperty, CoverPrintOntoFrontBoolProperty, CoverBackPrintOntoFrontProperty, CoverBackPrintOntoBackProperty, CoverMediaProperty, CoverMediaBackProperty, CanPrintOnBackSideProperty);
                        }

                        // Raised after either branch, and also when neither branch ran because
                        // booklet binding blocked turning the back cover off.
                        NotifyPropertyChange(nameof(IsCustomizeTextBlockStyleBackBool));
                        NotifyPropertyChange(nameof(IsCustomizedTextBlockStyleFrontBool));
						NotifyPropertyChange(nameof(IsCustomizedTextBlockStylPrintOnto));
                        NotifyPropertyChange(nameof(IsSourceForBackCoverSupported));
                        UpdateSummaryTree();
                    }
                }
            }
        }

        /// <summary>
        /// True for PrintFront or PrintBoth. The setter flips only the front-side part of the front
        /// cover's value and keeps its back-side part.
        /// </summary>
        protected const string CoverFrontPrintOntoFrontProperty = "CoverFrontPrintOntoFront";
        [SnapShotMember]
        public bool CoverFrontPrintOntoFront
        {
            get 
            {
                if (_CoverFront?.enumType == CoverValue.PrintFront || _CoverFront?.enumType == CoverValue.PrintBoth)
                {
                    return true;
                }
                return false;
            }
            set 
            {
                if (CoverBool && value != CoverFrontPrintOntoFront)
                {
                    if (_CoverFrontList != null)
                    {
                        // Turning the flag on maps PrintBack or PrintBoth to PrintBoth and any
                        // other value to PrintFront. Turning it off maps PrintBack or PrintBoth to
                        // PrintBack and the rest to BlankCover. For example, PrintBack set on
                        // gives PrintBoth. If the target option is not in the list, null is passed
                        // and the setter ignores it.
                        if (value)
                        {
                            if(CoverFront.enumType == CoverValue.PrintBack || CoverFront.enumType == CoverValue.PrintBoth)
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.PrintBoth);
                            }
                            else
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.PrintFront);                                
                            }
                        }
                        else
                        {
                            if (CoverFront.enumType == CoverValue.PrintBack || CoverFront.enumType == CoverValue.PrintBoth)
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.PrintBack);                             
                            }
                            else
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.BlankCover);                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for PrintBack or PrintBoth; the setter flips the back-side part of the front cover
        /// and keeps its front-side part.
        /// </summary>
        protected const string CoverFrontPrintOntoBackProperty = "CoverFrontPrintOntoBack";
        [SnapShotMember]
        public bool CoverFrontPrintOntoBack
        {
            get 
            {
                if (_CoverFront?.enumType == CoverValue.PrintBack || _CoverFront?.enumType == CoverValue.PrintBoth)
                {
                    return true;
                }
                return false;
            }
            set 
            {
                if (CoverBool && value != CoverFrontPrintOntoBack)
                {
                    if (_CoverFrontList != null)
                    {
                        // The back side can be turned on only while CanPrintOnBackSide holds.
                        // Otherwise the else branch runs, which leaves PrintFront and BlankCover
                        // as they are and turns NoCover into BlankCover.
                        if (value && CanPrintOnBackSide)
                        {
                            if (CoverFront.enumType == CoverValue.PrintFront || CoverFront.enumType == CoverValue.PrintBoth)
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.PrintBoth);
                            }
                            else
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.PrintBack);                            
                            }
                        }
                        else
                        {
                            if (CoverFront.enumType == CoverValue.PrintFront || CoverFront.enumType == CoverValue.PrintBoth)
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.PrintFront);                            
                            }
                            else
                            {
                                CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == CoverValue.BlankCover);                            
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-flag mapping as the front cover's front-side flag, applied to the back cover.
        /// </summary>
        protected const string CoverBackPrintOntoFrontProperty = "CoverBackPrintOntoFront";
        [SnapShotMember]
        public bool CoverBackPrintOntoFront
        {
            get 
            { 
                if (_CoverBack?.enumType == CoverValue.PrintFront || _CoverBack?.enumType == CoverValue.PrintBoth)
                {
                    return true;
                }
                return false;
            }
            set 
            {
                if (CoverBool && value != CoverBackPrintOntoFront)
                {
                    if (_CoverBackList != null)
                    {
                        // Example: a back cover at BlankCover set on gives PrintFront; at
                        // PrintBoth set off gives PrintBack.
                        if (value)
                        {
                            if (CoverBack.enumType == CoverValue.PrintBack || CoverBack.enumType == CoverValue.PrintBoth)
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.PrintBoth);
                            }
                            else
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.PrintFront);                             
                            }
                        }
                        else
                        {
                            if (CoverBack.enumType == CoverValue.PrintBack || CoverBack.enumType == CoverValue.PrintBoth)
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.PrintBack);                             
                            }
                            else
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.BlankCover);                            
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same two-flag mapping as the front cover's back-side flag, applied to the back cover,
        /// and also gated by CanPrintOnBackSide.
        /// </summary>
        protected const string CoverBackPrintOntoBackProperty = "CoverBackPrintOntoBack";
        [SnapShotMember]
        public bool CoverBackPrintOntoBack
        {
            get 
            {
                if (_CoverBack?.enumType == CoverValue.PrintBack || _CoverBack?.enumType == CoverValue.PrintBoth)
                {
                    return true;
                }
                return false;
            }
            set 
            {
                if (CoverBool && value != CoverBackPrintOntoBack)
                {
                    if (_CoverBackList != null)
                    {
                        // Without a printable back side this leaves PrintFront and BlankCover
                        // unchanged and turns NoCover into BlankCover.
                        if (value && CanPrintOnBackSide)
                        {
                            if (CoverBack.enumType == CoverValue.PrintFront || CoverBack.enumType == CoverValue.PrintBoth)
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.PrintBoth);
                            }
                            else
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.PrintBack); 
                            }
                        }
                        else
                        {
                            if (CoverBack.enumType == CoverValue.PrintFront || CoverBack.enumType == CoverValue.PrintBoth)
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.PrintFront);                             
                            }
                            else
                            {
                                CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == CoverValue.BlankCover);                            
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True unless the front media is the list's Inserter1 or Inserter2 entry. In that case the
        /// getter clears both print flags of the front cover through their setters before returning
        /// false, so reading this property can change the front cover.
        /// </summary>
        protected const string CoverPrintOntoFrontBoolProperty = "CoverPrintOntoFrontBool";
        [SnapShotMember]
        public bool CoverPrintOntoFrontBool
        {
            get 
            {
                    // Find returns null when the list has no such entry, so a null CoverMedia
                    // compares equal to it and takes the false path.
                    if ((_CoverMedia != _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter1.ToString())) &&
                        (_CoverMedia != _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter2.ToString())))
                    {
                            return true;
                    }
                if (CoverFrontPrintOntoFront)
                {
                    CoverFrontPrintOntoFront = false;
                }
                if (CoverFrontPrintOntoBack)
                {
                    CoverFrontPrintOntoBack = false;
                }
                return false;
            }
        }

        /// <summary>
        /// Same inserter test for the back media. When the back media is not an inserter, this
        /// returns CoverBackBool; otherwise it clears both print flags of the back cover and
        /// returns false.
        /// </summary>
        protected const string CoverPrintOntoBackBoolProperty = "CoverPrintOntoBackBool";
        [SnapShotMember]
        public bool CoverPrintOntoBackBool
        {
            get 
            {
                    if ((_CoverMediaBack != _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter1.ToString())) &&
                        (_CoverMediaBack != _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter2.ToString())))
                    {
                            return CoverBackBool;
                    }
                if (CoverBackPrintOntoFront)
                {
                    CoverBackPrintOntoFront = false;
                }
                if (CoverBackPrintOntoBack)
                {
                    CoverBackPrintOntoBack = false;
                }
                return false;
            }
        }

        /// <summary>
        /// Front media source, guarded like the cover setters. After a change, CanPrintOnBackSide
        /// is evaluated again, because a media type that is not duplexable removes back-side
        /// printing from both covers.
        /// </summary>
        protected const string CoverMediaProperty = "CoverMedia";
        private FListElement<string> _CoverMedia;
        [SnapShotMember(PropertiesToExpand = "displayName")]
        public FListElement<string> CoverMedia
        {
            get
            {
                return _CoverMedia;
            }
            set
            {
                if (value != null && value != _CoverMedia)
                {
                    if (CanModifyFeature)
                    {
                        if (_CoverMediaList != null && _CoverMediaList.Contains(value))
                        {
                            HandleValueChange(ref _CoverMedia, value, _CoverMediaList, new Dictionary<FVMValue, Func<object>>()
                            {
                                { FVMValue.CoverMedia, () => _CoverMedia?.enumType }
                            }, CoverMediaProperty, CanPrintOnBackSideProperty, CoverPrintOntoBackBoolProperty, CoverPrintOntoFrontBoolProperty);
                            // Example: duplex on and the new media parses to a type reported as
                            // not duplexable, so a front cover at PrintBoth drops to PrintFront
                            // and a back cover at PrintBack drops to BlankCover.
                            if (!CanPrintOnBackSide)
                            {
                                if (CoverFrontPrintOntoBack)
                                {
                                    CoverFrontPrintOntoBack = false;
                                }
                                if (CoverBackPrintOntoBack)
                                {
                                    CoverBackPrintOntoBack = false;
                                }
                            }
                            NotifyPropertyChange(nameof(IsCustomizedTextBlockStyleFrontBool));
							NotifyPropertyChange(nameof(IsCustomizedTextBlockStylPrintOnto));
                        }
                    }
                }
                // Raised on every set, even an ignored one, because CoverMediaBack's getter copies
                // the front media when no separate back source is supported.
                NotifyPropertyChange(CoverMediaBackProperty);
            }
        }

        /// <summary>
        /// Back-cover media source; its setter follows the same checks and back-side cleanup as
        /// CoverMedia.
        /// </summary>
        protected const string CoverMediaBackProperty = "CoverMediaBack";
        private FListElement<string> _CoverMediaBack;
        [SnapShotMember(PropertiesToExpand = "displayName")]
        public FListElement<string> CoverMediaBack
        {
            get
            {
                // Without a separate back source, each read stores and returns the list entry
                // whose enumType equals the front media's. For example, a front entry with
                // enumType "Tray2" makes the back entry that same element. No match gives null.
                if (!IsSourceForBackCoverSupported)
                {
                    return _CoverMediaBack = _CoverMediaList.Find(x => x.enumType == _CoverMedia.enumType.ToString());
                }
                return _CoverMediaBack;
            }
            set
            {
                if (value != null && value != _CoverMediaBack)
                {
                    if (CanModifyFeature)
                    {
                        if (_CoverMediaList != null && _CoverMediaList.Contains(value))
                        {
                            HandleValueChange(ref _CoverMediaBack, value, _CoverMediaList, new Dictionary<FVMValue, Func<object>>()
                            {
                                { FVMValue.CoverMediaBack, () => _CoverMediaBack?.enumType }
                            }, CoverMediaBackProperty, CanPrintOnBackSideProperty, CoverPrintOntoBackBoolProperty, CoverPrintOntoFrontBoolProperty);
                            if (!CanPrintOnBackSide)
                            {
                                if (CoverFrontPrintOntoBack)
                                {
                                    CoverFrontPrintOntoBack = false;
                                }
                                if (CoverBackPrintOntoBack)
                                {
                                    CoverBackPrintOntoBack = false;
                                }
                            }
                            NotifyPropertyChange(nameof(IsCustomizeTextBlockStyleBackBool));
							NotifyPropertyChange(nameof(IsCustomizedTextBlockStylPrintOnto));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One list of source and type strings serves both cover media properties, and both values
        /// must be elements of it.
        /// </summary>
        protected const string CoverMediaListProperty ="CoverMediaList";
        private List<FListElement<string>> _CoverMediaList;
        [SnapShotMember(PropertiesToExpand = "displayName")]
        public List<FListElement<string>> CoverMediaList
        {
            get
            {
                return _CoverMediaList;
            }
        }

        /// <summary>
        /// True only when GlobalSettings.VendorId is 3 and ExtGroupIdValue is 62, 63, 64 or 65.
        /// When it is false, CoverMediaBack follows CoverMedia and the paper source label reads
        /// MediaForPage.
        /// </summary>
        [SnapShotMember]
        public bool IsSourceForBackCoverSupported
        {
            get
            {
                if ((GlobalSettings.VendorId == 3) && (GlobalSettings.ExtGroupIdValue == 62) ||
                   (GlobalSettings.VendorId == 3) && (GlobalSettings.ExtGroupIdValue == 63) ||
                   (GlobalSettings.VendorId == 3) && (GlobalSettings.ExtGroupIdValue == 64) ||
                   (GlobalSettings.VendorId == 3) && (GlobalSettings.ExtGroupIdValue == 65))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Defaults come from the field initializers, so nothing is computed here.
        /// </summary>
        public ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Each of the four values is reset only when it differs from its default and the default
        /// exists in its list; otherwise it is kept. Fields are assigned directly without
        /// HandleValueChange, so CanModifyFeature is not checked. The HashSet keeps CoverBool from
        /// being raised twice when both covers change.
        /// </summary>
        public ErrStatus RestoreDefault()
        {
            HashSet<string> changedProps = new HashSet<string>();
            // Example: front PrintFront, back NoCover. Only this block runs and adds CoverBool,
            // CoverFront and the two front PrintOnto names. The media blocks run only if a media
            // value is not "Unspecified".
            if (_CoverFront == null || _CoverFront.enumType != _CoverFrontDefault)
            {
                if (_CoverFrontList != null && _CoverFrontList.FirstOrDefault(x => x.enumType == _CoverFrontDefault) != null)
                {
                    IsModified = true;
                    _CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == _CoverFrontDefault);
                    changedProps.Add(CoverBoolProperty);
                    changedProps.Add(CoverFrontProperty);
                    changedProps.Add(CoverFrontPrintOntoFrontProperty);
                    changedProps.Add(CoverFrontPrintOntoBackProperty);
                }
            }

            if (_CoverBack == null || _CoverBack.enumType != _CoverBackDefault)
            {
                if (_CoverBackList != null && _CoverBackList.FirstOrDefault(x => x.enumType == _CoverBackDefault) != null)
                {
                    IsModified = true;
                    _CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == _CoverBackDefault);
                    changedProps.Add(CoverBoolProperty);
                    changedProps.Add(CoverBackProperty);
                    changedProps.Add(CoverBackBoolProperty);
                    changedProps.Add(CoverBackPrintOntoFrontProperty);
                    changedProps.Add(CoverBackPrintOntoBackProperty);
                }
            }

            if (_CoverMedia == null || _CoverMedia.enumType != _CoverMediaDefault)
            {
                if (_CoverMediaList != null && _CoverMediaList.FirstOrDefault(x => x.enumType == _CoverMediaDefault) != null)
                {
                    IsModified = true;
                    _CoverMedia = _CoverMediaList.FirstOrDefault(x => x.enumType == _CoverMediaDefault);
                    changedProps.Add(CoverMediaProperty);
                }
            }

            if (_CoverMediaBack == null || _CoverMediaBack.enumType != _CoverMediaBackDefault)
            {
                if (_CoverMediaList != null && _CoverMediaList.FirstOrDefault(x => x.enumType == _CoverMediaBackDefault) != null)
                {
                    IsModified = true;
                    _CoverMediaBack = _CoverMediaList.FirstOrDefault(x => x.enumType == _CoverMediaBackDefault);
                    changedProps.Add(CoverMediaBackProperty);
                }
            }

            // All collected names are raised in one call, then the summary entry is rewritten;
            // UpdateSummaryTree reads both covers, so they must be set.
            NotifyItemsInList(changedProps.ToArray());
            UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Only the on/off state is compared with the defaults, not which cover or media is used.
        /// For example, stored front BlankCover and back NoCover against defaults NoCover/NoCover
        /// reports CoverMode Yes. A failed read of either stored value returns STATUS_NG, and ||
        /// skips the back read once the front read fails.
        /// </summary>
        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            if (HandleGetDiffFromDefaultFeatureType(out CoverValue front, _CoverFrontList, CoverFrontProperty, propertyStorage) != ErrStatus.STATUS_OK ||
                HandleGetDiffFromDefaultFeatureType(out CoverValue back, _CoverBackList, CoverBackProperty, propertyStorage) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NG;
            }

            if (IsCoverOn(front, back) != IsCoverOn(_CoverFrontDefault, _CoverBackDefault))
            {
                var value = IsCoverOn(front, back) ? Properties.Resources.Yes : Properties.Resources.No;
                profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.CoverMode, ProfileDetailType.String, value);
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Same rule as the CoverBool getter, applied to raw values instead of the current fields.
        /// </summary>
        private bool IsCoverOn(CoverValue front, CoverValue back)
        {
            if (front != CoverValue.NoCover || back != CoverValue.NoCover)
            {
                return true;
            }
            return false;
        }

        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// With the N-up policy on, covers are switched off through CoverBool, whose setter still
        /// applies its own checks. nupVm is dereferenced without a null check here, so the N-up
        /// view model must exist.
        /// </summary>
        public ErrStatus ProcessChangeWithNetManager()
        {
            if(nupVm.IsNUpPolicyEnabled)
            {
                CoverBool = false;
            }

            // Raised whether or not covers changed, since the policy also affects
            // CanModifyFeature.
            NotifyPropertyChange(CanModifyFeatureProperty);

            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// The feature counts as constrained exactly when the N-up policy is on.
        /// </summary>
        public bool IsFeatureConstrained()
        {
            return nupVm.IsNUpPolicyEnabled;
        }

        public void PoliciesChanged(Dictionary<Policies, object> kNetPolicies)
        {
            
        }

        /// <summary>
        /// Cache for the N-up view model; each read passes the cached value to GetFeature and
        /// stores what it returns.
        /// </summary>
        private NUpViewModel _nUpVm;
        private NUpViewModel nupVm
        {
            get
            {
                _nUpVm = GetFeature(FeatureType.NUp, _nUpVm) as NUpViewModel;
                return _nUpVm;
            }
        }

        /// <summary>
        /// args[0] is the FVMValue naming what changed in the sending feature, and args[1] is its
        /// new value. After the switch, ProcessChangeWithNetManager runs for every notification
        /// except a NetManager change from KMNetManager.
        /// </summary>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            bool isModified = false;
            switch (featureType)
            {
                // One-sided duplex clears back-side printing first; CanPrintOnBackSide is then
                // raised for any duplex change.
                case FeatureType.Duplex:
                    ProcessCoverModeFeatureChangeWithDuplex(args);
                    NotifyPropertyChange(CanPrintOnBackSideProperty);
                    break;
                case FeatureType.NUp:
                    ProcessCoverModeFeatureChangeWithNUp(args);
                    break;
                case FeatureType.BindAllDocuments:
                    ProcessCoverModeFeatureChangeWithBindAllDocuments(args);
                    break;
                case FeatureType.Poster:
                    ProcessCoverModeFeatureChangeWithPoster(args);
                    break;
                // These two features change only CanModifyFeature and the title style that depends
                // on it; cover values are left alone.
                case FeatureType.TransparencyInterleaving:
                case FeatureType.CarbonCopy:
                    NotifyPropertyChange(CanModifyFeatureProperty);
					NotifyPropertyChange(nameof(IsCustomizeTitleTextBlockStyle));
                    break;
                case FeatureType.KMNetManager:
                    // args are cast directly, so this case needs at least two elements of the
                    // expected types. Switching the net manager On raises CanModifyFeature and
                    // skips the policy processing below.
                    if ((KNetManagerViewModel.FVMValue)args[0] == KNetManagerViewModel.FVMValue.NetManager)
                    {
                        isModified = true;
                        if ((KNetManagerViewModel.NetManagerValue)args[1] == KNetManagerViewModel.NetManagerValue.On)
                        {
                            NotifyPropertyChange(CanModifyFeatureProperty);
                        }
                    }
                    break;
                // After inserter media may have been reset, both media and both inserter-dependent
                // flags are raised so the view reads them again.
                case FeatureType.Destination:
                    ProcessCoverModeFeatureChangeWithDestination(args);
                    NotifyPropertyChange(CoverMediaProperty);
                    NotifyPropertyChange(CoverMediaBackProperty);
                    NotifyPropertyChange(CoverPrintOntoFrontBoolProperty);
                    NotifyPropertyChange(CoverPrintOntoBackBoolProperty);
                    break;
            }
            if (!isModified)
            {
                ProcessChangeWithNetManager();
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Only a change of the Duplex value itself is handled. With OneSided, the back-side flag
        /// of both covers is cleared. For example, a front PrintBoth becomes PrintFront and a back
        /// PrintBack becomes BlankCover. The setters do nothing while CoverBool is off.
        /// </summary>
        protected ErrStatus ProcessCoverModeFeatureChangeWithDuplex(object[] args)
        {
            if (args[0].Compare(DuplexViewModel.FVMValue.Duplex))
            {
                var duplexStatus = args[1].Compare<DuplexViewModel.DuplexValue>();
                if (duplexStatus == DuplexViewModel.DuplexValue.OneSided)
                {
                    CoverFrontPrintOntoBack = false;
                    CoverBackPrintOntoBack = false;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// N-up turning on switches covers off unless booklet binding is active; with booklet
        /// binding, covers stay on.
        /// </summary>
        protected ErrStatus ProcessCoverModeFeatureChangeWithNUp(object[] args)
        {
            if (CoverBool && args[0].Compare(NUpViewModel.FVMValue.NUpBool) && args[1].Compare<bool>())
            {
                var vm = viewModelContainer.GetFeatureViewModel(FeatureType.BindAllDocuments) as BindAllDocumentsViewModel;
                if (vm == null || vm.BindingEdgeBooklet == BindAllDocumentsViewModel.BookletBindingEdgeValue.Off)
                {
                    CoverBool = false;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// A booklet binding edge other than Off forces the back cover on. Binding set to Off while
        /// N-up is locked and on turns covers off. CanDoFrontCoverOnly is raised for any
        /// notification from this feature while covers are on.
        /// </summary>
        protected ErrStatus ProcessCoverModeFeatureChangeWithBindAllDocuments(object[] args)
        {
            // only a guard for "Cover"
            if (CoverBool)
            {
                if (args[0].Compare(BindAllDocumentsViewModel.FVMValue.BindBooklet))
                {
                    if (args[1].Compare<BindAllDocumentsViewModel.BookletBindingEdgeValue>() != BindAllDocumentsViewModel.BookletBindingEdgeValue.Off)
                    {
                        CoverBackBool = true;
                    }
                    else
                        if (nupVm?.IsLockNup == true)
                        {
                            if (nupVm?.NUpBool == true)
                            {
                                CoverBool = false;
                            }
                        }
                }

                NotifyPropertyChange(CanDoFrontCoverOnlyProperty);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Poster turning on switches covers off; poster turning off changes nothing.
        /// </summary>
        protected ErrStatus ProcessCoverModeFeatureChangeWithPoster(object[] args)
        {            
            if (args[0].Compare(PosterViewModel.FVMValue.PosterBool) && args[1].Compare<bool>())
            {
                CoverBool = false;
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// With the job separator destination, a cover media that is the Inserter1 or Inserter2
        /// entry is replaced by the "Unspecified" entry. It becomes null if the list has none.
        /// Fields are assigned directly, so the caller raises the change notifications.
        /// </summary>
        protected ErrStatus ProcessCoverModeFeatureChangeWithDestination(object[] args)
        {
            if (args[0].Compare(DestinationViewModel.FVMValue.Destination))
            {
                var test = args[1].Compare<DestinationViewModel.DestinationValue>();
                if (test == DestinationViewModel.DestinationValue.DestJobSeparator)
                {
                    if ((_CoverMedia == _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter1.ToString()))||
                        (_CoverMedia == _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter2.ToString())))
                    {
                        _CoverMedia = _CoverMediaList.FirstOrDefault(x=>x.enumType == _CoverMediaDefault);
                    }
                }
                if (test == DestinationViewModel.DestinationValue.DestJobSeparator)
                {
                    if ((_CoverMediaBack == _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter1.ToString())) ||
                        (_CoverMediaBack == _CoverMediaList.Find(x => x.enumType == SourceViewModel.SourceValue.Inserter2.ToString())))
                    {
                        _CoverMediaBack = _CoverMediaList.FirstOrDefault(x => x.enumType == _CoverMediaBackDefault);
                    }
                }
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Sets the front and back cover options on their feature nodes, then writes or removes the
        /// source parameter of each cover depending on whether that cover is on. CoverFront and
        /// CoverBack are dereferenced, so both must be set.
        /// </summary>
        public override ErrStatus WriteToPrintTicket()
        {
            ErrStatus res = ErrStatus.STATUS_NG;

            res = SetPTPCFeatureOption(GetUri(CoverFront.enumType), CoverFront.enumType.ToString(), featureFromCap, featureFromTicket);
            res = SetPTPCFeatureOption(GetUri(CoverBack.enumType), CoverBack.enumType.ToString(), featureCoverBackFromCap, featureCoverBackFromTicket);

            // If the source parameter was not read during initialization, its name and URI are
            // taken from the row whose cover name matches vmPTPCNameUsed. Example:
            // "JobPrimaryCoverFront" is row 1, giving "JobPrimaryCoverFrontSource". Length/2 is
            // the row count, 2 for these 2x2 tables.
            if (CoverFront.enumType != CoverValue.NoCover)
            {
                if (ptpcJobCoverFrontMediaName == null || ptpcJobCoverFrontMediaUri == null)
                {
                    for (int i = 0; i < vmPTPCFeatureName.Length / 2; ++i)
                    {
                        if (vmPTPCNameUsed == vmPTPCFeatureName[i, 0])
                        {
                            ptpcJobCoverFrontMediaName = vmPTPCCoverFrontSourceName[i, 0];
                            ptpcJobCoverFrontMediaUri = vmPTPCCoverFrontSourceName[i, 1];
                            break;
                        }
                    }
                }
                // Looks the parameter up in the ticket only when no ticket value is held, then
                // writes the front media string into it.
                if (paramCoverFrontFromTicket == null)
                {
                    paramCoverFrontFromTicket = kxPTPCHelper.GetParameterInitFromPrintTicket(ptpcJobCoverFrontMediaName, ptpcJobCoverFrontMediaUri);
                }
                SetPTPCParameterString(ptpcJobCoverFrontMediaName, ptpcJobCoverFrontMediaUri, paramCoverFrontFromTicket, _CoverMedia.enumType);
            }
            else
            {
                // With the front cover off, its source parameter is removed from the ticket.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(paramCoverFrontFromTicket);
            }

            if (CoverBack.enumType != CoverValue.NoCover)
            {
                // The row is found by the front feature name in use, not the back one, and the
                // back source name comes from that row. For example, "DocumentCoverFront" selects
                // "DocumentCoverBackSource".
                if (ptpcJobCoverBackMediaName == null || ptpcJobCoverBackMediaUri == null)
                {
                    for (int i = 0; i < vmPTPCFeatureName.Length / 2; ++i)
                    {
                        if (vmPTPCNameUsed == vmPTPCFeatureName[i, 0])
                        {
                            ptpcJobCoverBackMediaName = vmPTPCCoverBackSourceName[i, 0];
                            ptpcJobCoverBackMediaUri = vmPTPCCoverBackSourceName[i, 1];
                            break;
                        }
                    }
                }
                if (paramCoverBackFromTicket == null)
                {
                    paramCoverBackFromTicket = kxPTPCHelper.GetParameterInitFromPrintTicket(ptpcJobCoverBackMediaName, ptpcJobCoverBackMediaUri);
                }
                // Writes the back media string, which follows the front media when no separate
                // back source is supported.
                SetPTPCParameterString(ptpcJobCoverBackMediaName, ptpcJobCoverBackMediaUri, paramCoverBackFromTicket, _CoverMediaBack.enumType);
            }
            else
            {
                // With the back cover off, its source parameter is removed from the ticket.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(paramCoverBackFromTicket);
            }
            
            return res;
        }

        /// <summary>
        /// Label for the media selector: MediaForFrontCover when a separate back source exists,
        /// MediaForPage otherwise.
        /// </summary>
        public string IsCustomizeTextBlockStylePaperSource
		{
			get
			{
				if (IsSourceForBackCoverSupported)
				{
					return Properties.Resources.MediaForFrontCover;
				}

				return Properties.Resources.MediaForPage;
			}
		}
        /// <summary>
        /// The option URI is UriString.psk for every CoverValue.
        /// </summary>
        protected string GetUri(CoverValue value)
        {
            string strUri = "";
            strUri = UriString.psk;

            return strUri;
        }
        /// <summary>
        /// Media defaults, matched against enumType by RestoreDefault, RestoreState and the
        /// destination handling; no match yields null.
        /// </summary>
        protected string _CoverMediaDefault = "Unspecified";
        protected string _CoverMediaBackDefault = "Unspecified";

        /// <summary>
        /// Stores the four values under their property names; both media values are saved against
        /// the shared media list.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            HandleSaveStateFeatureType(_CoverFront, _CoverFrontList, CoverFrontProperty, propertyStorage);
            HandleSaveStateFeatureType(_CoverBack, _CoverBackList, CoverBackProperty, propertyStorage);
            HandleSaveStateFeatureType(_CoverMedia, _CoverMediaList, CoverMediaProperty, propertyStorage);
            HandleSaveStateFeatureType(_CoverMediaBack, _CoverMediaList, CoverMediaBackProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// For profiles, a locked and active N-up leaves all cover values as they are. A duplex
        /// locked to one-sided removes back-side printing from restored covers. Any other case uses
        /// the plain restore at the end. nupVm is dereferenced directly.
        /// </summary>
        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            if (type == RestoreStateTypeEnum.Profile)
            {
                if (nupVm.IsLockNup && nupVm.NUpBool)
                {
                    return ErrStatus.STATUS_OK;
                }

                DuplexViewModel duplexViewModel = null;
                // The key is checked first, so the duplex view model is only requested when it is
                // registered.
                if (viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.Duplex))
                {
                    duplexViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.Duplex) as DuplexViewModel;
                }

                if (duplexViewModel != null && duplexViewModel.IsLockDuplex && duplexViewModel.DuplexProp == DuplexViewModel.DuplexValue.OneSided)
                {
                    // With one-sided duplex locked and N-up on, the profile's cover values are not
                    // applied.
                    if (nupVm.NUpBool)
                    {
                        return ErrStatus.STATUS_OK;
                    }

                    // The stored covers are restored into copies first, so they can be adjusted
                    // before the fields are assigned.
                    FListElement<CoverValue> tempCoverFront = _CoverFront;
                    FListElement<CoverValue> tempCoverBack = _CoverBack;
                    HandleRestoreStateFeatureType(ref tempCoverFront, _CoverFrontDefault, _CoverFrontList, CoverFrontProperty, FVMValue.CoverFront, type, propertyStorage);
                    HandleRestoreStateFeatureType(ref tempCoverBack, _CoverBackDefault, _CoverBackList, CoverBackProperty, FVMValue.CoverBack, type, propertyStorage);

                    // If both restored covers are off, this branch is skipped and the plain
                    // restore below reads the same storage into the fields.
                    if ((tempCoverFront != null && tempCoverFront.enumType != CoverValue.NoCover) ||
                        (tempCoverBack != null && tempCoverBack.enumType != CoverValue.NoCover))
                    {
                        // a one-sided locked duplex leaves no back side to print on
                        CoverValue frontValue = WithoutBackSide(tempCoverFront.enumType);
                        CoverValue backValue = WithoutBackSide(tempCoverBack.enumType);
                        // Each adjusted value is looked up in its option list; a value not offered
                        // there yields null.
                        _CoverFront = _CoverFrontList.FirstOrDefault(x => x.enumType == frontValue);
                        _CoverBack = _CoverBackList.FirstOrDefault(x => x.enumType == backValue);

                        HandleRestoreStateFeatureType(ref _CoverMedia, _CoverMediaDefault, _CoverMediaList, CoverMediaProperty, FVMValue.CoverMedia, type, propertyStorage);
                        HandleRestoreStateFeatureType(ref _CoverMediaBack, _CoverMediaBackDefault, _CoverMediaList, CoverMediaBackProperty, FVMValue.CoverMediaBack, type, propertyStorage);
                        NotifyProperties();
                        UpdateSummaryTree();
                        return ErrStatus.STATUS_OK;
                    }
                }
            }

            // Plain path: each value comes from storage, or from its default per the helper, then
            // dependent properties and the summary entry are refreshed.
            HandleRestoreStateFeatureType(ref _CoverFront, _CoverFrontDefault, _CoverFrontList, CoverFrontProperty, FVMValue.CoverFront, type, propertyStorage);
            HandleRestoreStateFeatureType(ref _CoverBack, _CoverBackDefault, _CoverBackList, CoverBackProperty, FVMValue.CoverBack, type, propertyStorage);
            HandleRestoreStateFeatureType(ref _CoverMedia, _CoverMediaDefault, _CoverMediaList, CoverMediaProperty, FVMValue.CoverMedia, type, propertyStorage);
            HandleRestoreStateFeatureType(ref _CoverMediaBack, _CoverMediaBackDefault, _CoverMediaList, CoverMediaBackProperty, FVMValue.CoverMediaBack, type, propertyStorage);
            NotifyProperties();
            UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Removes back-side printing from a cover value: PrintBoth becomes PrintFront, PrintBack
        /// becomes BlankCover, and NoCover, BlankCover and PrintFront are returned unchanged.
        /// </summary>
        private static CoverValue WithoutBackSide(CoverValue value)
        {
            if (value == CoverValue.PrintBoth)
            {
                return CoverValue.PrintFront;
            }
            if (value == CoverValue.PrintBack)
            {
                return CoverValue.BlankCover;
            }
            return value;
        }

        //  After a restore: the properties that follow from the restored covers and media.
        private void NotifyProperties()
        {
            NotifyPropertyChange(CoverBoolProperty);
            NotifyPropertyChange(CoverBackBoolProperty);
            NotifyPropertyChange(CoverFrontPrintOntoFrontProperty);
            NotifyPropertyChange(CoverFrontPrintOntoBackProperty);
            NotifyPropertyChange(CoverBackPrintOntoFrontProperty);
            NotifyPropertyChange(CoverBackPrintOntoBackProperty);
            NotifyPropertyChange(CoverPrintOntoFrontBoolProperty);
            NotifyPropertyChange(CoverPrintOntoBackBoolProperty);
            // CanPrintOnBackSide is included because it depends on the restored media types.
            NotifyPropertyChange(CanPrintOnBackSideProperty);
            NotifyPropertyChange(nameof(IsCustomizeTextBlockStyle));
            NotifyPropertyChange(nameof(IsCustomizeTextBlockStyleBackBool));
            NotifyPropertyChange(nameof(IsCustomizedTextBlockStyleFrontBool));
            NotifyPropertyChange(nameof(IsCustomizedTextBlockStylPrintOnto));
            NotifyPropertyChange(nameof(IsSourceForBackCoverSupported));
        }

        /// <summary>
        /// Uses the same four-way mapping as initialization, but edits the existing CoverMode entry
        /// and also sets the NameWithColon entry to Off. Both covers are read directly, so they
        /// must not be null.
        /// </summary>
        private void UpdateSummaryTree()
        {
            ViewModelContainer viewModelContainer = this.viewModelContainer;
            SummaryTreeViewModel localSummaryTreeVM = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;

            var modeValue = Properties.Resources.Off;
            if (_CoverFront.enumType == CoverValue.NoCover && _CoverBack.enumType == CoverValue.NoCover)
                modeValue = Properties.Resources.Off;
            else if ((_CoverFront.enumType != CoverValue.NoCover) && _CoverBack.enumType == CoverValue.NoCover)
                modeValue = Properties.Resources.Front;
            else if (_CoverFront.enumType == CoverValue.NoCover && (_CoverBack.enumType != CoverValue.NoCover))
                modeValue = Properties.Resources.Back;
            else if ((_CoverFront.enumType != CoverValue.NoCover) && (_CoverBack.enumType != CoverValue.NoCover))
                modeValue = Properties.Resources.FrontAndBack;

           localSummaryTreeVM.EditItemInSummaryTree(Properties.Resources.CoverMode, modeValue);
           localSummaryTreeVM.EditItemInSummaryTree(Properties.Resources.NameWithColon, Properties.Resources.Off);
        }

		/// <summary>
		/// True while covers are off.
		/// </summary>
		public bool IsCustomizeTextBlockStyle
		{
			get
			{
				if (!CoverBool)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True when covers are off or the back cover cannot take print. Reading it evaluates
		/// CoverPrintOntoBackBool, which can clear the back cover's print flags when an inserter
		/// source is selected.
		/// </summary>
		public bool IsCustomizeTextBlockStyleBackBool
		{
			get
			{
				if ((!CoverPrintOntoBackBool) || (!CoverBool))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// False only when covers are on and at least one of the two inserter-dependent flags is
		/// true; both flags are read, with their possible side effects on the cover values.
		/// </summary>
		public bool IsCustomizedTextBlockStylPrintOnto
		{
			get
			{
				if (CoverBool)
				{
					if (CoverPrintOntoFrontBool && CoverBool || (CoverPrintOntoBackBool && CoverBool))
					{
						return false;
					}
					return true;
				}
				return true;
			}
		}

		/// <summary>
		/// True when covers are off or the front media is an inserter; reading it can clear the
		/// front cover's print flags through CoverPrintOntoFrontBool.
		/// </summary>
		public bool IsCustomizedTextBlockStyleFrontBool
		{
			get
			{
				if (!CoverPrintOntoFrontBool || !CoverBool)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True exactly when CanModifyFeature is false; the carbon copy and transparency
		/// interleaving cases raise it.
		/// </summary>
		public bool IsCustomizeTitleTextBlockStyle
		{
			get
			{
				if (!CanModifyFeature)
				{
					return true;
				}
				return false;
			}
		}
        /// <summary>
        /// No lock icon is shown for this feature, and no lock setting is applied at final
        /// initialization.
        /// </summary>
        public bool IsLockIconVisible()
        {
            return false;
        }

        /// <summary>
        /// Unlocking only asks the view to read CanModifyFeature again; no value changes.
        /// </summary>
        public void UnlockFeature()
        {
            NotifyPropertyChange(CanModifyFeatureProperty);
        }
        public bool FinalInitializationLockSetting(VMCPropertyStorage vmcPropertyStorage)
        {
            return false;
        }

        /// <summary>
        /// Compares each of the four current values with baseStorage and returns true at the first
        /// difference; a value whose stored read fails is skipped. Example: stored front NoCover
        /// against a current BlankCover returns true.
        /// </summary>
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            if (HandleGetDiffFromDefaultFeatureType(out CoverValue front, _CoverFrontList, CoverFrontProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (CoverFront.enumType != front)
                {
                    return true;
                }
            }

            if (HandleGetDiffFromDefaultFeatureType(out CoverValue back, _CoverBackList, CoverBackProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (CoverBack.enumType != back)
                {
                    return true;
                }
            }

            // Reading CoverMediaBack below can first copy the front media into it when no separate
            // back source is supported.
            if (HandleGetDiffFromDefaultFeatureType(out string media, _CoverMediaList, CoverMediaProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (CoverMedia.enumType != media)
                {
                    return true;
                }
            }

            if (HandleGetDiffFromDefaultFeatureType(out string mediaBack, _CoverMediaList, CoverMediaBackProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                if (CoverMediaBack.enumType != mediaBack)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
