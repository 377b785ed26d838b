using System;
using System.Collections.Generic;
using System.Windows.Markup;

using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Properties;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules.TabReset;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    /// <summary>
    /// Gloss mode, backed by the JobGlossMode print ticket/capabilities feature. It is forced to
    /// Off and disabled while EcoPrint is On, and it takes part in profile and tab-reset handling.
    /// </summary>
    public class GlossModeViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
    {
        new protected const string viewModelName = "GlossModeViewModel";
        new protected const string viewModelPTPCFeatureName = "JobGlossMode";
        protected const string GlossModePropProperty = "GlossModeProp";
        protected GlossModeValue _GlossModeDefault = GlossModeValue.Off;
        protected FListElement<GlossModeValue> _GlossMode;
        protected const string GlossModeProperty = "GlossMode";
        protected List<FListElement<GlossModeValue>> _GlossModeList;
        protected const string GlossModeListProperty = "GlossModeList";

        /// <summary>
        /// Name and namespace pairs searched by GetPTPCFeatureProperties; this has a single row
        /// with the kxPrivate namespace.
        /// </summary>
        protected string[,] vmPTPCFeatureName = new string[,] { { viewModelPTPCFeatureName, UriString.kxPrivate } };

        public GlossModeViewModel()
        {
        }

        public GlossModeViewModel(
            FeatureType featureType,
            ConstraintManager constraintManager,
            ViewModelContainer viewModelContainer,
            HelperContainer helperContainer
            )
            : base(viewModelName,
                    featureType,
                    constraintManager,
                    viewModelContainer,
                    helperContainer,
                    featureTypeSubscriptionPriority1,
                    featureTypeSubscriptionPriority2,
                    featureTypeSubscriptionPriority3,
                    featureTypeSubscriptionPriority4,
                    featureTypeSubscriptionPriority5
            )
        {
        }

        protected static FeatureType[] featureTypeSubscriptionPriority1 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority2 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority3 = new FeatureType[] { FeatureType.EcoPrint };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        public enum FVMValue
        {
            GlossMode
        }

        public enum GlossModeValue
        {
            Off,
            On
        }
        //
        // Initializations
        //
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            // On success this fills _GlossMode and _GlossModeList from the capabilities and the
            // ticket; on failure the feature is reported as not available.
            if (GetPTPCFeatureProperties(null, null, vmPTPCFeatureName, ref vmPTPCNameUsed, ref vmPTPCUriUsed, ref featureFromCap, ref featureFromTicket, ref _GlossMode, out _GlossModeList) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            bool bshowMirrorImage = false;
            string queueMirrorImage = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            // If the property bag is null the call is skipped and the flag stays false, so the
            // summary entry is still added.
            helperContainer?.QueuePropertyBag?.GetBool(queueMirrorImage, out bshowMirrorImage);
            if (bshowMirrorImage == false)
            {
                SummaryTreeViewModel summaryfvm = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                // Assumes the SummaryTree view model exists and that _GlossMode was set by the
                // lookup above.
                summaryfvm.AddToSummaryTree(Resources.GlossMode, _GlossMode.displayName, Resources.Imaging);
            }

            return ErrStatus.STATUS_OK;
        }

        //
        // Other initializations
        //
        public override ErrStatus FinalInitialization()
        {
            // Without an EcoPrint view model, FVMIsEnabled is left as it is. With one, its
            // EcoPrint value must not be null.
            EcoPrintViewModel ecoFvm = viewModelContainer.GetFeatureViewModel(FeatureType.EcoPrint) as EcoPrintViewModel;
            if (ecoFvm != null)
            {
                // Only in case of eco set to, "on"
                if (ecoFvm.EcoPrint.enumType == EcoPrintViewModel.EcoPrintValue.On)
                {
                    FVMIsEnabled = false;
                }
                else
                {
                    FVMIsEnabled = true;
                }
            }

            return ErrStatus.STATUS_OK;
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(
        FeatureType featureType,
        FeatureViewModel feature,
        object[] args)
        {
            // we need at least 2 args to be processed here
            if (featureType == FeatureType.EcoPrint)
            {
                // The EcoPrint Off value is passed with EnableGlossMode and TurnOffAndDisable.
                // FinalInitialization applies the same rule (EcoPrint On disables), so the two
                // must agree.
                ProcessFeatureChange<EcoPrintViewModel.FVMValue, EcoPrintViewModel.EcoPrintValue>(args[0], EcoPrintViewModel.FVMValue.EcoPrint,
                    args[1], EcoPrintViewModel.EcoPrintValue.Off, EnableGlossMode, TurnOffAndDisable);
            }
            return ErrStatus.STATUS_OK;
        }

        //
        // Implementation of FeatureViewModel abstract methods
        //
        public override ErrStatus WriteToPrintTicket()
        {
            // updates the current GlossMode value
            return SetPTPCFeatureOption(GetUri(GlossMode.enumType), GlossMode.enumType.ToString(), featureFromCap, featureFromTicket);
        }
        /// <summary>
        /// Every value maps to the psk namespace; the parameter is not consulted.
        /// </summary>
        protected string GetUri(GlossModeValue value)
        {
            return Jalrovik.Driver.Core.Modules.KXPrintSchema.UriString.psk;
        }
        protected ErrStatus TurnOffAndDisable()
        {
            // The value is set before disabling, and it goes through the GlossMode setter, so the
            // summary tree is refreshed too. Find yields null when the list has no Off entry.
            GlossMode = GlossModeList.Find(x => x.enumType == GlossModeValue.Off);
            FVMIsEnabled = false;
            return ErrStatus.STATUS_OK;
        }

        protected ErrStatus EnableGlossMode()
        {
            FVMIsEnabled = true;
            return ErrStatus.STATUS_OK;
        }
        //
        // Custom properties
        //

        public GlossModeValue GlossModeProp
        {
            get
            {
                if (_GlossMode != null)
                {
                    return _GlossMode.enumType;
                }
                return GlossModeValue.Off;

            }
            set
            {
                // Unlike the getter, this dereferences _GlossMode, so it must be set. Assigning
                // the current value raises no notification.
                if (value != _GlossMode.enumType)
                {
                    this.GlossMode = FListUtil.GetElementFromList(GlossModeList, value);
                    NotifyPropertyChange(GlossModePropProperty);
                }
            }
        }

        //Provide a property of type bool that indicates the state of the Gloss mode user interface element.

        //For example, for a two-state checkbox, this property would specifywhether the checkbox is checked
        //or cleared.This is necessary because the underlying list of FList<GlossMode> may have items beyond 
        //the states represented by the control.For example, it is possible that a printer returns
        //more data than a checkbox can represent
        public bool GlossModeBool
        {
            get
            {
                if (_GlossMode != null)
                {
                    if (_GlossMode.enumType == GlossModeValue.Off)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            set
            {
                if (value == true)
                {
                    this.GlossMode = GlossModeList.Find(x => x.enumType == GlossModeValue.On);
                }
                else
                {
                    this.GlossMode = GlossModeList.Find(x => x.enumType == GlossModeValue.Off);
                }

                NotifyPropertyChange(GlossModePropProperty);//User Interface
            }
        }
        //Provide a property of type FListElement<GlossMode> that maintains the current value for Gloss mode.
        //If it supports a GlossModeDefault, provide a corresponding property for RestoreDefaults.

        //You must NOT use this property for the user interface element that exposes Gloss mode.
        //This property is used only by the programmer for comparison, change, etc.
        //This is necessary because the underlying list of FList<GlossMode> may have items beyond 
        //the states represented by the control.For example, it is possible that a printer returns
        //more data than a checkbox can represent.
        public FListElement<GlossModeValue> GlossMode
        {
            get
            {
                return _GlossMode;
            }
            set
            {
                // GlossModePropProperty is passed so that property is notified along with
                // GlossMode. The summary is refreshed on every assignment.
                HandleValue(ref _GlossMode, ref _GlossModeList, GlossModeProperty, GlossModeListProperty, FVMValue.GlossMode, value, GlossModePropProperty);
                UpdateSummaryTree();
            }
        }
        //Provide a property of type List<FListElement<GlossMode>> that maintains a list of values for GlossMode 
        //that you expose by way of a user interface element. Typically, this is used as an ItemsSource for 
        //a control that has a dropdown list. This property is not useful for elements such as checkbox which 
        //do not have a dropdown list
        public List<FListElement<GlossModeValue>> GlossModeList
        {
            get
            {
                return _GlossModeList;
            }
            protected set
            {
                HandleList(ref _GlossMode, ref _GlossModeList, GlossModeProperty, GlossModeListProperty, FVMValue.GlossMode, value);
            }
        }

        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Saved under GlossModeProperty. RestoreState, ChangeDefaultSetting,
            // GetDiffFromDefault and IsResetPossible all read this same key.
            return HandleSaveStateFeatureType(_GlossMode, _GlossModeList, GlossModeProperty, propertyStorage);
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // The field is written by ref and bypasses the GlossMode setter, so the summary tree
            // has to be refreshed explicitly afterwards.
            HandleRestoreStateFeatureType(ref _GlossMode, GlossModeValue.Off, _GlossModeList, GlossModeProperty, FVMValue.GlossMode, type, propertyStorage, GlossModePropProperty);
            UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }

        //
        //itabreset---start
        //
        public ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus RestoreDefault()
        {
            // Writes the field by ref like RestoreState, hence the explicit summary refresh below.
            // A reset always re-enables the control.
            HandleRestoreDefaultFeatureType(ref _GlossMode, _GlossModeDefault, _GlossModeList, GlossModeProperty, GlossModePropProperty);
            FVMIsEnabled = true;
            UpdateSummaryTree();
            return ErrStatus.STATUS_OK;
        }

        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // Updates _GlossModeDefault, which RestoreDefault and GetDiffFromDefault compare
            // against.
            return HandleChangeDefaultSettingFeatureType(ref _GlossModeDefault, _GlossModeList, GlossModeProperty, propertyStorage);
        }

        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED; //not used in customized UI FVM
        }
        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            GlossModeValue defaultvalue;
            // The stored value is reported only when it differs from _GlossModeDefault. Off maps
            // to No and any other value to Yes.
            if (HandleGetDiffFromDefaultFeatureType(out defaultvalue, _GlossModeList, GlossModeProperty, propertyStorage) == ErrStatus.STATUS_OK)
            {
                if (defaultvalue != _GlossModeDefault)
                {
                    if (defaultvalue == GlossModeValue.Off)
                    {
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.GlossMode, ProfileDetailType.Enum,
                        ProfileItemDetailValue.No);
                    }
                    else
                    {
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch, ProfileItemDetailValue.GlossMode, ProfileDetailType.Enum,
                        ProfileItemDetailValue.Yes);
                    }
                }
            }

            return ErrStatus.STATUS_OK;
        }
        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED; //not used in customized UI FVM
        }
        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;//not used in customized UI FVM
        }
        public ErrStatus ProfileRequest(ProfileRequestType request, params Object[] obj)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            GlossModeValue defaultvalue;
            if (HandleGetDiffFromDefaultFeatureType(out defaultvalue, _GlossModeList, GlossModeProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                // GlossMode must be set here; a reset is possible only when the current value
                // differs from the stored one.
                if (GlossMode.enumType != defaultvalue)
                {
                    return true;
                }
            }
            return false;
        }
        //
        //itabreset---end
        //
        private void UpdateSummaryTree()
        {
            // Assumes the SummaryTree view model exists and _GlossMode is not null.
            SummaryTreeViewModel summaryfvm = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
            summaryfvm.EditItemInSummaryTree(Resources.GlossMode, _GlossMode.displayName);
            summaryfvm.EditItemInSummaryTree(Resources.NameWithColon, Resources.Off);
        }
    }
}
