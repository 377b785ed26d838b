/*
 * Manages a continuous-tone on/off setting whose availability follows the Color feature.
 * Initialization marks the feature unavailable for inbox drivers or when the hide flag is set, and
 * reads nothing from the ticket or capabilities. Color change notifications arrive through
 * FeatureChangeNotificationReceiver and are passed to ProcessColorChange, which raises a change
 * notification for ContinuousToneAvailable. That property's getter then recomputes availability
 * from the Color view model's current value. The selected element and its list go through the base
 * class's HandleValue and HandleList, and state is saved and restored under the ContinuousToneBool
 * key.
 */
using System.Collections.Generic;

using System.Windows.Markup;

using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Properties;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    public class ContinuousToneViewModel : FeatureViewModel
    {
        /// <summary>
        /// Hides the base class's name with `new`; this constant is the name passed to the base
        /// constructor.
        /// </summary>
        new protected const string viewModelName = "ContinuousToneViewModel";
        public ContinuousToneViewModel(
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
        /// <summary>
        /// Color is the only feature listed in any priority slot, and it is the only feature the
        /// notification receiver acts on.
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = new FeatureType[] { FeatureType.Color };
        protected static FeatureType[] featureTypeSubscriptionPriority4 = null;
        protected static FeatureType[] featureTypeSubscriptionPriority5 = null;

        //
        // Initializations
        //

        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            if (GlobalSettings.DriverInfo.IsInboxDriver == true)
            {
                // Print Capabilities not applicable for Inbox.
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // A second way to report the feature as unavailable, driven by a flag on the helper
            // container instead of driver type.
            if (helperContainer.MsoContainer.HideContinuousTone == true)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            // Only availability is decided here.
            return ErrStatus.STATUS_OK;
        }
        public override ErrStatus FinalInitialization()
        {
            // Update the ContinuousToneAvailable bool property
            ContinuousToneAvailable = true;
            // The assignment to ContinuousToneAvailable discards its value and only raises a
            // notification, so bindings re-read the computed getter before base finalization runs.
            return base.FinalInitialization();
        }

        protected override ErrStatus FeatureChangeNotificationReceiver(
        FeatureType featureType,
        FeatureViewModel feature,
        object[] args)
        {
            if (featureType == FeatureType.Color)
            {
                // ProcessColorChange reads args[0] and args[1] by index, so Color notifications
                // must carry both.
                ProcessColorChange(args);
            }
            // Returns success for every feature type, including ones it ignores.
            return ErrStatus.STATUS_OK;
        }

        //
        // Implementation of FeatureViewModel abstract methods
        //

        public override ErrStatus WriteToPrintTicket()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The state is stored under the "ContinuousToneBool" name, not "ContinuousTone";
        /// RestoreState must use the same key to find it.
        /// </summary>
        public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
        {
            // Save the state of the FVM ContinuousTone
            HandleSaveStateFeatureType(_ContinuousTone, _ContinuousToneList, ContinuousToneBoolProperty, propertyStorage);
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
        {
            // Restores from the same ContinuousToneBool key used by SaveState and names
            // ContinuousToneBool as the property to notify afterward.
            HandleRestoreStateFeatureType<ContinuousToneValue, FVMValue>(ref _ContinuousTone, _ContinuousToneList, ContinuousToneBoolProperty, FVMValue.ContinuousTone, type, propertyStorage, new string[] { ContinuousToneBoolProperty });
            return ErrStatus.STATUS_OK;
        }
        //
        // Custom properties
        //
        public bool ContinuousToneBool
        {
            get
            {
                return true;
            }
            set
            {
                // Maps the checkbox to a list element: false picks the Off element, true picks On.
                // List.Find returns null when no element matches, and that null is passed on to
                // PrintTextAsBlack.
                if (value == false)
                {
                    // If chkContinuousTone bool is Unchecked, then set _ContinuousTone to Off
                    PrintTextAsBlack = ContinuousToneList.Find(x => (x.enumType == ContinuousToneValue.Off));
                }
                else
                {
                    //true
                    PrintTextAsBlack = ContinuousToneList.Find(x => (x.enumType == ContinuousToneValue.On));
                }
                // notify always
                NotifyPropertyChange(ContinuousToneBoolProperty);
            }
        }

        /// <summary>
        /// Holds the currently selected continuous-tone element; the setter defers to HandleValue
        /// with the value and list property names.
        /// </summary>
        public FListElement<ContinuousToneValue> PrintTextAsBlack
        {
            get
            {
                return _ContinuousTone;
            }
            set
            {
                HandleValue(ref _ContinuousTone, ref _ContinuousToneList, ContinuousToneProperty, ContinuousToneListProperty, FVMValue.ContinuousTone, value);

                return;
            }
        }
        public List<FListElement<ContinuousToneValue>> ContinuousToneList
        {
            get
            {
                return _ContinuousToneList;
            }
            protected set
            {
                // HandleList receives both the current value and the list by reference, so
                // replacing the list can also affect the selection.
                HandleList(ref _ContinuousTone, ref _ContinuousToneList, ContinuousToneProperty, ContinuousToneListProperty, FVMValue.ContinuousTone, value);
            }
        }

        //
        // Local data members
        //
        public enum ContinuousToneValue
        {
            /// <summary>
            /// Explicit values: Off is 0 and On is 1.
            /// </summary>
            Off = 0,
            On = 1
        }

        public enum FVMValue
        {
            ContinuousTone
        }
        /// <summary>
        /// Used both as the notification name for ContinuousToneBool and as the save and restore
        /// key.
        /// </summary>
        protected const string ContinuousToneBoolProperty = "ContinuousToneBool";

        private FListElement<ContinuousToneValue> _ContinuousTone;
        protected const string ContinuousToneProperty = "ContinuousTone";

        private List<FListElement<ContinuousToneValue>> _ContinuousToneList;
        protected const string ContinuousToneListProperty = "ContinuousToneList";

        //
        // Additional options
        //

        public bool ContinuousToneAvailable
        {
            get
            {
                ColorViewModel colorFVM = viewModelContainer.GetFeatureViewModel(FeatureType.Color) as ColorViewModel;
                // All four conditions must hold. For example, if the Color view model is missing,
                // its Color is null, or any value other than ColorValue.Color is selected, the
                // result is false.
                if (colorFVM != null && colorFVM.Color != null && colorFVM.Color.enumType == ColorViewModel.ColorValue.Color && IsAvailable == true)
                {
                    return true;
                }

                return false;
            }
            set
            {
                // The assigned value is ignored; only the change notification is raised, and the
                // getter supplies the real answer.
                NotifyPropertyChange("ContinuousToneAvailable");
            }
        }

        private void ProcessColorChange(object[] args)
        {
            // Only changes to the Color setting itself are handled; other notifications from the
            // Color view model fall through.
            if (EnumUtil.Compare(args[0], ColorViewModel.FVMValue.Color) == true)
            {
                // Converts args[1] into a ColorValue for the comparison below.
                ColorViewModel.ColorValue colorValue = EnumUtil.Compare<ColorViewModel.ColorValue>(args[1]);
                // Both branches only trigger a notification. The availability then comes from the
                // getter, which reads the Color view model's current Color rather than args[1].
                if (colorValue == ColorViewModel.ColorValue.Color)
                {
                    // enable
                    ContinuousToneAvailable = true;
                }
                else
                {
                    // disable
                    ContinuousToneAvailable = false;
                }
            }
        }
    }
}
