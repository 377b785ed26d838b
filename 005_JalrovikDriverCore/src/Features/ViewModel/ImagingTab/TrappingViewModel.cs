/*
 * Handles the imaging tab's trapping setting. It has two parts: an On/Off option, read from and
 * written to the print ticket as a feature option, and an integer level whose named values run
 * from 0 to 4, carried as a separate parameter. InitializeDataFromPrintTicketPrintCapabilities
 * must run first. It loads the option, puts the level parameter's name and URI into shared fields,
 * builds the level list and adds the summary-tree entry. Setting TrappingLevel switches the option
 * to Off at level 0 and On otherwise, then refreshes the summary tree. WriteToPrintTicket writes
 * the option, then replaces the level parameter, or removes it when trapping is off.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using KXPrintSchema = Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
	public class TrappingViewModel : FeatureViewModelWithPTPCFeature, IProfileFeature, ITabResetFeature
	{
		protected const string viewModelName = "TrappingViewModel";
		
		// PTPC関連
		protected string[,] vmPTPCFeatureName = new string[,]
            {{"PageJobColorTrapping", KXPrintSchema.UriString.kxPrivate}};
		/// <summary>
		/// Filled during initialization from a row of vmPTPCTrappingLevelName.
		/// GetTrappingLevelFromParameter and WriteToPrintTicketAsParameterInit read the ticket
		/// through these, so they must be set before either runs.
		/// </summary>
		protected string ptpcTrappingLevelName;
		protected string ptpcTrappingLevelUri;
		/// <summary>
		/// Candidate name and URI pairs for the level parameter; initialization uses the first row
		/// whose definition exists in the capabilities.
		/// </summary>
		protected string[,] vmPTPCTrappingLevelName = new string[,]
            {{"PageJobColorTrappingLevel", KXPrintSchema.UriString.kxPrivate}};
		
		// Subscription lists
		protected static FeatureType[] featureTypeSubscriptionPriority1;
		protected static FeatureType[] featureTypeSubscriptionPriority2;
		protected static FeatureType[] featureTypeSubscriptionPriority3;
		protected static FeatureType[] featureTypeSubscriptionPriority4;
		protected static FeatureType[] featureTypeSubscriptionPriority5;
		
		public enum FVMValue {Trapping, TrappingLevel};
		
		public enum TrappingValue
		{
			Off,    // Off
			On,     // On
		}
		protected TrappingValue _TrappingDefault = TrappingValue.On;		// デフォルト値
		protected FListElement<TrappingValue> _Trapping;					// 選択値
		protected const string TrappingProperty = "Trapping";
		private List<FListElement<TrappingValue>> _TrappingList = null;	// 一覧
		protected const string TrappingListProperty = "TrappingList";

        /// <summary>
        /// These integer values are what _TrappingLevel holds, what is written to the ticket, and
        /// what indexes _TrappingLevelList.
        /// </summary>
        public enum TrappingLevelValue
		{
			Off,	// オフ
			Light,	// 軽い重なり
			Medium,	// 標準の重なり
			Heavy,	// 高い重なり
			VeryHeavy,	// 非常に高い重なり
		}
		/// <summary>
		/// 2 is the value of Medium.
		/// </summary>
		protected int _TrappingLevelDefault = 2;	// デフォルト値
		protected int _TrappingLevel;				// 選択値
		protected const string TrappingLevelProperty = "TrappingLevel";
		private List<FListElement<TrappingLevelValue>> _TrappingLevelList;	// 一覧
		protected const string TrappingLevelListProperty = "TrappingLevelList";
		
		public TrappingViewModel()
		{
		}
		
		/// <summary>
		/// The five static subscription arrays are handed to the base class in priority order.
		/// </summary>
		public TrappingViewModel(FeatureType featureType,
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
		
		protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
		{
			// If the option cannot be resolved, the level parameter is never examined and the view
			// model reports itself unavailable.
			if (GetPTPCFeatureProperties<TrappingValue>(null,null,
			                                            vmPTPCFeatureName,
			                                            ref vmPTPCNameUsed,ref vmPTPCUriUsed,
			                                            ref featureFromCap, ref featureFromTicket,
			                                            ref _Trapping, out _TrappingList)
			    != ErrStatus.STATUS_OK)
				return ErrStatus.STATUS_NOT_AVAILABLE;
			
			//--------------------------------------
			// 重なり設定値の取得
			for(int i=0; i < vmPTPCTrappingLevelName.Length/2;i++)
			{
				// The table has two columns, so Length/2 is the row count; with the single row
				// here the loop runs once. The chosen name and URI stay in the shared fields for
				// later ticket reads and writes.
				ptpcTrappingLevelName = vmPTPCTrappingLevelName[i,0];
				ptpcTrappingLevelUri = vmPTPCTrappingLevelName[i,1];
				PSParameterDef durationDef = kxPTPCHelper.GetParameterDefFromPrintCapabilities(ptpcTrappingLevelName
				                                                                               ,ptpcTrappingLevelUri);
				if(durationDef != null)
				{
					// The level is read only when the capabilities define the parameter; otherwise
					// _TrappingLevel keeps whatever value it already had.
					GetTrappingLevelFromParameter();
					break;
				}
			}

			//-----------------------
			// 重なりレベルリストの生成
			_TrappingLevelList = new List<FListElement<TrappingLevelValue>>();
			// Entries are added in enum order, so each list index equals its level value;
			// GetDiffFromDefault relies on this. No entry carries a constraint.
			_TrappingLevelList.Add(new FListElement<TrappingLevelValue>(TrappingLevelValue.Off,ConstraintType.None));
			_TrappingLevelList.Add(new FListElement<TrappingLevelValue>(TrappingLevelValue.Light,ConstraintType.None));
			_TrappingLevelList.Add(new FListElement<TrappingLevelValue>(TrappingLevelValue.Medium,ConstraintType.None));
			_TrappingLevelList.Add(new FListElement<TrappingLevelValue>(TrappingLevelValue.Heavy,ConstraintType.None));
			_TrappingLevelList.Add(new FListElement<TrappingLevelValue>(TrappingLevelValue.VeryHeavy,ConstraintType.None));

			//------------------------
			// SummaryTreeへの表示
			string hideOtherTabs = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            bool isHideOtherTabs = false;
            // The null-conditional calls leave isHideOtherTabs false when the container or the bag
            // is missing, so the summary entry is still added in that case.
            helperContainer?.QueuePropertyBag?.GetBool(hideOtherTabs, out isHideOtherTabs);
		    
			ViewModelContainer _viewModelContainer = viewModelContainer;
			var summaryTreeViewModel = _viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
			if(!isHideOtherTabs)
			    {
			        string level;
			        // Any level outside 0 to 4 is shown with the Medium text.
			        switch (TrappingLevel)
			        {
			            case (int)TrappingLevelValue.Off:		// オフ
			                level = Properties.Resources.Off;
			                break;
			            case (int)TrappingLevelValue.Light:		// 軽い
			                level = Properties.Resources.Light;
			                break;
			            case (int)TrappingLevelValue.Medium:	// 標準
			                level = Properties.Resources.Medium;
			                break;
			            case (int)TrappingLevelValue.Heavy:		// 高い
			                level = Properties.Resources.Heavy;
			                break;
			            case (int)TrappingLevelValue.VeryHeavy:	// 非常に高い
			                level = Properties.Resources.VeryHeavy;
			                break;
			            default:
			                level = Properties.Resources.Medium;
			                break;
			
			        }
			        
			        // The entry is placed under the Imaging tab item; later changes edit it
			        // through UpdateSummaryTree.
			        summaryTreeViewModel.AddToSummaryTree(Properties.Resources.Trapping, // 重なり
			                                              level, //描き足し量
			                                              Properties.Resources.Imaging); //Tree上で貼り付くTabItem名はImaging
			    }
			return ErrStatus.STATUS_OK;
		}
		
		protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType,
		                                                     FeatureViewModel feature,
		                                                     object[] args)
		{
			// Change notifications from other features are accepted and ignored.
			return ErrStatus.STATUS_OK;
		}
		
		public override ErrStatus WriteToPrintTicket()
		{
			ErrStatus Status = ErrStatus.STATUS_NG;
			
			// The option name is the enum name, Off or On, and GetUri returns the psk namespace
			// for either value.
			SetPTPCFeatureOption(GetUri(Trapping.enumType),
			                     Trapping.enumType.ToString(),
			                     featureFromCap, featureFromTicket);
			// The status of the option write is not checked; the returned status comes from the
			// level parameter step.
			Status = WriteToPrintTicketAsParameterInit();
			return Status;
		}
		
		protected ErrStatus GetTrappingLevelFromParameter()
		{
			// Uses the name and URI chosen during initialization to look up the level parameter in
			// the ticket.
			PSParameterInit parameterInit = kxPTPCHelper.GetParameterInitFromPrintTicket(ptpcTrappingLevelName
			                                                                             ,ptpcTrappingLevelUri);
			if(parameterInit == null)
			{
				// With no level parameter, the level follows the option: On gives Medium (2),
				// anything else gives Off (0).
				if(_Trapping == FListUtil.GetElementFromList(TrappingList, TrappingValue.On))
				{
					_TrappingLevel = (int)TrappingLevelValue.Medium;	// 標準
				}
				else
				{
					_TrappingLevel = (int)TrappingLevelValue.Off;		// オフ
				}
			}
			else
			{
				// A non-numeric value falls back to Medium. A numeric one is kept as parsed with
				// no range check, so "7" leaves 7 and the summary shows the Medium text.
				if(int.TryParse(parameterInit.Value,out _TrappingLevel) == false)
				{
					_TrappingLevel = (int)TrappingLevelValue.Medium;	// 標準
				}
			}
			
			return ErrStatus.STATUS_OK;
		}
		
		protected ErrStatus WriteToPrintTicketAsParameterInit()
		{
			// When trapping is off no level is written, and any level parameter already in the
			// ticket is removed.
			if(Trapping.enumType == TrappingValue.Off)
			{
				kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcTrappingLevelName
				                                                ,ptpcTrappingLevelUri);
				return ErrStatus.STATUS_OK;
			}
			
			// The new entry is typed as an integer and holds the level as decimal text, so Heavy
			// writes "3".
			PSParameterInit acDataSet = kxPTPCHelper.CreateNewParameterInit(ptpcTrappingLevelName
			                                                                ,ptpcTrappingLevelUri
			                                                                ,KXPrintSchema.ValueString.integerVal);
			acDataSet.Value = TrappingLevel.ToString();

			// The existing entry is removed before the new one is added, so the ticket's old level
			// value is replaced.
			kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcTrappingLevelName
			                                                ,ptpcTrappingLevelUri);
			
			kxPTPCHelper.AddNewParameterInitToPrintTicket(acDataSet);
			
			return ErrStatus.STATUS_OK;
		}
		
		protected string GetUri(TrappingValue value)
		{
			return KXPrintSchema.UriString.psk;
		}
			
		//**************************************************
		//* Properties
		//*
		public FListElement<TrappingValue> Trapping
		{
			get { return _Trapping; }
			set { HandleValue(ref _Trapping,ref _TrappingList,
			                  TrappingProperty,TrappingListProperty,
			                  FVMValue.Trapping, value); }
		}

		public List<FListElement<TrappingValue>> TrappingList
		{
			get { return _TrappingList; }
			protected set { HandleList(ref _Trapping,ref _TrappingList,
			                           TrappingProperty,TrappingListProperty,
			                           FVMValue.Trapping, value); }
		}
		
		public int TrappingLevel
		{
			get { return _TrappingLevel; }
			set { 
				// Assigning the current value does nothing: no modified flag, notification or
				// summary update.
				if(value != _TrappingLevel) {
					IsModified = true;
					_TrappingLevel = value;
					
					// The option is changed through its field, so only the TrappingLevel change is
					// announced. Level 0 selects the Off element and any other value selects On.
					if(_TrappingLevel == (int)TrappingLevelValue.Off)
						_Trapping = FListUtil.GetElementFromList(TrappingList,TrappingValue.Off);
					else
						_Trapping = FListUtil.GetElementFromList(TrappingList,TrappingValue.On);

					NotifyPropertyChange(TrappingLevelProperty);
					// Other view models receive the FVMValue.TrappingLevel key together with the
					// new integer.
					FeatureChangeNotificationSend(FeatureVMFeatureType, new object[] { FVMValue.TrappingLevel, _TrappingLevel });
					UpdateSummaryTree();
					}
			}
		}
		
		public List<FListElement<TrappingLevelValue>> TrappingLevelList
		{
			get { return _TrappingLevelList; }
			protected set { _TrappingLevelList = value; }
		}
		
		//*****************************************
		//** IProfileFeature
		//**
		public override ErrStatus SaveState(VMCPropertyStorage stateStorage)
		{
			// The option and the level are each stored under their property names, which
			// RestoreState uses to read them back.
			HandleSaveStateFeatureType(_Trapping,TrappingList,TrappingProperty,stateStorage);
			HandleSaveProperty(_TrappingLevel,TrappingLevelProperty,stateStorage);
			return ErrStatus.STATUS_OK;
		}
		
		
		public override ErrStatus RestoreState(VMCPropertyStorage stateStorage,
		                                       RestoreStateTypeEnum type)
		{
			HandleRestoreStateFeatureType(ref _Trapping,TrappingList,TrappingProperty,
			                              FVMValue.Trapping,
			                              type,stateStorage);
			
			// The level is restored through its field rather than the TrappingLevel setter, and
			// the summary tree is refreshed once both values are in.
			HandleRestoreProperty(ref _TrappingLevel,
			                      TrappingLevelProperty,FVMValue.TrappingLevel,
			                      type, stateStorage);
			
			UpdateSummaryTree();
			
			return ErrStatus.STATUS_OK;
		}
		
		public ErrStatus InitializeDefaults()
		{
			return ErrStatus.STATUS_OK;
		}
		
		//****************************
		//* ITtabResetFeature
		//*
		
		// リセット
		public ErrStatus RestoreDefault()
		{
			// Resets both values to their defaults: On and level 2, unless ChangeDefaultSetting
			// has replaced them.
			HandleRestoreDefaultFeatureType(ref _Trapping,_TrappingDefault,
			                                TrappingList,
			                                TrappingProperty);
			
			HandleRestoreDefaultPropertyType(ref _TrappingLevel,_TrappingLevelDefault,
			                                 TrappingLevelProperty);
			
			UpdateSummaryTree();
			return ErrStatus.STATUS_OK;
		}
		
		// 初期値の変更
		public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
		{
			// Replaces the stored defaults that RestoreDefault later applies.
			HandleChangeDefaultSettingFeatureType(ref _TrappingDefault,
			                                      TrappingList,
			                                      TrappingProperty,
			                                      propertyStorage);
			
			HandleChangeDefaultSettingPropertyType(ref _TrappingLevelDefault,
			                                       TrappingLevelProperty,
			                                       propertyStorage);
			return ErrStatus.STATUS_OK;
		}
		
		//***********************
		//* IProfileFeature
		//*
		
		// プロファイル詳細付帯情報の取得
		public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
		{
			// No extra profile detail is supplied for this feature.
			return ErrStatus.STATUS_NOT_NEEDED;
		}
		
		//プロファイルにおける差分検出
		public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage,
		                                    ProfileDetailList profileDetailList)
		{
			int originalvalue;
			// Only the level is compared. A stored level that differs from the default is reported
			// by its enum, found by indexing the level list; a stored 4 gives VeryHeavy.
			if(HandleGetDiffFromDefaultPropertyType(out originalvalue,
			                                        TrappingLevelProperty,
			                                        propertyStorage) == ErrStatus.STATUS_OK)
			{
				if(originalvalue != _TrappingLevelDefault)
				{
					profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
					                                    ProfileItemDetailValue.Trapping,
					                                    ProfileDetailType.Enum,
					                                    _TrappingLevelList[originalvalue].enumType);
				}
			}
			return ErrStatus.STATUS_OK;
		}
		
		// プロファイルのインポート
		public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		// プロファイルのエクスポート
		public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}

		// プロファイル処理要求
		public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
		{
			return ErrStatus.STATUS_NOT_NEEDED;
		}
		
		//****手動リセットの可否
		public bool IsResetPossible(TabEnum tab,VMCPropertyStorage baseStorage)
		{
			int defaultValue;
			if(HandleGetDiffFromDefaultPropertyType(out defaultValue,
			                                        TrappingLevelProperty,
			                                        baseStorage) == ErrStatus.STATUS_OK)
			{
				// Reset is offered only when the current level differs from the value in the base
				// storage. If that value cannot be read, false is returned.
				if(TrappingLevel != defaultValue)
				{
					return true;
				}
			}
			return false;
		}
		

		/// <summary>
		/// Rewrites the Trapping summary entry with the text for the current level, using the same
		/// mapping and Medium fallback as initialization.
		/// </summary>
		private void UpdateSummaryTree()
		{
			ViewModelContainer _viewModelContainer = viewModelContainer;
			var summaryTreeViewModel = _viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
			
			string trap;
			switch (_TrappingLevel)
			{
				case (int)TrappingLevelValue.Off:		// オフ
					trap = Properties.Resources.Off;
					break;
				case (int)TrappingLevelValue.Light:		// 軽い
					trap = Properties.Resources.Light;
					break;
				case (int)TrappingLevelValue.Medium:	// 標準
					trap = Properties.Resources.Medium;
					break;
				case (int)TrappingLevelValue.Heavy:		// 高い
					trap = Properties.Resources.Heavy;
					break;
				case (int)TrappingLevelValue.VeryHeavy:	// 非常に高い
					trap = Properties.Resources.VeryHeavy;
					break;
				default:
					trap = Properties.Resources.Medium;
					break;

			}
			
			summaryTreeViewModel.EditItemInSummaryTree(Properties.Resources.Trapping, trap);
			summaryTreeViewModel.EditItemInSummaryTree(Properties.Resources.NameWithColon, Properties.Resources.Off);
		}
	}
}
