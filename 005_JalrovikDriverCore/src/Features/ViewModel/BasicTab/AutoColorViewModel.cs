/*
 * Presents a three-way color choice (Color, AutoColor, Monochrome) on top of the inherited
 * Color/Monochrome setting. It pairs that setting with the print-grays-with-black-toner view model
 * taken from the shared container. The getter reports AutoColor when the base value is Color and
 * the grays flag is on. The setter writes the base value first, then sets or clears the flag.
 * Changes from the grays or two-color features come back through the notification receiver, which
 * re-announces the composite value.
 */
using System;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
	/// <summary>
	/// Color view model of models that print colour pages with grays from black toner ("auto color"):
	/// AutoColor is Color with PrintGraysWithBlackToner on.
	/// </summary>
	public class AutoColorViewModel : ColorViewModel
	{
		public AutoColorViewModel() { }

		public AutoColorViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer)
			: this(featureType, constraintManager, viewModelContainer, helperContainer, autoColorSubscriptionPriority1)
		{ }

		/// <summary>
		/// Protected so a subclass can pass its own first-priority subscription list; the remaining
		/// four lists are the inherited ones.
		/// </summary>
		protected AutoColorViewModel(FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer, FeatureType[] ftSubscriptionPriority1)
			: base(featureType, constraintManager, viewModelContainer, helperContainer, ftSubscriptionPriority1, featureTypeSubscriptionPriority2, featureTypeSubscriptionPriority3, featureTypeSubscriptionPriority4, featureTypeSubscriptionPriority5)
		{ }

		protected PrintGraysWithBlackTonerViewModel PrintGraysWithBlackTonerVM
		{
			get
			{
				// Looked up on each access rather than cached; callers treat a null result as no
				// grays support.
				return viewModelContainer?.GetFeatureViewModel(FeatureType.JobPrintGraysWithBlackToner) as PrintGraysWithBlackTonerViewModel;
			}
		}

		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, params Object[] args)
		{
			// The composite value depends on these two features, so a change in either refreshes
			// the bound color value and quick-setting index; other features go to the base
			// handler.
			if (featureType == FeatureType.JobPrintGraysWithBlackToner || featureType == FeatureType.TwoColor)
			{
				NotifyPropertyChange(ColorPropProperty);
				NotifyPropertyChange("QuickSettingIndex");
				return ErrStatus.STATUS_OK;
			}
			return base.FeatureChangeNotificationReceiver(featureType, feature, args);
		}

		public override bool IsAutoColorAvailable
		{
			get
			{
				return IsColorPrinter;
			}
		}

		public override ColorValue ColorProp
		{
			get
			{
				ColorValue value = base.ColorProp;
				if (value == ColorValue.Color && PrintGraysWithBlackTonerVM?.PrintGraysWithBlackTonerBool == true)
				{
					return ColorValue.AutoColor;
				}
				return value;
			}
			set
			{
				// AutoColor, and any value other than Monochrome, is stored as plain Color because
				// the base only holds Color or Monochrome.
				base.ColorProp = (value == ColorValue.Monochrome) ? ColorValue.Monochrome : ColorValue.Color;
				PrintGraysWithBlackTonerViewModel vm = PrintGraysWithBlackTonerVM;
				// The flag is touched only if the base actually holds Color afterwards; Monochrome
				// leaves it as it was. For example, setting Color clears the flag and setting
				// AutoColor sets it.
				if (vm != null && value != ColorValue.Monochrome && Color.enumType == ColorValue.Color)
				{
					vm.PrintGraysWithBlackTonerBool = (value == ColorValue.AutoColor);
				}
				NotifyPropertyChange(ColorPropProperty);
				NotifyPropertyChange("QuickSettingIndex");
				UpdateSummaryTree();
			}
		}

		public override int QuickSettingIndex
		{
			get
			{
				// The index is the numeric value of the composite enum, so it follows the order of
				// the ColorValue members.
				return (int)ColorProp;
			}
		}

		public override int QuickSettingToggleCount
		{
			get
			{
				return IsColorPrinter ? 3 : 1;
			}
		}

		/// <summary>
		/// Cycles Color, AutoColor, Monochrome, then back to Color; any other value, such as
		/// TwoColor, restarts at Color.
		/// </summary>
		protected override ColorValue GetNextToggleSetting()
		{
			switch (ColorProp)
			{
				case ColorValue.Color:
					return ColorValue.AutoColor;
				case ColorValue.AutoColor:
					return ColorValue.Monochrome;
				default:
					return ColorValue.Color;
			}
		}

		protected static FeatureType[] autoColorSubscriptionPriority1 = { FeatureType.KMNetManager, FeatureType.JobBlackText, FeatureType.JobPrintGraysWithBlackToner };
	}
}
