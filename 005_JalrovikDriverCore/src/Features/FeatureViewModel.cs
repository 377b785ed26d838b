/*
 * Abstract base for the driver's feature view models. It reads a feature's value from the print
 * ticket and print capabilities through kxPTPCHelper, exposes that value for binding, writes it
 * back, keeps saved state in VMCPropertyStorage and tells other features when the value changes.
 * The constructor stores the shared containers and registers with the ConstraintManager;
 * Initialize then runs the derived class's read and subscribes the five priority arrays only if
 * that read succeeds. The Handle* helpers update a backing field, raise property changes, set
 * IsModified and call FeatureChangeNotificationSend, which calls five delegate slots from priority
 * 0 to 4. Incoming notifications pass through FeatureChangeNotificationReceiverWrapperForReset,
 * which drops those tagged with one of this view model's tabs.
 */
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Helpers;
using System.ComponentModel;
using System.Linq;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features
{
    /// <summary>
    /// The Handle* helpers below keep IsModified, binding notifications and cross-feature
    /// notifications in step with each other. A derived setter that assigns its backing field
    /// directly skips all three.
    /// </summary>
    [SnapShot]
    /// <summary>
    /// This class is an abstract class, it contains base methods and properties for feature view models
    /// The Decendents must override these model methods: 
    ///     protected abstract ErrStatus InitializeDataFromPrintTicketPrintCapabilities();
    ///     public abstract ErrStatus WriteToPrintTicket();
    ///     public abstract ErrStatus SaveState(VMCPropertyStorage propertyStorage);
    ///     public abstract ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type);
    /// </summary>
    public abstract class FeatureViewModel : BindableBase
    {
        /// <summary>
        /// Passed to NotifyPropertyChange by the FVMVisibility setter, so it must stay equal to
        /// that property's name or bindings on it will not refresh.
        /// </summary>
        const string FVMVisibilityProperty = "FVMVisibility";
        /// <summary>
        /// Protected, unlike the visibility name, so derived classes can raise the enabled-state
        /// change under the same name the FVMIsEnabled setter uses.
        /// </summary>
        protected const string FVMIsEnabledProperty = "FVMIsEnabled";
        

        /// <summary>
        /// Default handler for changes in features this view model subscribed to; it ignores them.
        /// Derived classes override it to react. It is reached only through the reset wrapper
        /// below, and that wrapper discards whatever status this returns.
        /// </summary>
        protected virtual ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        { return ErrStatus.STATUS_OK; }


        /// <summary>
        /// This wrapper, not the receiver itself, is the delegate handed to ConstraintManager by
        /// SubscribeToFeatureChange. It returns OK whether the receiver ran or not, so a failing
        /// override never reaches the notifier.
        /// </summary>
        protected virtual ErrStatus FeatureChangeNotificationReceiverWrapperForReset(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            // Only the TabReset branches of the restore helpers send four arguments (notifyType,
            // new value, old value, selected tab). So a tab reset is filtered out for every view
            // model on the reset tab, while ordinary three-argument changes always pass.
            if (IsNotificationFromTheSameTab(args))
            {
                // Notification originated from the same tab, unfortunate so ignore it
                return ErrStatus.STATUS_OK;
            }
            // Overrides may return an error status, but it is dropped here and the wrapper still
            // reports success.
            FeatureChangeNotificationReceiver(featureType, feature, args);

            return ErrStatus.STATUS_OK;
        }
        
        #region Initialization
        /// <summary>
        /// The base version does nothing and reports success, so a derived class only needs to
        /// override it when it has late setup work.
        /// </summary>
        public virtual ErrStatus FinalInitialization()
        {
            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region View model Util
        /// <summary>
        /// Function for converting units of measure form should always round up from a given minimum, and round down from a given maximum number.
        /// This is to ensure that the min and max are within the range expressed by the form. The form usually expresses the number as rounded 
        /// to the nearest tenth for mm, or nearest hundrenth decimal for inch.
        /// e.g: Range is 50.8mm - 354.8mm, the form should express it as (50.8mm - 354.8mm) or (2.00" - 13.96").
        /// </summary>
        /// <param name="unit"></param> A enum expressing the unit of measure
        /// <param name="min"></param> The minimum number for the range
        /// <param name="max"></param> The maximum number for the range
        /// <returns></returns> A string expressing the length range and unit.
        protected string UnitsOfMeasureToRangeString( GlobalSettings.UnitOfMeasure unit, LengthNumber min, LengthNumber max )
        {
            // Rounds the range inward so both displayed ends stay inside the real range. Example:
            // 50.8 mm to 354.8 mm is 2.0" to 13.968...". The min rounds to 2.00, which is not
            // below 2.0, so it is kept; the max rounds to 13.97, which is above 13.968, so it
            // drops to 13.96.
            if (unit == GlobalSettings.UnitOfMeasure.Inch) {
                // decimal Math.Round with a digit count uses banker's rounding for midpoints. The
                // correction steps below only look at whether the rounded value fell outside the
                // true bound, so they cover either direction.
                decimal MINlength = Math.Round(min.Inches, 2);
                decimal MAXlength = Math.Round(max.Inches, 2);
                // One hundredth is added back when rounding went below the real minimum. For
                // example, 2.004" rounds to 2.00, which is less than 2.004, so 2.01 is shown.
                if (MINlength < (min.Inches)) {
                    MINlength = MINlength + (0.01M);
                }
                // Mirror of the minimum rule: a maximum that rounded up past the real value is
                // lowered by one hundredth, so the upper end shown is never more than the device
                // allows.
                if (MAXlength > (max.Inches)) {
                    MAXlength = MAXlength - (0.01M);
                }
                // The localized LengthRangeInch resource receives min and max as its two format
                // arguments, each as fixed-point text with two decimals.
                string rangedata = String.Format(Resources.LengthRangeInch, MINlength.ToString("F2"), MAXlength.ToString("F2"));
                return rangedata;
            } else if (unit == GlobalSettings.UnitOfMeasure.MM) {
                // Millimetres use one decimal place with the same inward correction. For example,
                // a min of 50.84 rounds to 50.8 and becomes 50.9, and a max of 354.86 rounds to
                // 354.9 and becomes 354.8.
                decimal MINlength = Math.Round(min.MM, 1);
                decimal MAXlength = Math.Round(max.MM, 1);
                if (MINlength < (min.MM)) {
                    MINlength = MINlength + (0.1M);
                }
                if (MAXlength > (max.MM)) {
                    MAXlength = MAXlength - (0.1M);
                }
                // The LengthRangeMM resource gets both ends formatted as F1, matching the
                // tenth-of-a-millimetre step used above.
                string rangedata = String.Format(Resources.LengthRangeMM, MINlength.ToString("F1"), MAXlength.ToString("F1"));
                return rangedata;
            } else {
                // Any unit other than inch or millimetre gives an empty string rather than a
                // range.
                return string.Empty;
            }
        }
        #endregion

        #region View model helper/Util
        /// <summary>
        /// this function receive the containers save/cancel signals then do the necessary saves or restores.
        /// </summary>
        protected ErrStatus vmContainerProcessCloseDialog( bool e )
        {
            // NG is only the initial value; both branches below overwrite it with the container's
            // own status.
            ErrStatus errStat = ErrStatus.STATUS_NG;

            // This view model decides nothing itself here. It picks CommitState or RestoreState on
            // the shared viewModelContainer and passes that call's status through unchanged.
            if (e) {
                //DriverUIWindow is closing since the user clicked OK button
                errStat = viewModelContainer.CommitState();
            } else {
                //DriverUIWindow is closing since the user clicked Cancel button
                errStat = viewModelContainer.RestoreState();
            }
            return errStat;
        }

        /// <summary>
        /// Checks whether a feature change notification was sent from one of the tabs this view model belongs to.
        /// </summary>
        protected bool IsNotificationFromTheSameTab( object[] args )
        {
            // False unless a four-argument notification names a tab listed in TabMember.
            bool isSameTab = false;
            // Three-argument notifications, which the normal setters send, never count as
            // same-tab, whatever TabMember holds.
            if (args.Length == 4) {
                // If args[3] is not a TabEnum, or TabMember is null, the exception is caught and
                // the result stays false, so such notifications are delivered.
                try {
                    TabEnum senderTab = (TabEnum)args[3];
                    // The loop does not stop at the first match; any matching entry sets the flag
                    // and later entries cannot clear it.
                    foreach (TabEnum tab in TabMember) {
                        if (senderTab == tab) {
                            isSameTab = true;
                        }
                    }
                } catch (Exception) {
                }
            }
            return isSameTab;
        }

        /// <summary>
        /// A caller-supplied feature wins. Only when it is null is the container's map by feature
        /// type consulted, and a type absent from that map still yields null.
        /// </summary>
        protected FeatureViewModel GetFeature( FeatureType type, FeatureViewModel feature )
        {
            if (feature == null && viewModelContainer.featureVMListByFeatureType.ContainsKey(type)) {
                feature = viewModelContainer.featureVMListByFeatureType[type];
            }
            return feature;
        }

        /// <summary>
        /// This method takes in the property value(s) and compares it to the Enum(s) If enum(s) match then the property performs the onTrue function, 
        /// if they do not match then performs the onFalse function.
        /// 
        /// This method is useful for filtering property changes that only apply to one or a few property values
        /// so there is no need to create an onFalse function
        /// </summary>
        /// <typeparam name="T1"></typeparam> Holds the property values
        /// <typeparam name="T2"></typeparam> Holds the Enum(s).
        /// <param name="args0">Property: the value of the arguement that will be taken and compares it to the given feature's Enum</param>
        /// <param name="fvmValue">FeatureEnum: The Enum value that the args0 possesses</param>
        /// <param name="args1">Property: the value of the argument that will be taken and compares it to the Enum</param>
        /// <param name="fvmValueValue">Common FeatureEnum: the Enum that will be compared to the args1 </param>
        /// <param name="onTrueFunc">Function: This function will occur when the value and the Enum match</param>
        /// <param name="onFalseFunc">Function: This function will occur when the value and the Enum do not match.</param>
        /// <returns></returns>
        protected ErrStatus ProcessFeatureChange<T1, T2>( object args0, T1 fvmValue, object args1, T2 fvmValueValue, Func<ErrStatus> onTrueFunc, Func<ErrStatus> onFalseFunc )
            where T1 : struct
            where T2 : struct
        {
            // Two-level filter: the callbacks run only when args0 matches fvmValue. If it does not
            // match, neither callback runs and OK is returned.
            if (EnumUtil.Compare(args0, fvmValue)) {
                if (EnumUtil.Compare(args1, fvmValueValue)) {
                    // A null callback in the branch that is chosen is skipped, and the method
                    // falls through to return OK.
                    if (onTrueFunc != null) {
                        return onTrueFunc();
                    }
                } else {
                    if (onFalseFunc != null) {
                        return onFalseFunc();
                    }
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Registers the reset wrapper, not the receiver directly, for featureType at the given
        /// priority. InitializeSubscriptions uses priorities 0 through 4.
        /// </summary>
        protected ErrStatus SubscribeToFeatureChange( FeatureType featureType, int priority, ConstraintManager constrainManager)
        {
            return constrainManager.SubscribeToFeatureChange(featureType, priority, FeatureChangeNotificationReceiverWrapperForReset);
        }

        /// <summary>
        /// Maps the text of a scored property to the name of an enum member. The
        /// GetPTPCFeatureProperties overloads that take it build their option list from these names
        /// instead of the options' local names.
        /// </summary>
        protected delegate string GetEnumFromScoredProperytyValueDelegate(string scoredPropertyValue);
        #endregion

        #region Common helpers
        /// <summary>
        /// vmPTPCNames holds candidate (name, uri) rows, tried in order. The first row whose
        /// parameter definition exists in the capabilities fills every ref output and returns OK.
        /// If no row matches, the method returns NOT_AVAILABLE and the outputs hold whatever the
        /// last attempt left.
        /// </summary>
        protected ErrStatus GetPTPCParameterInitInt( PSScoredProperty scoredProperty, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSParameterDef paramFromCap, ref PSParameterInit paramFromTicket, ref int parameterInit, ref int minValue, ref int maxValue )
        {
            // Length of a two-dimensional array counts every cell, so halving it gives the row
            // count. For example, {{"A","uA"},{"B","uB"}} has Length 4, so the loop runs twice.
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];

                // When a scored property is supplied, its parameter reference is the ticket value
                // for every candidate row; only the capability lookup changes from row to row.
                if (scoredProperty == null) {
                    paramFromTicket = kxPTPCHelper.GetParameterInitFromPrintTicket(cap_name, cap_uri);
                } else {
                    paramFromTicket = scoredProperty.GetParameterRefFromPrintTicket();
                }
                paramFromCap = kxPTPCHelper.GetParameterDefFromPrintCapabilities(cap_name, cap_uri);

                // Name and URI of the matching row are recorded so SetPTPCParameterInt can later
                // create the ticket parameter under the same identity.
                if (paramFromCap != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSProperty defaultVal;
                    PSProperty minVal;
                    PSProperty maxVal;
                    // A value already in the ticket wins over the capability default. Ticket text
                    // that does not parse as an int becomes 0, which the range check below may
                    // then replace.
                    if (paramFromTicket != null) {
                        if (int.TryParse(paramFromTicket.Value, out parameterInit) != true) {
                            parameterInit = (int)( 0 );
                        }
                    } else {
                        // With no ticket value, the capability DefaultValue is used. If that
                        // property is absent as well, parameterInit keeps whatever the caller
                        // passed in.
                        defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                        if (defaultVal != null) {
                            if (int.TryParse(defaultVal.Value, out parameterInit) != true) {
                                parameterInit = (int)( 0 );
                            }
                        }
                    }
                    // Unparsable bounds open the range. MinValue text that is not an int becomes
                    // int.MinValue, and MaxValue text that is not an int becomes int.MaxValue, so
                    // that side never triggers the reset below.
                    minVal = paramFromCap.GetProperty("MinValue", UriString.psf);
                    if (int.TryParse(minVal.Value, out minValue) != true) {
                        minValue = (int)( int.MinValue );
                    }
                    maxVal = paramFromCap.GetProperty("MaxValue", UriString.psf);
                    if (int.TryParse(maxVal.Value, out maxValue) != true) {
                        maxValue = (int)( int.MaxValue );
                    }

                    // Model-specific widening. When VendorId is 3, ExtGroupIdValue is between 0x3e
                    // and 0x41 inclusive, and the installed flag on GlobalSettings is set, a
                    // capability maximum of exactly 0x41 or 70 is raised to 100. Any other maximum
                    // is left as read.
                    if ((GlobalSettings.VendorId == 3) &&
                        ((GlobalSettings.ExtGroupIdValue >= 0x3e) && (GlobalSettings.ExtGroupIdValue <= 0x41)) &&
                        (GlobalSettings.IsDF7150Installed)) {
                        if ((maxValue == ( (int)( 0x41 ) )) || (maxValue == ( (int)( 70 ) ))) {
                            maxValue = 100;
                        }
                    }

                    // An out-of-range value is replaced by the capability default. For example,
                    // with min 1 and max 999 and ticket text "0", parameterInit becomes
                    // DefaultValue, or 0 if that text will not parse.
                    if ((parameterInit < minValue) || (parameterInit > maxValue)) {
                        defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                        if (int.TryParse(defaultVal.Value, out parameterInit) != true) {
                            parameterInit = (int)( 0 );
                        }
                    }
                    // Returns on the first matching row, so rows after it are never looked up.
                    return ErrStatus.STATUS_OK;
                }
            }
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Same lookup as the overload above, with two differences: it also reports the capability
        /// default in parameterInitDefault, and it does not apply the model-specific maximum
        /// widening.
        /// </summary>
        protected ErrStatus GetPTPCParameterInitInt( PSScoredProperty scoredProperty, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSParameterDef paramFromCap, ref PSParameterInit paramFromTicket, ref int parameterInit, ref int minValue, ref int maxValue, ref int parameterInitDefault )
        {
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];

                if (scoredProperty == null) {
                    paramFromTicket = kxPTPCHelper.GetParameterInitFromPrintTicket(cap_name, cap_uri);
                } else {
                    paramFromTicket = scoredProperty.GetParameterRefFromPrintTicket();
                }
                paramFromCap = kxPTPCHelper.GetParameterDefFromPrintCapabilities(cap_name, cap_uri);

                if (paramFromCap != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSProperty defaultVal;
                    PSProperty minVal;
                    PSProperty maxVal;
                    // The default is read up front here because it is needed in both branches: as
                    // the reported default when the ticket has a value, and as the value itself
                    // when it does not.
                    defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                    if (paramFromTicket != null) {
                        if (int.TryParse(paramFromTicket.Value, out parameterInit) != true) {
                            parameterInit = (int)( 0 );
                        }
                        // With a ticket value present, parameterInitDefault is filled only if the
                        // capability has a DefaultValue; otherwise it keeps the caller's value.
                        // Unparsable text becomes 0.
                        if (defaultVal != null) {
                            if (int.TryParse(defaultVal.Value, out parameterInitDefault) != true) {
                                parameterInitDefault = (int)( 0 );
                            }
                        }
                    } else if (defaultVal != null) {
                        if (int.TryParse(defaultVal.Value, out parameterInit) != true) {
                            parameterInit = (int)( 0 );
                        }
                        parameterInitDefault = parameterInit;
                    }
                    minVal = paramFromCap.GetProperty("MinValue", UriString.psf);
                    if (int.TryParse(minVal.Value, out minValue) != true) {
                        minValue = (int)( int.MinValue );
                    }
                    maxVal = paramFromCap.GetProperty("MaxValue", UriString.psf);
                    if (int.TryParse(maxVal.Value, out maxValue) != true) {
                        maxValue = (int)( int.MaxValue );
                    }

                    // The out-of-range reset changes only parameterInit. parameterInitDefault
                    // keeps what was read above.
                    if ((parameterInit < minValue) || (parameterInit > maxValue)) {
                        defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                        if (int.TryParse(defaultVal.Value, out parameterInit) != true) {
                            parameterInit = (int)( 0 );
                        }
                    }
                    return ErrStatus.STATUS_OK;
                }
            }
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Decimal version of the lookup. It parses with GlobalSettings.PTNumberFormatInfo instead
        /// of the current culture and has no fallback: text that does not parse makes Decimal.Parse
        /// throw out of this method instead of producing 0 or an open bound.
        /// </summary>
        protected ErrStatus GetPTPCParameterInitDecimal( PSScoredProperty scoredProperty, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSParameterDef paramFromCap, ref PSParameterInit paramFromTicket, ref decimal parameterInit, ref decimal minValue, ref decimal maxValue )
        {
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];

                if (scoredProperty == null) {
                    paramFromTicket = kxPTPCHelper.GetParameterInitFromPrintTicket(cap_name, cap_uri);
                } else {
                    paramFromTicket = scoredProperty.GetParameterRefFromPrintTicket();
                }
                paramFromCap = kxPTPCHelper.GetParameterDefFromPrintCapabilities(cap_name, cap_uri);

                if (paramFromCap != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSProperty defaultVal;
                    PSProperty minVal;
                    PSProperty maxVal;
                    if (paramFromTicket != null) {
                        // The ticket value wins over the default, as in the int overloads, but
                        // there is no substitute value if the text is malformed.
                        parameterInit = Decimal.Parse(paramFromTicket.Value, GlobalSettings.PTNumberFormatInfo);
                    } else {
                        defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                        if (defaultVal != null) {
                            parameterInit = Decimal.Parse(defaultVal.Value, GlobalSettings.PTNumberFormatInfo);
                        }
                    }
                    minVal = paramFromCap.GetProperty("MinValue", UriString.psf);
                    // Both bounds are required here. Unlike the int overloads, there is no
                    // open-range fallback to the type's extremes.
                    minValue = Decimal.Parse(minVal.Value, GlobalSettings.PTNumberFormatInfo);
                    maxVal = paramFromCap.GetProperty("MaxValue", UriString.psf);
                    maxValue = Decimal.Parse(maxVal.Value, GlobalSettings.PTNumberFormatInfo);

                    // An out-of-range ticket value is replaced by the capability default, parsed
                    // with the same number format.
                    if ((parameterInit < minValue) || (parameterInit > maxValue)) {
                        defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                        parameterInit = Decimal.Parse(defaultVal.Value, GlobalSettings.PTNumberFormatInfo);
                    }
                    return ErrStatus.STATUS_OK;
                }
            }
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// String parameters are bounded by length, so the MinLength and MaxLength properties are
        /// read instead of MinValue and MaxValue. No range check is applied to parameterInit
        /// itself.
        /// </summary>
        protected ErrStatus GetPTPCParameterInitString( PSScoredProperty scoredProperty, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSParameterDef paramFromCap, ref PSParameterInit paramFromTicket, ref string parameterInit, ref int minLength, ref int maxLength )
        {
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];

                if (scoredProperty == null) {
                    paramFromTicket = kxPTPCHelper.GetParameterInitFromPrintTicket(cap_name, cap_uri);
                } else {
                    paramFromTicket = scoredProperty.GetParameterRefFromPrintTicket();
                }
                paramFromCap = kxPTPCHelper.GetParameterDefFromPrintCapabilities(cap_name, cap_uri);

                if (paramFromCap != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSProperty defaultVal;
                    PSProperty minVal;
                    PSProperty maxVal;
                    // The ticket text is used as it is. Only when the ticket lacks the parameter
                    // does the capability DefaultValue apply, and if both are missing,
                    // parameterInit keeps the caller's value.
                    if (paramFromTicket != null) {
                        parameterInit = paramFromTicket.Value;
                    } else {
                        defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                        if (defaultVal != null) {
                            parameterInit = defaultVal.Value;
                        }
                    }
                    // Length text that is not an int turns into int.MinValue for the minimum and
                    // int.MaxValue for the maximum, leaving that side unbounded.
                    minVal = paramFromCap.GetProperty("MinLength", UriString.psf);
                    if (int.TryParse(minVal.Value, out minLength) != true) {
                        minLength = (int)( int.MinValue );
                    }
                    maxVal = paramFromCap.GetProperty("MaxLength", UriString.psf);
                    if (int.TryParse(maxVal.Value, out maxLength) != true) {
                        maxLength = (int)( int.MaxValue );
                    }
                    return ErrStatus.STATUS_OK;
                }
            }
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// String lookup that also reports the capability default. As with the int variant, the
        /// default is read first and copied into parameterInitDefault in both branches when it
        /// exists.
        /// </summary>
        protected ErrStatus GetPTPCParameterInitString( PSScoredProperty scoredProperty, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSParameterDef paramFromCap, ref PSParameterInit paramFromTicket, ref string parameterInit, ref int minLength, ref int maxLength, ref string parameterInitDefault )
        {
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];

                if (scoredProperty == null) {
                    paramFromTicket = kxPTPCHelper.GetParameterInitFromPrintTicket(cap_name, cap_uri);
                } else {
                    paramFromTicket = scoredProperty.GetParameterRefFromPrintTicket();
                }
                paramFromCap = kxPTPCHelper.GetParameterDefFromPrintCapabilities(cap_name, cap_uri);

                if (paramFromCap != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSProperty defaultVal;
                    PSProperty minVal;
                    PSProperty maxVal;
                    defaultVal = paramFromCap.GetProperty("DefaultValue", UriString.psf);
                    if (paramFromTicket != null) {
                        parameterInit = paramFromTicket.Value;
                        if (defaultVal != null) {
                            parameterInitDefault = defaultVal.Value;
                        }
                    } else if (defaultVal != null) {
                        parameterInit = defaultVal.Value;
                        parameterInitDefault = parameterInit;
                    }
                    minVal = paramFromCap.GetProperty("MinLength", UriString.psf);
                    if (int.TryParse(minVal.Value, out minLength) != true) {
                        minLength = (int)( int.MinValue );
                    }
                    maxVal = paramFromCap.GetProperty("MaxLength", UriString.psf);
                    if (int.TryParse(maxVal.Value, out maxLength) != true) {
                        maxLength = (int)( int.MaxValue );
                    }
                    return ErrStatus.STATUS_OK;
                }
            }
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Unlike the parameter lookups, a row counts only when the property exists in both the
        /// capabilities and the ticket. A row found only in the capabilities still records its name
        /// and URI, then the loop moves on. So a NOT_AVAILABLE result can still leave
        /// vmPTPCNameUsed set.
        /// </summary>
        protected ErrStatus GetPTPCPropertyString( string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSProperty propFromCap, ref PSProperty propFromTicket, ref string propertyValue )
        {
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];
                propFromTicket = kxPTPCHelper.GetPropertyFromPrintTicket(cap_name, cap_uri);
                propFromCap = kxPTPCHelper.GetPropertyFromPrintCapabilities(cap_name, cap_uri);

                if (propFromCap != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    if (propFromTicket != null) {
                        propertyValue = propFromTicket.Value;
                        return ErrStatus.STATUS_OK;
                    }
                }
            }
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Expects the name, URI and ticket reference produced by a prior GetPTPCParameterInit*
        /// call. An existing ticket parameter is updated in place; otherwise a new integer-typed
        /// parameter is created under that name and URI and added to the ticket.
        /// </summary>
        protected ErrStatus SetPTPCParameterInt( string vmPTPCNameUsed, string vmPTPCNameUri, PSParameterInit paramFromTicket, int parameterInit )
        {
            if (paramFromTicket != null) {
                paramFromTicket.Value = parameterInit.ToString();
            } else {
                PSParameterInit psParameterInit = kxPTPCHelper.CreateNewParameterInit(vmPTPCNameUsed, vmPTPCNameUri, ValueString.integerVal);
                psParameterInit.Value = parameterInit.ToString();
                kxPTPCHelper.AddNewParameterInitToPrintTicket(psParameterInit);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// String counterpart of SetPTPCParameterInt. The new parameter is created with the string
        /// value type, and an existing one just has its text replaced.
        /// </summary>
        protected ErrStatus SetPTPCParameterString( string vmPTPCNameUsed, string vmPTPCNameUri, PSParameterInit paramFromTicket, string parameterInit )
        {
            if (paramFromTicket != null) {
                paramFromTicket.Value = parameterInit;
            } else {
                PSParameterInit psParameterInit = kxPTPCHelper.CreateNewParameterInit(vmPTPCNameUsed, vmPTPCNameUri, ValueString.stringVal);
                psParameterInit.Value = parameterInit;
                kxPTPCHelper.AddNewParameterInitToPrintTicket(psParameterInit);
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// A null reference means there is nothing in the ticket to remove, so NOT_AVAILABLE is
        /// returned without calling the helper.
        /// </summary>
        protected ErrStatus RemoveParameterInit( PSParameterInit paramFromTicket )
        {
            if (paramFromTicket == null) {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }
            return kxPTPCHelper.RemoveParameterInitFromPrintTicket(paramFromTicket);
        }

        /// <summary>
        /// Updates only a property that already exists in the ticket. A null property is a silent
        /// no-op that still reports OK; unlike the parameter setters, nothing new is created.
        /// </summary>
        protected ErrStatus SetPTPCPropertyString( string vmPTPCNameUsed, string vmPTPCNameUri, PSProperty propertyFromTicket, string propertyValue )
        {
            if (propertyFromTicket != null) {
                propertyFromTicket.Value = propertyValue;
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Builds the selectable options from the capabilities, in capability order, and finds the
        /// ticket's current choice among them. If both parent features are given, the lookup is
        /// among their child features; otherwise it starts from the root of the ticket and
        /// capabilities.
        /// </summary>
        protected ErrStatus GetPTPCFeatureProperties<T1>( PSFeature featureParentCap, PSFeature featureParentTicket, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSFeature featFromCap, ref PSFeature featFromTicket, ref T1 selectedOption, ref int selectedIndex, out List<FListElement<T1>> optionList )
        {
            optionList = new List<FListElement<T1>>();
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];
                // Parent lookup needs both parents. If either is null, the search falls back to
                // the top-level ticket and capabilities.
                if (featureParentCap == null || featureParentTicket == null) {
                    featFromCap = kxPTPCHelper.GetFeatureFromPrintCapabilities(cap_name, cap_uri);
                    featFromTicket = kxPTPCHelper.GetFeatureFromPrintTicket(cap_name, cap_uri);
                } else {
                    featFromCap = featureParentCap.GetFeature(cap_name, cap_uri);
                    featFromTicket = featureParentTicket.GetFeature(cap_name, cap_uri);
                }
                // The feature must exist in both documents. A row present only in the capabilities
                // is skipped and the next row is tried.
                if (featFromCap != null && featFromTicket != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSOptionList optListFromCap = featFromCap.GetOptionList();
                    // Each option's local name is parsed as a T1 member, and its Constrained
                    // attribute, reduced to a local name, is parsed as a ConstraintType. An empty
                    // Constrained attribute leaves the option unconstrained (NotSpecified).
                    foreach (PSOption item in optListFromCap) {
                        T1 type = EnumUtil.ParseEnum<T1>(item.LocalName);
                        ConstraintType constr = ConstraintType.NotSpecified;
                        if (item.Constrained != "") {
                            constr = EnumUtil.ParseEnum<ConstraintType>(KXPSUtil.GetLocalName(item.Constrained));
                        }
                        optionList.Add(new FListElement<T1>(type, constr));
                    }
                    // A ticket feature with no selected option returns NG, while optionList, the
                    // name and the URI are already filled.
                    PSOption optionTicket = featFromTicket.GetSelectedOption();
                    if (optionTicket == null) {
                        return ErrStatus.STATUS_NG;
                    }
                    // The ticket choice is checked against the capability list, because the ticket
                    // may hold an option the capabilities do not offer.
                    selectedOption = EnumUtil.ParseEnum<T1>(optionTicket.LocalName);

                    // Search for match
                    bool found = false;

                    foreach (FListElement<T1> item in optionList) {
                        if (item.enumType.Equals(selectedOption)) {
                            found = true;
                            break;
                        }
                    }

                    // No match found
                    // This defaults to first element if not found
                    if (!found) {
                        // A ticket choice not offered in the capabilities is replaced by the first
                        // capability option, and the index below is then computed for that
                        // replacement.
                        selectedOption = optionList[0].enumType;
                    }

                    selectedIndex = optionList.GetIndexOfFromFList<T1>(selectedOption);
                    return ErrStatus.STATUS_OK;
                }
            }
            // The out list is set to null on NOT_AVAILABLE, so callers must check the status
            // before using it.
            optionList = null;
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }
        /// <summary>
        /// Variant in which options are identified by a scored property inside each option instead
        /// of by the option's own name. Each option's property text is passed through
        /// getEnumFromScoredProperyty, and the returned name is parsed as T1.
        /// </summary>
        protected ErrStatus GetPTPCFeatureProperties<T1>( PSFeature featureParentCap, PSFeature featureParentTicket, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSFeature featFromCap, ref PSFeature featFromTicket, ref T1 selectedOption, ref int selectedIndex, out List<FListElement<T1>> optionList, string scoredPropertyName, string scoredPropertyUri, GetEnumFromScoredProperytyValueDelegate getEnumFromScoredProperyty )
        {
            optionList = new List<FListElement<T1>>();
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];
                if (featureParentCap == null || featureParentTicket == null) {
                    featFromCap = kxPTPCHelper.GetFeatureFromPrintCapabilities(cap_name, cap_uri);
                    featFromTicket = kxPTPCHelper.GetFeatureFromPrintTicket(cap_name, cap_uri);
                } else {
                    featFromCap = featureParentCap.GetFeature(cap_name, cap_uri);
                    featFromTicket = featureParentTicket.GetFeature(cap_name, cap_uri);
                }
                if (featFromCap != null && featFromTicket != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSOptionList optListFromCap = featFromCap.GetOptionList();
                    foreach (PSOption item in optListFromCap) {
                        // Every capability option is expected to carry the named scored property,
                        // because its Value is read without a null check.
                        PSScoredProperty scoredprop = item.GetScoredProperty(scoredPropertyName, scoredPropertyUri);
                        string optionName = getEnumFromScoredProperyty(scoredprop.Value);
                        T1 type = EnumUtil.ParseEnum<T1>(optionName);
                        ConstraintType constr = ConstraintType.NotSpecified;
                        if (item.Constrained != "") {
                            constr = EnumUtil.ParseEnum<ConstraintType>(KXPSUtil.GetLocalName(item.Constrained));
                        }
                        optionList.Add(new FListElement<T1>(type, constr));
                    }
                    PSOption optionTicket = featFromTicket.GetSelectedOption();
                    if (optionTicket == null) {
                        return ErrStatus.STATUS_NG;
                    }
                    // The ticket's selected option is mapped through the same scored property and
                    // delegate, so the ticket choice and the list entries are compared in the same
                    // T1 terms.
                    PSScoredProperty scoredpropTicket = optionTicket.GetScoredProperty(scoredPropertyName, scoredPropertyUri);
                    string optionNameTicket = getEnumFromScoredProperyty(scoredpropTicket.Value);
                    selectedOption = EnumUtil.ParseEnum<T1>(optionNameTicket);

                    // Search for match
                    bool found = false;

                    foreach (FListElement<T1> item in optionList) {
                        if (item.enumType.Equals(selectedOption)) {
                            found = true;
                            break;
                        }
                    }

                    // No match found
                    // This defaults to first element if not found
                    if (!found) {
                        // Same fallback as the plain variant: an unmatched ticket choice becomes
                        // the first capability option.
                        selectedOption = optionList[0].enumType;
                    }

                    selectedIndex = optionList.GetIndexOfFromFList<T1>(selectedOption);
                    return ErrStatus.STATUS_OK;
                }
            }
            optionList = null;
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Scored-property variant that returns the selected list element itself instead of an enum
        /// value and an index, so the selection shares its instance with optionList.
        /// </summary>
        protected ErrStatus GetPTPCFeatureProperties<T1>( PSFeature featureParentCap, PSFeature featureParentTicket,  string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSFeature featFromCap, ref PSFeature featFromTicket, ref FListElement<T1> selectedOption, out List<FListElement<T1>> optionList, string scoredPropertyName, string scoredPropertyUri, GetEnumFromScoredProperytyValueDelegate getEnumFromScoredProperyty )
        where T1: struct
        {
            optionList = new List<FListElement<T1>>();
            for (int iii = 0; iii < (vmPTPCNames.Length / 2); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];
                if (featureParentCap == null || featureParentTicket == null) {
                    featFromCap = kxPTPCHelper.GetFeatureFromPrintCapabilities(cap_name, cap_uri);
                    featFromTicket = kxPTPCHelper.GetFeatureFromPrintTicket(cap_name, cap_uri);
                } else {
                    featFromCap = featureParentCap.GetFeature(cap_name, cap_uri);
                    featFromTicket = featureParentTicket.GetFeature(cap_name, cap_uri);
                }
                if (featFromCap != null && featFromTicket != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSOptionList optListFromCap = featFromCap.GetOptionList();
                    foreach (PSOption item in optListFromCap) {
                        PSScoredProperty scoredprop = item.GetScoredProperty(scoredPropertyName, scoredPropertyUri);
                        string optionName = getEnumFromScoredProperyty(scoredprop.Value);
                        T1 type = EnumUtil.ParseEnum<T1>(optionName);
                        ConstraintType constr = ConstraintType.NotSpecified;
                        if (item.Constrained != "") {
                            constr = EnumUtil.ParseEnum<ConstraintType>(KXPSUtil.GetLocalName(item.Constrained));
                        }
                        optionList.Add(new FListElement<T1>(type, constr));
                    }
                    PSOption optionTicket = featFromTicket.GetSelectedOption();
                    if (optionTicket == null) {
                        return ErrStatus.STATUS_NG;
                    }

                    PSScoredProperty scoredpropTicket = optionTicket.GetScoredProperty(scoredPropertyName, scoredPropertyUri);
                    string optionNameTicket = getEnumFromScoredProperyty(scoredpropTicket.Value);
                    // Find returns null when no element's enumType equals the parsed ticket
                    // choice. The null check in the loop below turns that case into a fallback.
                    selectedOption = optionList.Find(x => x.enumType.Equals(EnumUtil.ParseEnum<T1>(optionNameTicket)));

                    // Search for match
                    bool found = false;
                    foreach (FListElement<T1> item in optionList) {
                        if (selectedOption != null && item.enumType.Equals(selectedOption.enumType)) {
                            found = true;
                            break;
                        }
                    }

                    // No match found
                    // This defaults to first element if not found
                    if (!found) {
                        // The fallback assigns the list's own first element, keeping the selection
                        // one of optionList's instances.
                        selectedOption = optionList[0];
                    }
                    return ErrStatus.STATUS_OK;
                }
            }
            optionList = null;
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Element-returning variant that leaves out every capability option whose Name contains
        /// "ns0000:UserForm". Only the remaining options are parsed and listed.
        /// </summary>
        protected ErrStatus GetPTPCFeatureProperties<T1>( PSFeature featureParentCap, PSFeature featureParentTicket, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSFeature featFromCap, ref PSFeature featFromTicket, ref FListElement<T1> selectedOption, out List<FListElement<T1>> optionList )
        where T1 : struct
        {
            optionList = new List<FListElement<T1>>();
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];
                if ( featureParentCap == null || featureParentTicket == null ) {
                    featFromCap = kxPTPCHelper.GetFeatureFromPrintCapabilities(cap_name, cap_uri);
                    featFromTicket = kxPTPCHelper.GetFeatureFromPrintTicket(cap_name, cap_uri);
                } else {
                    featFromCap = featureParentCap.GetFeature(cap_name, cap_uri);
                    featFromTicket = featureParentTicket.GetFeature(cap_name, cap_uri);
                }
                if (featFromCap != null && featFromTicket != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSOptionList optListFromCap = featFromCap.GetOptionList();
                    foreach (PSOption item in optListFromCap) {
                        // Filtering happens before parsing, so names in that namespace never reach
                        // EnumUtil.ParseEnum.
                        if (item.Name.Contains("ns0000:UserForm") != true) {
                            T1 type = EnumUtil.ParseEnum<T1>(item.LocalName);
                            ConstraintType constr = ConstraintType.NotSpecified;
                            if (item.Constrained != "") {
                                constr = EnumUtil.ParseEnum<ConstraintType>(KXPSUtil.GetLocalName(item.Constrained));
                            }
                            optionList.Add(new FListElement<T1>(type, constr));
                        } 
                    }
                    PSOption optionTicket = featFromTicket.GetSelectedOption();
                    if (optionTicket == null) {
                        return ErrStatus.STATUS_NG;
                    }

                    // A ticket choice in the "ns0000:UserForm" namespace has no entry in the
                    // filtered list, so the first listed option is selected instead.
                    if (optionTicket.Name.Contains("ns0000:UserForm") != false) {
                        selectedOption = optionList[0];
                        return ErrStatus.STATUS_OK;
                    }

                    // Any failure while parsing the ticket choice or indexing the list is caught.
                    // The first option is then used, or null if the list is empty.
                    try {
                        var tempOption = EnumUtil.ParseEnum<T1>(optionTicket.LocalName);
                        int selectedIndex = optionList.GetIndexOfFromFList<T1>(tempOption);
                        selectedOption = optionList[selectedIndex];
                    } catch {
                        if (optionList != null && optionList.Count > 0) {
                            selectedOption = optionList[0];
                        } else {
                            selectedOption = null;
                        }
                    }
                    return ErrStatus.STATUS_OK;
                }
            }
            optionList = null;
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// ObservableCollection counterpart of the plain element-returning variant. Here the ticket
        /// choice is parsed and indexed without a try block or a not-found fallback.
        /// </summary>
        protected ErrStatus GetPTPCFeatureProperties<T1>( PSFeature featureParentCap, PSFeature featureParentTicket, string[,] vmPTPCNames, ref string vmPTPCNameUsed, ref string vmPTPCNameUri, ref PSFeature featFromCap, ref PSFeature featFromTicket, ref FListElement<T1> selectedOption, out ObservableCollection<FListElement<T1>> optionList )
        where T1 : struct
        {
            optionList = new ObservableCollection<FListElement<T1>>();
            for (int iii = 0; iii < ( vmPTPCNames.Length / 2 ); iii++) {
                string cap_name = vmPTPCNames[iii, 0];
                string cap_uri = vmPTPCNames[iii, 1];
                if (featureParentCap == null || featureParentTicket == null) {
                    featFromCap = kxPTPCHelper.GetFeatureFromPrintCapabilities(cap_name, cap_uri);
                    featFromTicket = kxPTPCHelper.GetFeatureFromPrintTicket(cap_name, cap_uri);
                } else {
                    featFromCap = featureParentCap.GetFeature(cap_name, cap_uri);
                    featFromTicket = featureParentTicket.GetFeature(cap_name, cap_uri);
                }
                if (featFromCap != null && featFromTicket != null) {
                    vmPTPCNameUsed = cap_name;
                    vmPTPCNameUri = cap_uri;
                    PSOptionList optListFromCap = featFromCap.GetOptionList();
                    foreach (PSOption item in optListFromCap) {
                        T1 type = EnumUtil.ParseEnum<T1>(item.LocalName);
                        ConstraintType constr = ConstraintType.NotSpecified;
                        if (item.Constrained != "") {
                            constr = EnumUtil.ParseEnum<ConstraintType>(KXPSUtil.GetLocalName(item.Constrained));
                        }
                        optionList.Add(new FListElement<T1>(type, constr));
                    }
                    PSOption optionTicket = featFromTicket.GetSelectedOption();
                    if (optionTicket == null) {
                        return ErrStatus.STATUS_NG;
                    }

                    T1 tempOption = EnumUtil.ParseEnum<T1>(optionTicket.LocalName);
                    int selectedIndex = optionList.GetIndexOfFromFList<T1>(tempOption);
                    selectedOption = optionList[selectedIndex];
                    return ErrStatus.STATUS_OK;
                }
            }
            optionList = null;
            return ErrStatus.STATUS_NOT_AVAILABLE;
        }

        /// <summary>
        /// Selects an option in the ticket using the option object taken from the capabilities,
        /// looked up by OptionName and Uri. Returns NG without changing the ticket when either
        /// feature is missing or the capabilities do not offer the option; otherwise it returns
        /// SetSelectedOption's status.
        /// </summary>
        protected ErrStatus SetPTPCFeatureOption( string Uri, string OptionName, PSFeature featureFromCap, PSFeature featureFromTicket )
        {
            if (featureFromCap == null || featureFromTicket == null) {
                return ErrStatus.STATUS_NG;
            }

            PSOption option = featureFromCap.GetOption(OptionName, Uri);
            if (option == null) {
                return ErrStatus.STATUS_NG;
            }

            return featureFromTicket.SetSelectedOption(option);
        }
        #endregion

        #region Common setters and notifyers
        /// <summary>
        /// Value setter for enum-plus-index features. It sets the caller's ref isModified flag
        /// instead of IsModified. Order: store the new value, recompute the index, notify value
        /// then index, then broadcast (notifyType, new, old) to subscribers.
        /// </summary>
        protected ErrStatus HandleValue<T1, T2>( ref T1 valueVar, ref List<FListElement<T1>> list, ref int selectedIndex, string valueProperty, string listProperty, string selectedIndexProperty, ref bool isModified, T2 notifyType, T1 newValue )
        {
            // T1 is unconstrained, so this check can only be true for reference or nullable types;
            // for plain enums it never triggers.
            if (newValue == null) {
                return ErrStatus.STATUS_NG;
            }

            // An equal value causes no notification and no broadcast, so assigning the same value
            // repeatedly is harmless.
            if (!valueVar.Equals(newValue)) {
                var tempValue = valueVar;
                isModified = true;
                valueVar = newValue;
                selectedIndex = list.GetIndexOfFromFList<T1>(valueVar);
                NotifyPropertyChange(valueProperty);
                NotifyPropertyChange(selectedIndexProperty);
                FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, valueVar, tempValue);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Element setter. A change from or to null is always treated as a change, and the null
        /// side is reported to subscribers as default(T1), because a null element has no enumType
        /// to send.
        /// </summary>
        protected ErrStatus HandleValue<T1, T2>( ref FListElement<T1> valueVar, ref List<FListElement<T1>> list, string valueProperty, string listProperty, T2 notifyType, FListElement<T1> newValue, params string[] notifyArgs )
        {
            // Clearing an already empty selection returns NG and notifies no one.
            if (newValue == null && valueVar == null) {
                return ErrStatus.STATUS_NG;
            }
            if (newValue == null || valueVar == null) {
                IsModified = true;
                T1 previousEnumValue = default(T1);
                T1 newEnumValue = default(T1);
                if (valueVar != null) {
                    previousEnumValue = valueVar.enumType;
                }
                if (newValue != null) {
                    newEnumValue = newValue.enumType;
                }
                valueVar = newValue;
                NotifyPropertyChange(valueProperty);
                NotifyItemsInList(notifyArgs);
                FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, newEnumValue, previousEnumValue);
                return ErrStatus.STATUS_OK;
            }

            // Uses FListElement's Equals. When the elements are equal, IsModified, bindings and
            // subscribers are all left untouched.
            if (!valueVar.Equals(newValue)) {
                var tempValue = valueVar.enumType;
                IsModified = true;
                valueVar = newValue;
                NotifyPropertyChange(valueProperty);
                // notifyArgs lists any extra bound properties that depend on this value, so they
                // refresh together with it.
                NotifyItemsInList(notifyArgs);
                FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, valueVar.enumType, tempValue);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// ObservableCollection twin of the element setter above, with the same null rules and the
        /// same notification order.
        /// </summary>
        protected ErrStatus HandleValue<T1, T2>(ref FListElement<T1> valueVar, ref ObservableCollection<FListElement<T1>> list, string valueProperty, string listProperty, T2 notifyType, FListElement<T1> newValue, params string[] notifyArgs )
        {
            if (newValue == null && valueVar == null) {
                return ErrStatus.STATUS_NG;
            }
            if (newValue == null || valueVar == null) {
                IsModified = true;
                T1 previousEnumValue = default(T1);
                T1 newEnumValue = default(T1);
                if (valueVar != null) {
                    previousEnumValue = valueVar.enumType;
                }
                if (newValue != null) {
                    newEnumValue = newValue.enumType;
                }
                valueVar = newValue;
                NotifyPropertyChange(valueProperty);
                NotifyItemsInList(notifyArgs);
                FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, newEnumValue, previousEnumValue);
                return ErrStatus.STATUS_OK;
            }

            if (!valueVar.Equals(newValue)) {
                IsModified = true;
                var tempValue = valueVar.enumType;
                valueVar = newValue;
                NotifyPropertyChange(valueProperty);
                NotifyItemsInList(notifyArgs);
                FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, valueVar.enumType, tempValue);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Replaces the list only if a different instance is passed; passing the same list, even
        /// after changing its contents, does nothing. The current value is looked up in the new
        /// list by its index, and value, list and index are notified. No broadcast is sent, and
        /// isModified is not touched here.
        /// </summary>
        protected ErrStatus HandleList<T1, T2>( ref T1 valueVar, ref List<FListElement<T1>> list, ref int selectedIndex, string valueProperty, string listProperty, string selectedIndexProperty, ref bool isModified, T2 notifyType, List<FListElement<T1>> newList )
        {
            if (!object.ReferenceEquals(newList, list)) {
                list = newList;
                selectedIndex = list.GetIndexOfFromFList<T1>(valueVar);
                // The value is re-read from the new list at the computed index, so the stored
                // value is whatever the new list holds at that position.
                valueVar = list[selectedIndex].enumType;
                NotifyPropertyChange(valueProperty);
                NotifyPropertyChange(listProperty);
                NotifyPropertyChange(selectedIndexProperty);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Element version of the list swap. It marks the caller's ref isModified flag and
        /// re-points valueVar at the new list's element with the same enumType, so the selection
        /// belongs to the new list.
        /// </summary>
        protected ErrStatus HandleList<T1, T2>( ref FListElement<T1> valueVar, ref List<FListElement<T1>> list, string valueProperty, string listProperty, ref bool isModified, T2 notifyType, List<FListElement<T1>> newList )
        {
            if (!object.ReferenceEquals(newList, list)) {
                isModified = true;
                list = newList;
                var bookmark = list.GetIndexOfFromFList<T1>(valueVar.enumType);
                valueVar = list[bookmark];
                NotifyPropertyChange(valueProperty);
                NotifyPropertyChange(listProperty);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// ObservableCollection version of the element list swap, with the same ref isModified
        /// handling.
        /// </summary>
        protected ErrStatus HandleList<T1, T2>( ref FListElement<T1> valueVar, ref ObservableCollection<FListElement<T1>> list, string valueProperty, string listProperty, ref bool isModified, T2 notifyType, ObservableCollection<FListElement<T1>> newList )
        {
            if (!object.ReferenceEquals(newList, list)) {
                isModified = true;
                list = newList;
                var bookmark = list.GetIndexOfFromFList<T1>(valueVar.enumType);
                valueVar = list[bookmark];
                NotifyPropertyChange(valueProperty);
                NotifyPropertyChange(listProperty);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Same list swap as above, but it sets the IsModified property instead of a ref flag.
        /// </summary>
        protected ErrStatus HandleList<T1, T2>(ref FListElement<T1> valueVar, ref List<FListElement<T1>> list, string valueProperty, string listProperty, T2 notifyType, List<FListElement<T1>> newList )
        {
            if (!object.ReferenceEquals(newList, list)) {
                IsModified = true;
                list = newList;
                var bookmark = list.GetIndexOfFromFList<T1>(valueVar.enumType);
                valueVar = list[bookmark];
                NotifyPropertyChange(valueProperty);
                NotifyPropertyChange(listProperty);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Applies a selection and broadcasts only the dependent values that actually changed. Each
        /// Func reads one feature's current value. All of them are read before the assignment and
        /// again after it, and only differing pairs are sent. Example: key K reads "A" before and
        /// "B" after, so (K, "B", "A") is sent; a key still reading "A" is silent.
        /// </summary>
        protected ErrStatus HandleValueChange<T1, T2>( ref FListElement<T1> valueVar, FListElement<T1> newValue, IList<FListElement<T1>> list, Dictionary<T2, Func<object>> featureChanges, params string[] notifyArgs )
        {
            if (newValue == null && valueVar == null) {
                return ErrStatus.STATUS_NG;
            }

            // Snapshot taken before the assignment. Without it, the values after the change could
            // not be compared against anything.
            Dictionary<T2, object> previousValues = new Dictionary<T2, object>();
            foreach (var item in featureChanges) {
                previousValues.Add(item.Key, item.Value != null ? item.Value() : null);
            }

            // The change is applied only for a different instance that is contained in list.
            // Reassigning the same element, or passing one from another list, changes nothing and
            // still returns OK.
            if (!object.ReferenceEquals(valueVar, newValue) && list != null && list.Contains(newValue)) {
                IsModified = true;
                valueVar = newValue;
                if (featureChanges != null) {
                    foreach (var item in featureChanges) {
                        var oldValue = previousValues[item.Key];
                        var newEnumValue = item.Value != null ? item.Value() : null;
                        // A null-aware inequality: a change from null to a value, from a value to
                        // null, or between two unequal values is reported; two nulls, or two equal
                        // values, are not.
                        if ((oldValue == null && newEnumValue != null) ||
                            (oldValue != null && newEnumValue == null) ||
                            (oldValue != null && newEnumValue != null && !oldValue.Equals(newEnumValue))) {
                            FeatureChangeNotificationSend(FeatureVMFeatureType, item.Key, newEnumValue, oldValue);
                        }
                    }
                }
                NotifyItemsInList(notifyArgs);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Action-based variant for changes spanning several fields. Unlike the element overload,
        /// it sets IsModified and runs the action unconditionally, then broadcasts only the keys
        /// whose getter results changed.
        /// </summary>
        protected ErrStatus HandleValueChange<T>( Action valueChangeAction, Dictionary<T, Func<object>> featureChanges, params string[] notifyArgs )
        {
            if (valueChangeAction == null) {
                return ErrStatus.STATUS_NG;
            }

            Dictionary<T, object> previousValues = new Dictionary<T, object>();
            foreach (var item in featureChanges) {
                previousValues.Add(item.Key, item.Value != null ? item.Value() : null);
            }

            IsModified = true;
            valueChangeAction();

            if (featureChanges != null) {
                foreach (var item in featureChanges) {
                    var oldValue = previousValues[item.Key];
                    var newEnumValue = item.Value != null ? item.Value() : null;
                    if ((oldValue == null && newEnumValue != null) ||
                        (oldValue != null && newEnumValue == null) ||
                        (oldValue != null && newEnumValue != null && !oldValue.Equals(newEnumValue))) {
                        FeatureChangeNotificationSend(FeatureVMFeatureType, item.Key, newEnumValue, oldValue);
                    }
                }
            }
            NotifyItemsInList(notifyArgs);
            return ErrStatus.STATUS_OK;

        }
        /// <summary>
        /// Index-driven setter. The new index must be valid for list, because the value is read
        /// from list at that index. Notifies value and index, then broadcasts (notifyType, new,
        /// old).
        /// </summary>
        protected ErrStatus HandleSelectedIndex<T1, T2>( ref T1 valueVar, ref List<FListElement<T1>> list, ref int selectedIndex, string valueProperty, string listProperty, string selectedIndexProperty, ref bool isModified, T2 notifyType, int newSelectedIndex )
        {
            if (newSelectedIndex != selectedIndex) {
                var tempValue = valueVar;
                isModified = true;
                selectedIndex = newSelectedIndex;
                valueVar = list[selectedIndex].enumType;
                NotifyPropertyChange(valueProperty);
                NotifyPropertyChange(selectedIndexProperty);
                FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, valueVar, tempValue);
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Raises a property change for each name given. A null array is accepted and does nothing.
        /// </summary>
        protected virtual ErrStatus NotifyItemsInList( string[] args )
        {
            if (args != null) {
                foreach (string item in args) {
                    NotifyPropertyChange(item);
                }
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Save/Restore State         
        
        /// <summary>
        /// Stores the selected element together with its list context under propertyName; the
        /// storage format is VMCPropertyStorage's concern.
        /// </summary>
        protected virtual ErrStatus HandleSaveStateFeatureType<T1>( T1 property, IEnumerable<T1> list, string propertyName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            return VMCPropertyStorage.SavePropertyFeatureType(property, list, propertyName, stateStorage);
        }


        /// <summary>
        /// Reuses the IOListElement overload with FListElement&lt;T1&gt; as the element type, which
        /// compiles only because that element type satisfies the IOListElement constraint.
        /// </summary>
        protected virtual ErrStatus HandleSaveStateFeatureType<T1>( FListElement<T1> property, IEnumerable<FListElement<T1>> list, string propertyName, VMCPropertyStorage stateStorage )
        {
            return HandleSaveStateFeatureType<FListElement<T1>>(property, list, propertyName, stateStorage);
        }      

        /// <summary>
        /// Restores a selection and compares it with IsSame. On a difference it assigns it, marks
        /// IsModified, notifies and returns STATUS_PROPERTY_CHANGED; any other status from storage
        /// is returned unchanged. No broadcast is sent here; the FListElement wrappers add that.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureType<T1, T2>( ref T1 property, IEnumerable<T1> list, string propertyName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
            where T1: IOListElement
        {
            T1 propertyTmp = property;
            T1 oldValueOut;
            ErrStatus errStatus = VMCPropertyStorage.RestorePropertyFeatureType(out oldValueOut, list, propertyName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK && !oldValueOut.IsSame(property)) {
                IsModified = true;
                property = oldValueOut;
                NotifyPropertyChange(propertyName);
                NotifyItemsInList(notifyArgs);
                errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
            }
            return errStatus;
        }

        /// <summary>
        /// FListElement restore with a fallback to the first list element when storage reports NG.
        /// The previous enum value is captured first, so a TabReset broadcast can send (new, old,
        /// selected tab).
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureType<T1, T2>( ref FListElement<T1> property, IEnumerable<FListElement<T1>> list, string propertyName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
        {
            if (list == null) {
                return ErrStatus.STATUS_NG;
            }

            T1 propertyTmp = default(T1);
            if (property != null) {
                propertyTmp = property.enumType;
            }
            ErrStatus errStatus = ErrStatus.STATUS_NG;
            // The inner restore already did the assignment and the binding notification; this
            // wrapper only adds the TabReset broadcast and the fallback.
            errStatus = HandleRestoreStateFeatureType<FListElement<T1>, T2>(ref property, list, propertyName, notifyType, type, stateStorage, notifyArgs);
            if (errStatus == ErrStatus.STATUS_PROPERTY_CHANGED) {
                if (type == RestoreStateTypeEnum.TabReset) {
                    // The fourth argument, the selected tab, is what IsNotificationFromTheSameTab
                    // looks for, so view models on that same tab ignore this broadcast.
                    FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property.enumType, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                }
            }
            // NG means nothing usable was restored. The first list element is selected, the change
            // is always reported as STATUS_PROPERTY_CHANGED, and IsModified is set even if the
            // element did not actually differ.
            if (errStatus == ErrStatus.STATUS_NG) {
                IsModified = true;
                property = list.FirstOrDefault();
                NotifyPropertyChange(propertyName);
                NotifyItemsInList(notifyArgs);
                if (type == RestoreStateTypeEnum.TabReset) {
                    FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property.enumType, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                }
                errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
            }
            return errStatus;
        }

        /// <summary>
        /// Same as the overload above, except that on NG the element matching propertyDefault is
        /// picked from the list instead of the first one.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureType<T1, T2>( ref FListElement<T1> property, T1 propertyDefault, IEnumerable<FListElement<T1>> list, string propertyName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
        {
            if (list == null) {
                return ErrStatus.STATUS_NG;
            }

            T1 propertyTmp = default(T1);
            if (property != null) {
                propertyTmp = property.enumType;
            }
            ErrStatus errStatus = ErrStatus.STATUS_NG;
            errStatus = HandleRestoreStateFeatureType<FListElement<T1>, T2>(ref property, list, propertyName, notifyType, type, stateStorage, notifyArgs);
            if (errStatus == ErrStatus.STATUS_PROPERTY_CHANGED) {
                if (type == RestoreStateTypeEnum.TabReset) {
                    FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property.enumType, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                }
            }
            if (errStatus == ErrStatus.STATUS_NG) {
                IsModified = true;
                property = list.GetElementFromList(propertyDefault);
                NotifyPropertyChange(propertyName);
                NotifyItemsInList(notifyArgs);
                if (type == RestoreStateTypeEnum.TabReset) {
                    FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property.enumType, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                }
                errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
            }
            return errStatus;
        }

        /// <summary>
        /// Saves an enum value with its list and selected index, for features kept as enum plus
        /// index rather than as an element.
        /// </summary>
        protected virtual ErrStatus HandleSaveStateFeatureType<T1>( T1 property, List<FListElement<T1>> list, int selectedIndex, string propertyName, VMCPropertyStorage stateStorage )
        {
            return VMCPropertyStorage.SavePropertyFeatureType(property, list, selectedIndex, propertyName, stateStorage);
        }

        /// <summary>
        /// On success, the stored value and index are applied only if the value differs. On any
        /// other status, propertyDefault and its index in list are applied and notified. The
        /// storage status is returned as it was, so a caller sees non-OK even though the default
        /// was applied.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureType<T1>( ref T1 property, T1 propertyDefault, List<FListElement<T1>> list, ref int selectedIndex, string propertyName, string selectedIndexPropertyName, VMCPropertyStorage stateStorage )
        {
            T1 oldValueOut;
            int oldIndexValueOut;
            ErrStatus errStatus = VMCPropertyStorage.RestorePropertyFeatureType(out oldValueOut, list, out oldIndexValueOut, propertyName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK) {
                if (!oldValueOut.Equals(property)) {
                    IsModified = true;
                    property = oldValueOut;
                    selectedIndex = oldIndexValueOut;
                    NotifyPropertyChange(propertyName);
                    NotifyPropertyChange(selectedIndexPropertyName);
                }
            } else {
                IsModified = true;
                property = propertyDefault;
                selectedIndex = list.GetIndexOfFromFList<T1>(property);
                NotifyPropertyChange(propertyName);
                NotifyPropertyChange(selectedIndexPropertyName);
            }
            return errStatus;
        }

        /// <summary>
        /// Saves just the list, without any selection.
        /// </summary>
        protected virtual ErrStatus HandleSaveStateFeatureTypeList<T1>( IEnumerable<T1> list, string propertyName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            return VMCPropertyStorage.SaveFeatureTypeList(list, propertyName, stateStorage);
        }

        /// <summary>
        /// Replaces the caller's sequence when the stored list is not IsEqual to it, notifying
        /// under propertyListName. An unchanged list returns OK without any notification.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeList<T1>(ref IEnumerable<T1> list, string propertyListName, VMCPropertyStorage stateStorage )
            where T1: IOListElement
        {
            IEnumerable<T1> oldValueOut;
            ErrStatus errStatus = VMCPropertyStorage.RestoreFeatureTypeList(out oldValueOut, propertyListName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK && !list.IsEqual(oldValueOut)) {
                IsModified = true;
                list = oldValueOut;
                NotifyPropertyChange(propertyListName);
                errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
            }
            return errStatus;
        }

        /// <summary>
        /// Always rebuilds oList as a new ObservableCollectionEx from the result, even when nothing
        /// changed. The caller's field therefore gets a new instance on every call.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeList<T1>( ref ObservableCollectionEx<T1> oList, string propertyListName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement, INotifyPropertyChanged
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;

            IEnumerable<T1> tempList = oList;
            errStatus = HandleRestoreStateFeatureTypeList<T1>(ref tempList, propertyListName, stateStorage);
            oList = new ObservableCollectionEx<T1>();
            foreach (var item in tempList) {
                oList.Add(item);
            }
            return errStatus;
        }

        /// <summary>
        /// Same rebuild for a plain ObservableCollection: a new instance is assigned on every call.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeList<T1>( ref ObservableCollection<T1> oList, string propertyListName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;

            IEnumerable<T1> tempList = oList;
            errStatus = HandleRestoreStateFeatureTypeList<T1>(ref tempList, propertyListName, stateStorage);
            oList = new ObservableCollection<T1>();
            foreach (var item in tempList) {
                oList.Add(item);
            }
            return errStatus;
        }

        /// <summary>
        /// The restored sequence comes back only if it is a List&lt;T1&gt;; any other sequence type
        /// becomes null through the as cast. An unchanged result is the caller's original list.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeList<T1>( ref List<T1> iList, string propertyListName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;

            IEnumerable<T1> tempList = iList;
            errStatus = HandleRestoreStateFeatureTypeList<T1>(ref tempList, propertyListName, stateStorage);
            iList = tempList as List<T1>;
            return errStatus;
        }

        /// <summary>
        /// Saves the selection together with its list, so both can be restored as a pair.
        /// </summary>
        protected virtual ErrStatus HandleSaveStateFeatureTypeInclList<T1>( T1 property, IEnumerable<T1> list, string propertyName, string propertyListName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            return VMCPropertyStorage.SavePropertyAndListFeatureType(property, list, propertyName, propertyListName, stateStorage);
        }

        protected virtual ErrStatus HandleSaveStateFeatureTypeInclList<T1>( FListElement<T1> property, IEnumerable<FListElement<T1>> list, string propertyName, string propertyListName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            return VMCPropertyStorage.SavePropertyAndListFeatureType(property, list, propertyName, propertyListName, stateStorage);
        }

        /// <summary>
        /// Restores a selection and its list together. If both changed, the status ends as
        /// STATUS_LIST_CHANGED, because the list check runs last and overwrites
        /// STATUS_PROPERTY_CHANGED. The collection overloads below rely on that status to rebuild
        /// their collections.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeInclList<T1, T2>( ref T1 property, T1 propertyDefault, ref IEnumerable<T1> list, string propertyName, string propertyListName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
            where T1 : IOListElement
        {
            var propertyTmp = property;
            T1 oldValueOut;
            IEnumerable<T1> oldListOut;
            ErrStatus errStatus = VMCPropertyStorage.RestorePropertyAndListFeatureType(out oldValueOut, out oldListOut, propertyName, propertyListName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK) {
                if (!oldValueOut.IsSame(property)) {
                    IsModified = true;
                    property = oldValueOut;
                    NotifyPropertyChange(propertyName);
                    NotifyItemsInList(notifyArgs);
                    // The broadcast sends the restored element itself, not an enum, plus the tab
                    // tag used for same-tab filtering.
                    if (type == RestoreStateTypeEnum.TabReset) {
                        FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                    }
                    errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
                }
                if (!list.IsEqual(oldListOut)) {
                    IsModified = true;
                    list = oldListOut;
                    errStatus = ErrStatus.STATUS_LIST_CHANGED;
                }
            } else {
                // On a failed restore, a non-null default is re-picked from the current list so
                // that property refers to the list's own element. NG is returned either way and no
                // broadcast is sent.
                if (propertyDefault != null) {
                    IsModified = true;
                    var tmpList = list as IEnumerable<IOListElement>;
                    property = (T1)tmpList.GetElementFromList(propertyDefault);
                    NotifyPropertyChange(propertyName);
                    NotifyItemsInList(notifyArgs);
                }
                errStatus = ErrStatus.STATUS_NG;
            }
            return errStatus;
        }

        /// <summary>
        /// Restores into an existing ObservableCollectionEx. A temporary List copy takes the
        /// restored sequence; on STATUS_LIST_CHANGED the same collection instance is cleared and
        /// refilled, so anything bound to that instance stays attached.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeInclList<T1, T2>( ref T1 property, T1 propertyDefault, ref ObservableCollectionEx<T1> oList, string propertyName, string propertyListName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
            where T1 : IOListElement, INotifyPropertyChanged
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;
            IEnumerable<T1> tempList = new List<T1>(oList);
            if (tempList != null) {
                errStatus = HandleRestoreStateFeatureTypeInclList<T1, T2>(ref property, propertyDefault, ref tempList, propertyName, propertyListName, notifyType, type, stateStorage, notifyArgs);
                if (errStatus == ErrStatus.STATUS_LIST_CHANGED) {
                    var propTmp = property;

                    oList.Clear();
                    foreach (var item in tempList) {
                        oList.Add(item);
                    }
                    // The selection is re-found by IsSame in the refilled collection, because the
                    // restored element may be a different instance. If nothing matches, property
                    // becomes the type's default.
                    property = oList.FirstOrDefault(x => x.IsSame(propTmp));

                    NotifyPropertyChange(propertyListName);
                    NotifyItemsInList(notifyArgs);
                    // A list change is reported to the caller as STATUS_PROPERTY_CHANGED.
                    errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
                }
            }
            return errStatus;
        }

        /// <summary>
        /// Restores into an ObservableCollection by editing it in place instead of clearing it, so
        /// unchanged items keep their instances. Example: current [A,B,C] and restored [B,D]. B
        /// moves from 1 to 0, giving [B,A,C]; D is inserted at 1, giving [B,D,A,C]; the trim then
        /// removes indexes 3 and 2, leaving [B,D].
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeInclList<T1, T2>(ref T1 property, T1 propertyDefault, ref ObservableCollection<T1> oList, string propertyName, string propertyListName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
            where T1 : IOListElement
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;
            IEnumerable<T1> tempList = new List<T1>(oList);
            if (tempList != null) {
                errStatus = HandleRestoreStateFeatureTypeInclList<T1, T2>(ref property, propertyDefault, ref tempList, propertyName, propertyListName, notifyType, type, stateStorage, notifyArgs);
                if (errStatus == ErrStatus.STATUS_LIST_CHANGED) {
                    var propTmp = property;

                    // Move the existing elements into the restored order, insert the missing ones
                    // and remove the redundant ones at the end.
                    int idx = 0;
                    foreach(T1 item in tempList) {
                        T1 tempItem = oList.FirstOrDefault(x => x.IsSame(item));
                        // When IsSame against the found element fails, the restored item is
                        // inserted at idx. The existing items after it shift right and are trimmed
                        // later if they are surplus.
                        if (item.IsSame(tempItem)) {
                            int foundIdx = oList.IndexOf(tempItem);
                            if(foundIdx != idx) {
                                oList.Move(foundIdx, idx);
                            }
                        } else {
                            oList.Insert(idx, item);
                        }
                        idx++;
                    }

                    // Looked up again after the reordering so the selection points at an element
                    // that is actually in oList.
                    property = oList.FirstOrDefault(x => x.IsSame(propTmp));

                    NotifyPropertyChange(propertyName);
                    // Everything beyond the restored length is surplus. Removal runs from the end
                    // so the indexes still to be visited stay valid.
                    for(int iii = oList.Count() - 1; iii >= 0 && iii >= tempList.Count(); iii--) {
                        oList.RemoveAt(iii);
                    }

                    NotifyItemsInList(notifyArgs);
                    errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
                }
            }
            return errStatus;
        }

        /// <summary>
        /// Restores into an existing List. It clears and refills that same list instance, then
        /// re-finds the selection by IsSame, as the ObservableCollectionEx overload does.
        /// </summary>
        protected virtual ErrStatus HandleRestoreStateFeatureTypeInclList<T1, T2>( ref T1 property, T1 propertyDefault, ref List<T1> LList, string propertyName, string propertyListName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
            where T1 : IOListElement
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;
            IEnumerable<T1> tempList = LList;
            if (tempList != null) {
                errStatus = HandleRestoreStateFeatureTypeInclList<T1, T2>(ref property, propertyDefault, ref tempList, propertyName, propertyListName, notifyType, type, stateStorage, notifyArgs);
                if (errStatus == ErrStatus.STATUS_LIST_CHANGED) {
                    var propTmp = property;

                    LList.Clear();
                    foreach (var item in tempList) {
                        LList.Add(item);
                    }
                    property = LList.FirstOrDefault(x => x.IsSame(propTmp));

                    NotifyPropertyChange(propertyListName);
                    NotifyItemsInList(notifyArgs);
                    errStatus = ErrStatus.STATUS_PROPERTY_CHANGED;
                }
            }
            return errStatus;
        }

        /// <summary>
        /// Stores a plain value, not a list element, under propertyName.
        /// </summary>
        protected virtual ErrStatus HandleSaveProperty<T1>( T1 property, string propertyName, VMCPropertyStorage stateStorage )
        {
            return VMCPropertyStorage.SaveProperty(property, propertyName, stateStorage);
        }

        /// <summary>
        /// Restores a plain value. A stored value that cannot be cast to T1 returns NG. If nothing
        /// was restored, it returns OK and leaves property as it was; a differing value is
        /// assigned, marked modified, notified and reported as STATUS_PROPERTY_CHANGED.
        /// </summary>
        protected virtual ErrStatus HandleRestoreProperty<T1>( ref T1 property, string propertyName, VMCPropertyStorage stateStorage, params string[] notifyArgs )
        {

            object oldValueOut;
            if (VMCPropertyStorage.RestoreProperty<T1>(propertyName, out oldValueOut, stateStorage) == ErrStatus.STATUS_OK) {
                T1 oldValue;
                try {
                    oldValue = (T1)oldValueOut;
                } catch (Exception) {
                    return ErrStatus.STATUS_NG;
                }
                if (!oldValue.Equals(property)) {
                    property = oldValue;
                    IsModified = true;
                    NotifyPropertyChange(propertyName);
                    NotifyItemsInList(notifyArgs);
                    return ErrStatus.STATUS_PROPERTY_CHANGED;
                }
            }
            return ErrStatus.STATUS_OK;
        }
             
        /// <summary>
        /// Same as the overload above, plus a TabReset broadcast carrying (new, old, selected tab),
        /// so that view models on other tabs can follow the reset.
        /// </summary>
        protected virtual ErrStatus HandleRestoreProperty<T1, T2>( ref T1 property, string propertyName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
        {
            T1 propertyTmp = property;

            object oldValueOut;
            if (VMCPropertyStorage.RestoreProperty<T1>(propertyName, out oldValueOut, stateStorage) == ErrStatus.STATUS_OK) {
                T1 oldValue;
                try {
                    oldValue = (T1)oldValueOut;
                } catch (Exception) {
                    return ErrStatus.STATUS_NG;
                }
                if (!oldValue.Equals(property)) {
                    property = oldValue;
                    IsModified = true;
                    NotifyPropertyChange(propertyName);
                    NotifyItemsInList(notifyArgs);
                    if (type == RestoreStateTypeEnum.TabReset) {
                        FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                    }
                    return ErrStatus.STATUS_PROPERTY_CHANGED;
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Like the simple restore, but a missing stored value applies propertyDefault. That branch
        /// always notifies and returns STATUS_PROPERTY_CHANGED, even when property already equals
        /// the default, and it does not set IsModified.
        /// </summary>
        protected virtual ErrStatus HandleRestoreProperty<T1>(ref T1 property, T1 propertyDefault, string propertyName, VMCPropertyStorage stateStorage, params string[] notifyArgs )
        {
            object oldValueOut;
            if (VMCPropertyStorage.RestoreProperty<T1>(propertyName, out oldValueOut, stateStorage) == ErrStatus.STATUS_OK) {
                T1 oldValue;
                try {
                    // The cast and the comparison share one try block here, so an exception from
                    // either one returns NG.
                    oldValue = (T1)oldValueOut;
                    if (!oldValue.Equals(property)) {
                        property = oldValue;
                        IsModified = true;
                        NotifyPropertyChange(propertyName);
                        NotifyItemsInList(notifyArgs);
                        return ErrStatus.STATUS_PROPERTY_CHANGED;
                    }
                } catch (Exception) {
                    return ErrStatus.STATUS_NG;
                }
            } else {
                property = propertyDefault;
                NotifyPropertyChange(propertyName);
                NotifyItemsInList(notifyArgs);
                return ErrStatus.STATUS_PROPERTY_CHANGED;
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Default-aware restore with a TabReset broadcast on both the restored path and the
        /// default path.
        /// </summary>
        protected virtual ErrStatus HandleRestoreProperty<T1, T2>( ref T1 property, T1 propertyDefault, string propertyName, T2 notifyType, RestoreStateTypeEnum type, VMCPropertyStorage stateStorage, params string[] notifyArgs )
        {
            T1 propertyTmp = property;

            object oldValueOut;
            if (VMCPropertyStorage.RestoreProperty<T1>(propertyName, out oldValueOut, stateStorage) == ErrStatus.STATUS_OK) {
                T1 oldValue;
                try {
                    oldValue = (T1)oldValueOut;
                    if (!oldValue.Equals(property)) {
                        property = oldValue;
                        IsModified = true;
                        NotifyPropertyChange(propertyName);
                        NotifyItemsInList(notifyArgs);
                        if (type == RestoreStateTypeEnum.TabReset) {
                            FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                        }
                        return ErrStatus.STATUS_PROPERTY_CHANGED;
                    }
                } catch (Exception) {
                    return ErrStatus.STATUS_NG;
                }
            } else {
                property = propertyDefault;
                NotifyPropertyChange(propertyName);
                NotifyItemsInList(notifyArgs);
                if (type == RestoreStateTypeEnum.TabReset) {
                    FeatureChangeNotificationSend(FeatureVMFeatureType, notifyType, property, propertyTmp, viewModelContainer.TabVM.SelectedTabInTabEnumType);
                }
                return ErrStatus.STATUS_PROPERTY_CHANGED;
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Restore default setters
        /// <summary>
        /// Resets a plain value to its default. A null current value returns NG, which for value
        /// types cannot happen. Only the names in propertyToNotify are refreshed, so the caller
        /// decides which bindings update.
        /// </summary>
        protected virtual ErrStatus HandleRestoreDefaultPropertyType<T1>( ref T1 property, T1 propertyDefault, params string[] propertyToNotify )
        {
            if (property == null) {
                return ErrStatus.STATUS_NG;
            }

            if (!property.Equals(propertyDefault)) {
                IsModified = true;
                property = propertyDefault;
                foreach (string item in propertyToNotify) {
                    NotifyPropertyChange(item);
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Resets a selection using the list's own element that matches the default (via
        /// GetElementFromList), not the passed object. If the list has no such element, it returns
        /// NG and leaves the selection unchanged.
        /// </summary>
        protected virtual ErrStatus HandleRestoreDefaultFeatureType<T1>( ref T1 element, T1 elementDefault, IEnumerable<T1> list, params string[] propertyToNotify )
            where T1 : IOListElement
        {
            if (elementDefault == null) {
                return ErrStatus.STATUS_NG;
            }

            // A null current element always counts as different, so a missing selection is filled
            // in.
            if (element == null || !element.IsSame(elementDefault)) {
                var defaultElement = (T1)list.GetElementFromList(elementDefault);
                if (defaultElement == null) {
                    return ErrStatus.STATUS_NG;
                }
                IsModified = true;
                element = defaultElement;
                foreach (string item in propertyToNotify) {
                    NotifyPropertyChange(item);
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Wraps the default enum in an FListElement only to compare and look it up. The element
        /// finally assigned comes from the list.
        /// </summary>
        protected virtual ErrStatus HandleRestoreDefaultFeatureType<T1>( ref FListElement<T1> element, T1 elementDefault, IEnumerable<FListElement<T1>> list, params string[] propertyToNotify )
        {
            var elementDefaultWrapped = new FListElement<T1>(elementDefault);
            return HandleRestoreDefaultFeatureType<FListElement<T1>>(ref element, elementDefaultWrapped, list, propertyToNotify);
        }

        /// <summary>
        /// Same reset, with the default given as a string that IsSame and GetElementFromList match
        /// against the list elements.
        /// </summary>
        protected virtual ErrStatus HandleRestoreDefaultFeatureType<T1>( ref T1 element, string elementDefault, IEnumerable<T1> list, params string[] propertyToNotify )
            where T1 : IOListElement
        {
            if (elementDefault == null) {
                return ErrStatus.STATUS_NG;
            }

            if (element == null || !element.IsSame(elementDefault)) {
                var defaultElement = (T1)list.GetElementFromList(elementDefault);
                if (defaultElement == null) {
                    return ErrStatus.STATUS_NG;
                }
                IsModified = true;
                element = defaultElement;
                foreach (string item in propertyToNotify) {
                    NotifyPropertyChange(item);
                }
            }
            return ErrStatus.STATUS_OK;
        }
        #endregion

        #region Change default setting getters and setters
        /// <summary>
        /// Copies a stored plain value straight into property. It raises no notifications and does
        /// not touch IsModified. Returns NG when nothing is stored or the cast fails.
        /// </summary>
        protected virtual ErrStatus HandleChangeDefaultSettingPropertyType<T1>(ref T1 property, string propertyName, VMCPropertyStorage stateStorage)
        {
            object oldValueOut;
            if (VMCPropertyStorage.RestoreProperty<T1>(propertyName, out oldValueOut, stateStorage) == ErrStatus.STATUS_OK) {
                T1 oldValue;
                try {
                    oldValue = (T1)oldValueOut;
                } catch (Exception) {
                    return ErrStatus.STATUS_NG;
                }
                property = oldValue;
                return ErrStatus.STATUS_OK;
            }
            return ErrStatus.STATUS_NG;
        }

        /// <summary>
        /// Accepts a stored element only if the list still contains a match for it; otherwise the
        /// status is turned into NG and property is left alone. Nothing is notified.
        /// </summary>
        protected virtual ErrStatus HandleChangeDefaultSettingFeatureType<T1>( ref T1 property, IEnumerable<T1> list, string propertyName, VMCPropertyStorage stateStorage )
            where T1: IOListElement
        {
            T1 oldValueOut;
            ErrStatus errStatus = VMCPropertyStorage.RestorePropertyFeatureType(out oldValueOut, list, propertyName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK) {
                if (list.GetElementFromList(oldValueOut) != null) {
                    property = oldValueOut;
                
                } else {
                    errStatus = ErrStatus.STATUS_NG;
                }
            }
            return errStatus;
        }

        /// <summary>
        /// Enum version: wraps the current value, runs the list-checked lookup with
        /// FListElement&lt;T1&gt; as the element type, and unwraps the enumType only on success.
        /// </summary>
        protected virtual ErrStatus HandleChangeDefaultSettingFeatureType<T1>( ref T1 property, IEnumerable<FListElement<T1>> list, string propertyName, VMCPropertyStorage stateStorage )
        {
            var wrappedProp = new FListElement<T1>(property);
            ErrStatus errStatus = HandleChangeDefaultSettingFeatureType(ref wrappedProp, list, propertyName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK) {
                property = wrappedProp.enumType;
            }
            return errStatus;
        }

        /// <summary>
        /// String version: on success it returns the stored element's unique property value rather
        /// than the element itself, again only if the list still contains it.
        /// </summary>
        protected virtual ErrStatus HandleChangeDefaultSettingFeatureType<T1>( ref string property, IEnumerable<T1> list, string propertyName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            T1 oldValueOut;
            ErrStatus errStatus = VMCPropertyStorage.RestorePropertyFeatureType(out oldValueOut, list, propertyName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK) {
                if (list.GetElementFromList(oldValueOut) != null) {
                    property = oldValueOut.GetUniquePropertyValue();
                } else {
                    errStatus = ErrStatus.STATUS_NG;
                }
            }
            return errStatus;
        }

        /// <summary>
        /// Out wrapper. property starts as default(T1) and stays that way when nothing is stored.
        /// </summary>
        protected virtual ErrStatus HandleGetDiffFromDefaultPropertyType<T1>(out T1 property, string propertyName, VMCPropertyStorage stateStorage)
        {
            property = default(T1);
            return HandleChangeDefaultSettingPropertyType(ref property, propertyName, stateStorage);
        }

        /// <summary>
        /// Out wrapper for enum features. property is default(T1) whenever the list-checked lookup
        /// fails.
        /// </summary>
        protected virtual ErrStatus HandleGetDiffFromDefaultFeatureType<T1>(out T1 property, List<FListElement<T1>> list, string propertyName, VMCPropertyStorage stateStorage)
        {
            property = default(T1);
            return HandleChangeDefaultSettingFeatureType(ref property, list, propertyName, stateStorage);
        }

        /// <summary>
        /// String out version. It starts from an empty string and fills it only when a stored
        /// element is found and the list still contains it.
        /// </summary>
        protected virtual ErrStatus HandleGetDiffFromDefaultFeatureType<T1>( out string property, IEnumerable<T1> list, string propertyName, VMCPropertyStorage stateStorage )
            where T1 : IOListElement
        {
            property = "";
            T1 oldValueOut;
            ErrStatus errStatus = VMCPropertyStorage.RestorePropertyFeatureType(out oldValueOut, list, propertyName, stateStorage);
            if (errStatus == ErrStatus.STATUS_OK) {
                if (list.GetElementFromList(oldValueOut) != null) {
                    property = oldValueOut.GetUniquePropertyValue();
                } else {
                    errStatus = ErrStatus.STATUS_NG;
                }
            }
            return errStatus;
        }

        #endregion

        #region View properties

        /// <summary>
        /// Visibility is kept as text; Initialize sets it to "Collapsed" when reading the ticket
        /// fails. A change notification is raised only when the value actually changes.
        /// </summary>
        public string FVMVisibility
        {
            get { return _FVMVisibility; }
            protected set 
            {
                if (value != _FVMVisibility) {
                    _FVMVisibility = value;
                    NotifyPropertyChange( FVMVisibilityProperty );
                }
            }
        }
        /// <summary>
        /// Starts visible, so a feature is shown until a failed Initialize collapses it.
        /// </summary>
        private String _FVMVisibility = "Visible";
        /// <summary>
        /// Bindable enabled flag with the same notify-on-change rule. The setter is protected, so
        /// only derived classes toggle it.
        /// </summary>
        public bool FVMIsEnabled
        {
            get { return _FVMIsEnabled; }
            protected set 
            {
                if (value != _FVMIsEnabled) {
                    _FVMIsEnabled = value;
                    NotifyPropertyChange( FVMIsEnabledProperty );
                }
            }
        }
        /// <summary>
        /// Features start enabled.
        /// </summary>
        private bool _FVMIsEnabled = true;
        #endregion

        #region Abstract Method
        /// <summary>
        /// <para>This function is called to modify the print ticket based on the ViewModel properties.</para>
        /// </summary>
        /// <returns>If result is fail, please refer to ErrStatus</returns>
        public abstract ErrStatus WriteToPrintTicket();

        /// <summary>
        /// <para>This function is called to initialize the ViewModel properties based on the Print Ticket.</para>
        /// </summary>
        /// <returns>If result is fail, please refer to ErrStatus</returns>
        protected abstract ErrStatus InitializeDataFromPrintTicketPrintCapabilities();

        /// <summary>
        /// <para>This function is called to save the original print ticket state based on the ViewModel properties.</para>
        /// </summary>
        /// <returns>If result is fail, please refer to ErrStatus</returns>
        public abstract ErrStatus SaveState(VMCPropertyStorage propertyStorage);

        /// <summary>
        /// <para>This function is called to override the property values (including print ticket) using the previously stored state</para>
        /// </summary>
        /// <returns>If result is fail, please refer to ErrStatus</returns>
        public abstract ErrStatus RestoreState(VMCPropertyStorage propertyStorage, RestoreStateTypeEnum type);
        


        #endregion

        #region Constructors / Initialization
        /// <summary>
        /// Leaves every container and helper field null and registers nothing. IsAvailable keeps
        /// the bool default of false, and all subscription arrays stay null.
        /// </summary>
        public FeatureViewModel()
        {
        }

        /// <summary>
        /// Stores the identity, containers and subscription lists. No subscription happens here;
        /// that waits for Initialize, after the print-ticket read has succeeded.
        /// </summary>
        public FeatureViewModel(string featureViewModelName, FeatureType featureType, ConstraintManager constraintManager, ViewModelContainer viewModelContainer, HelperContainer helperContainer, FeatureType[] featureChangeSubscriptionsPriority1, FeatureType[] featureChangeSubscriptionsPriority2, FeatureType[] featureChangeSubscriptionsPriority3, FeatureType[] featureChangeSubscriptionsPriority4, FeatureType[] featureChangeSubscriptionsPriority5)
        {
            // Starts unmodified and available. A failed Initialize is what later clears
            // IsAvailable.
            IsModified = false;
            IsAvailable = true;
            FeatureVMName = featureViewModelName;
            FeatureVMFeatureType = featureType;

            this.viewModelContainer = viewModelContainer;
            this.constraintManager = constraintManager;
            this.helperContainer = helperContainer;
            this.kxPTPCHelper = helperContainer.kxPTPCHelper;
            this.msoContainer = helperContainer.MsoContainer;

            
            // The five arrays map to priorities 0 to 4 in InitializeSubscriptions. A null array
            // means no subscriptions at that priority.
            this.featureChangeSubscriptionsPriority1 = featureChangeSubscriptionsPriority1;
            this.featureChangeSubscriptionsPriority2 = featureChangeSubscriptionsPriority2;
            this.featureChangeSubscriptionsPriority3 = featureChangeSubscriptionsPriority3;
            this.featureChangeSubscriptionsPriority4 = featureChangeSubscriptionsPriority4; 
            this.featureChangeSubscriptionsPriority5 = featureChangeSubscriptionsPriority5;

            // With no ConstraintManager, the registration is skipped, and Initialize skips
            // subscriptions too, leaving the view model outside the notification network.
            if (constraintManager != null) {
                constraintManager.RegisterFeatureChange(featureType, this);
            }
        }
        
        /// <summary>
        /// The order matters: the derived class's data read runs first, and subscriptions are made
        /// only if it succeeds, so a feature that failed to load never receives change
        /// notifications.
        /// </summary>
        public virtual ErrStatus Initialize()
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;

            // Initialize data from PT
            if ((errStatus = InitializeDataFromPrintTicketPrintCapabilities()) != ErrStatus.STATUS_OK) {
                // A failed read hides the feature and marks it unavailable before the error is
                // returned.
                FVMVisibility = "Collapsed";
                IsAvailable = false;
                return errStatus;
            }

            // Subscribing to FeatureChange notifications
            if (constraintManager != null) {
                // A subscription failure returns the error but leaves the feature visible and
                // available. The base InitializeSubscriptions always returns OK.
                if ((errStatus = InitializeSubscriptions(constraintManager)) != ErrStatus.STATUS_OK) {
                    return errStatus;
                }
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Delegates to DestroySubscriptions, passing constraintManager even when it is null. The
        /// base version does nothing and returns OK.
        /// </summary>
        public virtual ErrStatus Destroy()
        {
            ErrStatus errStatus = ErrStatus.STATUS_NG;

            if ((errStatus = DestroySubscriptions(constraintManager)) != ErrStatus.STATUS_OK) {
                return errStatus;
            }

            return ErrStatus.STATUS_OK;
        }
        #endregion
    

        #region ViewModel properties
        /// <summary>
        /// Used as the source feature type in every broadcast made from this class.
        /// </summary>
        public FeatureType FeatureVMFeatureType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Lists the tabs this view model appears on; IsNotificationFromTheSameTab checks it. If it
        /// is left null, no notification is treated as same-tab.
        /// </summary>
        public TabEnum[] TabMember
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only access to the same container stored in viewModelContainer.
        /// </summary>
        protected ViewModelContainer VMContainer {
            get {
                return viewModelContainer;
            }
        }

        public string FeatureVMName 
        {
            get;
            protected set;
        }

        /// <summary>
        /// A plain flag with no change notification. Within this class, only the constructor sets
        /// it false; the helpers only ever set it true. The backing field is protected, so it can
        /// also be passed as the ref isModified argument some overloads take.
        /// </summary>
        public bool IsModified
        {
            get 
            {
                return _IsModified;
            }
            protected set
            {
                _IsModified = value;
            }
        }
        protected bool _IsModified = false;

        /// <summary>
        /// True after the main constructor, and set false only when Initialize's data read fails.
        /// </summary>
        public bool IsAvailable 
        {
            get;
            protected set; 
        }
        #endregion

        #region Subscriptions setup
        /// <summary>
        /// Subscribes this viewmodel to events based on the provided ConstraintManager reference (constraintManager initialized in constructor)
        /// </summary>
        protected virtual ErrStatus InitializeSubscriptions(ConstraintManager constraintManager, int priority, FeatureType[] featureChangeSubscriptions)
        {
            // A null array means nothing is subscribed at that priority.
            if (featureChangeSubscriptions != null) {
                foreach (FeatureType featureChange in featureChangeSubscriptions) {
                    // The per-feature subscription status is not checked, so one failed
                    // subscription does not stop the rest.
                    SubscribeToFeatureChange(featureChange, priority, constraintManager);
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// The arrays map to priorities in order: the first array to 0, the second to 1, and so on
        /// up to the fifth array at 4.
        /// </summary>
        protected virtual ErrStatus InitializeSubscriptions(ConstraintManager constraintManager)
        {
            InitializeSubscriptions(constraintManager, 0, featureChangeSubscriptionsPriority1);
            InitializeSubscriptions(constraintManager, 1, featureChangeSubscriptionsPriority2);
            InitializeSubscriptions(constraintManager, 2, featureChangeSubscriptionsPriority3);
            InitializeSubscriptions(constraintManager, 3, featureChangeSubscriptionsPriority4);
            InitializeSubscriptions(constraintManager, 4, featureChangeSubscriptionsPriority5);
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Filled only by the main constructor; each array lists the features this view model
        /// listens to at one priority.
        /// </summary>
        protected FeatureType[] featureChangeSubscriptionsPriority1 = null;
        protected FeatureType[] featureChangeSubscriptionsPriority2 = null;
        protected FeatureType[] featureChangeSubscriptionsPriority3 = null;
        protected FeatureType[] featureChangeSubscriptionsPriority4 = null;
        protected FeatureType[] featureChangeSubscriptionsPriority5 = null;

        /// <summary>
        /// The base version unsubscribes nothing. Derived classes that need cleanup override it.
        /// </summary>
        protected virtual ErrStatus DestroySubscriptions(ConstraintManager constraintManager)
        {
            return ErrStatus.STATUS_OK;
        }
        #endregion
        #region FeatureChangeNotification
        /// <summary>
        /// The priority must be 0 to 4, because it indexes the five-slot array. Adding the same
        /// delegate twice makes it run twice per broadcast, following multicast delegate rules.
        /// </summary>
        public virtual ErrStatus AddFeatureChangeSubscriber ( int priority, FeatureChangeNotificationDelegate featureChangeNotification )
        {
            featureChangeNotifierWithPriority[priority] += featureChangeNotification;
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Removes one registration of that delegate from the slot; removing a delegate that is not
        /// registered leaves the slot as it was.
        /// </summary>
        public virtual ErrStatus RemoveFeatureChangeSubscriber(int priority, FeatureChangeNotificationDelegate featureChangeNotification)
        {
            featureChangeNotifierWithPriority[priority] -= featureChangeNotification;
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Targets one specific delegate instead of the priority slots, and invokes it without a
        /// null check.
        /// </summary>
        protected virtual ErrStatus FeatureChangeNotificationSend( FeatureType featureType, FeatureChangeNotificationDelegate featureChangeNotification, params object[] args )
        {
            featureChangeNotification(featureType, this, args);
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Broadcasts to slot 0 first and slot 4 last, so lower-numbered priorities react before
        /// higher ones; within a slot, delegates run in the order they were added. Example:
        /// HandleValue sends args [notifyType, new, old].
        /// </summary>
        protected virtual ErrStatus FeatureChangeNotificationSend( FeatureType featureType, params object[] args )
        {
            for (int iii = 0; iii < 5; iii++) {
                // Empty slots are null and are skipped.
                if (featureChangeNotifierWithPriority[iii] != null) {
                    featureChangeNotifierWithPriority[iii](featureType, this, args);
                }
            }
            return ErrStatus.STATUS_OK;
        }
        /// <summary>
        /// Five slots, matching the five subscription priorities.
        /// </summary>
        protected FeatureChangeNotificationDelegate[] featureChangeNotifierWithPriority = new FeatureChangeNotificationDelegate[5];
        #endregion

        /// <summary>
        /// Holds the shared view-model container: close-dialog commit and restore, cross-feature
        /// lookup in GetFeature, and the selected tab for TabReset broadcasts all go through it.
        /// </summary>
        protected ViewModelContainer viewModelContainer;
        /// <summary>
        /// May be null, in which case Initialize makes no subscriptions.
        /// </summary>
        protected ConstraintManager constraintManager;
        protected HelperContainer helperContainer;
        protected KXPTPCHelper kxPTPCHelper;
        protected MSOContainer msoContainer;
    }
}
