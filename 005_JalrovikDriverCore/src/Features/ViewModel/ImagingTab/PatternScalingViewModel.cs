/*
 * Exposes the pattern scaling print option (Auto, Coarse, Medium, Fine) as a view model property.
 * The value is loaded from the print capabilities and ticket, written back to the ticket, and
 * saved, restored and compared against a default for profiles and tab reset.
 * InitializeDataFromPrintTicketPrintCapabilities fills the current element and its option list,
 * and later calls such as WriteToPrintTicket and IsResetPossible depend on both. The current
 * element, the list and the default field are shared state that the inherited Handle* helpers
 * receive, keyed by the property name constants. Notifications from other features change nothing
 * here.
 */
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;

using System;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
	public class PatternScalingViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		#region Enums
		/// <summary>
		/// Single-member key passed to HandleValue, HandleList and HandleRestoreStateFeatureType to
		/// identify which value of this view model is being handled.
		/// </summary>
		public enum FVMValue
		{
			PatternScaling
		}
		
		///<remarks>LCID: MC.DG2456.RNA0795</remarks>
		public enum PatternScalingValue
		{
			Auto,
			Coarse,
			Medium,
			Fine
		}
		#endregion
		
		#region Constants
		protected const string viewModelName = "PatternScalingViewModel";
		protected const string viewModelPTPCFeatureName = "PagePatternScaling";
		#endregion
		
		#region Private Variables
		/// <summary>
		/// Default compared against stored values in GetDiffFromDefault and applied by
		/// RestoreDefault; ChangeDefaultSetting receives it by reference, so it need not stay Auto
		/// after construction.
		/// </summary>
		protected PatternScalingValue _PatternScalingDefault = PatternScalingValue.Auto;
		protected FListElement<PatternScalingValue> _PatternScaling = null;
		protected const string PatternScalingProperty = "PatternScaling";
		private List<FListElement<PatternScalingValue>> _PatternScalingList = null;
		protected const string PatternScalingListProperty = "PatternScalingList";

		/// <summary>
		/// Table of feature name and namespace pairs, here a single row, handed to
		/// GetPTPCFeatureProperties together with the vmPTPCNameUsed and vmPTPCUriUsed refs.
		/// </summary>
		protected string[,] vmPTPCFeatureName = new string[,]
		{
			{ viewModelPTPCFeatureName, UriString.kxPrivate }
		};
		#endregion
		
		#region Public Constructors
		/// <summary>
		/// Parameterless constructor that passes no feature type, manager or containers to the
		/// base.
		/// </summary>
		public PatternScalingViewModel() { }
		
		public PatternScalingViewModel(FeatureType featureType,
									   ConstraintManager constraintManager,
									   ViewModelContainer viewModelContainer,
		                               HelperContainer helperContainer ) : 
		                               	base(viewModelName,
		                                    	featureType,
		                                    	constraintManager,
		                                    	viewModelContainer,
		                                    	helperContainer,
		                                    	featureTypeSubscriptionPriority1,
		                                    	featureTypeSubscriptionPriority2,
		                                    	featureTypeSubscriptionPriority3,
		                                    	featureTypeSubscriptionPriority4,
		                                    	featureTypeSubscriptionPriority5  )
		{
			
		}
		#endregion
		
		#region Priorities
		/// <summary>
		/// All five priority arrays are left null, so the constructor hands only null arrays to the
		/// base and no other feature type is listed.
		/// </summary>
		protected static FeatureType[] featureTypeSubscriptionPriority1;
		protected static FeatureType[] featureTypeSubscriptionPriority2;
		protected static FeatureType[] featureTypeSubscriptionPriority3;
		protected static FeatureType[] featureTypeSubscriptionPriority4;
		protected static FeatureType[] featureTypeSubscriptionPriority5;
		#endregion

		#region PrintTicket Reads
		/// <summary>
		/// Loads the option list and current element in one call; any non-OK result from
		/// GetPTPCFeatureProperties is reported as STATUS_NOT_AVAILABLE, so callers cannot tell
		/// which failure occurred.
		/// </summary>
		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// Get PTPC Feature Options
			if (GetPTPCFeatureProperties<PatternScalingValue>(
				null,
				null,
				vmPTPCFeatureName,
				ref vmPTPCNameUsed,
				ref vmPTPCUriUsed,
				ref featureFromCap,
				ref featureFromTicket,
				ref _PatternScaling,
				out _PatternScalingList) != ErrStatus.STATUS_OK)
			{
				return ErrStatus.STATUS_NOT_AVAILABLE;
			}
			return ErrStatus.STATUS_OK;
		}
		#endregion

		#region Notification Handling
		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
		{
			// Pattern scaling depends on no other feature, so every notification is accepted
			// unchanged.
			return ErrStatus.STATUS_OK;
		}
		#endregion
		
		#region Validation and Set Commands
		public override ErrStatus WriteToPrintTicket()
		{
			// Writes the current enum name, e.g. "Fine", as the option under the private
			// namespace, so PatternScaling must already hold an element.
			return SetPTPCFeatureOption(UriString.kxPrivate, PatternScaling.enumType.ToString(), featureFromCap, featureFromTicket);
		}
		#endregion

		#region Public Properties
		public FListElement<PatternScalingValue> PatternScaling
		{
			get
			{
				return _PatternScaling;
			}
			set
			{
				// A null assignment is ignored, so this setter can never clear the current
				// element.
				if(value != null)
				{
					HandleValue(ref _PatternScaling,
								ref _PatternScalingList,
			                   	PatternScalingProperty,
			                   	PatternScalingListProperty,
			                   	FVMValue.PatternScaling, value);
				}
			}
		}

		public List<FListElement<PatternScalingValue>> PatternScalingList
		{
			get
			{
				return _PatternScalingList;
			}
			protected set
			{
				// Both fields go by reference, so HandleList can update the list and the current
				// element together.
				HandleList(ref _PatternScaling,
							ref _PatternScalingList,
						   PatternScalingProperty,
						   PatternScalingListProperty,
						   FVMValue.PatternScaling,
						   value);
			}
		}
		#endregion

		#region ViewModelState Save/Restore
		public override ErrStatus SaveState(VMCPropertyStorage propertyStorage)
		{
			HandleSaveStateFeatureType(_PatternScaling, _PatternScalingList, PatternScalingProperty, propertyStorage);
			return ErrStatus.STATUS_OK;
		}

		public override ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type)
		{
			HandleRestoreStateFeatureType(ref _PatternScaling, _PatternScalingList, PatternScalingProperty, FVMValue.PatternScaling, type, propertyStorage);
			return ErrStatus.STATUS_OK;
		}
		#endregion

		#region Profile Defaults
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}

		public ErrStatus RestoreDefault()
		{
			return HandleRestoreDefaultFeatureType(ref _PatternScaling, _PatternScalingDefault, _PatternScalingList, PatternScalingProperty);
		}

		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			return HandleChangeDefaultSettingFeatureType(ref _PatternScalingDefault, PatternScalingList, PatternScalingProperty, propertyStorage);
		}
		#endregion

		#region Profiles
		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}
		
		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
		{
			PatternScalingValue pattern;
			
			// Only a successful read is compared: e.g. default Auto and stored Fine adds a
			// GraphicsPatternScalingSetting entry carrying Fine, while stored Auto or a failed
			// read adds nothing; the method returns OK either way.
			if(HandleGetDiffFromDefaultFeatureType(out pattern, PatternScalingList, PatternScalingProperty, propertyStorage) == ErrStatus.STATUS_OK)
			{
				if(pattern != _PatternScalingDefault)
				{
					profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
					                                    ProfileItemDetailValue.GraphicsPatternScalingSetting,
					                                    ProfileDetailType.Enum,
					                                    pattern);
				}
			}
			
			return ErrStatus.STATUS_OK;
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
		#endregion

		#region Tab Reset
		public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
		{
			PatternScalingValue pattern;

			// True only when the value in baseStorage reads successfully and differs from the
			// current element, e.g. current Medium against stored Auto; a failed read offers no
			// reset.
			if(HandleGetDiffFromDefaultFeatureType(out pattern, PatternScalingList, PatternScalingProperty, baseStorage) == ErrStatus.STATUS_OK)
			{
				if(PatternScaling.enumType != pattern) { return true; }
			}

			return false;
		}
		#endregion

	}
}
