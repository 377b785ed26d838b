/*
 * Adds TwoColor as a fourth choice, stored as plain Color plus the TwoColor feature's flag.
 * TwoColor is reported only when the grays flag is off, because the base getter already turns
 * Color with grays into AutoColor.
 */
using System;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
	/// <summary>
	/// Color view model of PCL-XL two-color models: TwoColor is Color with the TwoColor feature on.
	/// </summary>
	public class AutoTwoColorViewModel : AutoColorViewModel
	{
		public AutoTwoColorViewModel() { }

		public AutoTwoColorViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: base(featureType, constraintManager, viewModelContainer, helperContainer, autoTwoColorSubscriptionPriority1)
		{ }

		protected TwoColorViewModel TwoColorVM
		{
			get
			{
				return viewModelContainer?.GetFeatureViewModel(FeatureType.TwoColor) as TwoColorViewModel;
			}
		}

		public override bool IsTwoColorAvailable
		{
			get
			{
				return IsColorPrinter && TwoColorVM != null;
			}
		}

		public override ColorValue ColorProp
		{
			get
			{
				ColorValue value = base.ColorProp;
				if (value == ColorValue.Color && TwoColorVM?.TwoColorBool == true)
				{
					return ColorValue.TwoColor;
				}
				return value;
			}
			set
			{
				TwoColorViewModel vm = TwoColorVM;
				// The two-color flag is cleared before the base setter runs, so the notifications
				// that setter raises already see the new state.
				if (vm != null && value != ColorValue.TwoColor)
				{
					vm.TwoColorBool = false;
				}
				// TwoColor goes down as Color, which also makes the base setter clear the grays
				// flag.
				base.ColorProp = (value == ColorValue.TwoColor) ? ColorValue.Color : value;
				// The base setter notified before the flag was set, so TwoColor is re-announced
				// here; if the base did not end on Color, nothing is set.
				if (vm != null && value == ColorValue.TwoColor && Color.enumType == ColorValue.Color)
				{
					vm.TwoColorBool = true;
					NotifyPropertyChange(ColorPropProperty);
					NotifyPropertyChange("QuickSettingIndex");
					UpdateSummaryTree();
				}
			}
		}

		public override int QuickSettingToggleCount
		{
			get
			{
				return IsColorPrinter ? (IsTwoColorAvailable ? 4 : 3) : 1;
			}
		}

		protected override ColorValue GetNextToggleSetting()
		{
			// Inserts TwoColor after Monochrome, giving the cycle Color, AutoColor, Monochrome,
			// TwoColor; from TwoColor the base default returns Color.
			if (ColorProp == ColorValue.Monochrome && IsTwoColorAvailable)
			{
				return ColorValue.TwoColor;
			}
			return base.GetNextToggleSetting();
		}

		protected static FeatureType[] autoTwoColorSubscriptionPriority1 = { FeatureType.KMNetManager, FeatureType.JobBlackText, FeatureType.JobPrintGraysWithBlackToner, FeatureType.TwoColor };
	}
}
