/*
 * Keeps the list of print sizes a page can be scaled onto, and the chosen entry. The list always
 * starts with an AutoSelect entry. It then holds the page-size view model's standard sizes that
 * the current media source or machine supports, and the custom sizes that fit the source's limits.
 * The selection is read from private PrintTicket features (a custom entry's name comes back
 * base64-encoded) and written back as a feature option plus parameter inits. Source, Poster and
 * net-manager notifications rebuild or reset the list, and the A3-to-A4 policy hides A3 and JISB4.
 * Each element shows its scale against the page size through a callback into GetPageScale.
 */
using Jalrovik.Driver.Core.Helpers;
using Jalrovik.Driver.Core.InterfaceLibrary.Tools;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;
using Jalrovik.Driver.Core.Features.ViewModel.LayoutTab;
using Jalrovik.Driver.Core.Features.ViewModel.PrinterProperties;
using Jalrovik.Driver.Core.Modules;
using Jalrovik.Driver.Core.Modules.KNetManager;
using Jalrovik.Driver.Core.Modules.KXPrintSchema;
using Jalrovik.Driver.Core.Modules.ModelSpecificOptions;
using Jalrovik.Driver.Core.Modules.Profiles;
using Jalrovik.Driver.Core.Modules.TabReset;
using Jalrovik.Driver.Core.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
    /// <summary>
    /// ViewModel class for PrintSize
    /// </summary>
    public class PrintSizeViewModel : FeatureViewModelWithPTPCFeature,
         IProfileFeature,
        IKNetManagerFeature,
        ITabResetFeature

    {
        /// <summary>
        /// Enum of print size types
        /// </summary>
        public enum PrintSizeValue
        {
            /// <summary>
            /// The auto select
            /// </summary>
            AutoSelect,
            /// <summary>
            /// The north america letter
            /// </summary>
            NorthAmericaLetter,
            /// <summary>
            /// The north america legal
            /// </summary>
            NorthAmericaLegal,
            /// <summary>
            /// The north america tabloid
            /// </summary>
            NorthAmericaTabloid,
            /// <summary>
            /// The ledger
            /// </summary>
            Ledger,
            /// <summary>
            /// The north america statement
            /// </summary>
            NorthAmericaStatement,
            /// <summary>
            /// The north america executive
            /// </summary>
            NorthAmericaExecutive,
            /// <summary>
            /// The isoa3
            /// </summary>
            ISOA3,
            /// <summary>
            /// The isoa4
            /// </summary>
            ISOA4,
            /// <summary>
            /// The isoa5
            /// </summary>
            ISOA5,
            /// <summary>
            /// The isoa6
            /// </summary>
            ISOA6,
            /// <summary>
            /// The other metric folio
            /// </summary>
            OtherMetricFolio,
            /// <summary>
            /// The jisb4
            /// </summary>
            JISB4,
            /// <summary>
            /// The jisb5
            /// </summary>
            JISB5,
            /// <summary>
            /// The jisb6
            /// </summary>
            JISB6,
            /// <summary>
            /// The isoB5 envelope
            /// </summary>
            ISOB5Envelope,
            /// <summary>
            /// The north america number10 envelope
            /// </summary>
            NorthAmericaNumber10Envelope,
            /// <summary>
            /// The north america number9 envelope
            /// </summary>
            NorthAmericaNumber9Envelope,
            /// <summary>
            /// The north america monarch envelope
            /// </summary>
            NorthAmericaMonarchEnvelope,
            /// <summary>
            /// The north america personal envelope
            /// </summary>
            NorthAmericaPersonalEnvelope,
            /// <summary>
            /// The isoC4 envelope
            /// </summary>
            ISOC4Envelope,
            /// <summary>
            /// The isoC5 envelope
            /// </summary>
            ISOC5Envelope,
            /// <summary>
            /// The isodl envelope
            /// </summary>
            ISODLEnvelope,
            /// <summary>
            /// Nations from Oficio
            /// </summary>
            Oficio2,
            /// <summary>
            /// Nations from PRC
            /// </summary>
            PRC8K,
            PRC16K,
            /// <summary>
            /// Nations from Japan
            /// </summary>
            JapanHagakiPostcard,
            JapanDoubleHagakiPostcardRotated,
            JapanYou2Envelope,
            JapanYou4Envelope,
            /// <summary>
            /// Extended print sizes
            /// </summary>
            Foolscap,
            /// <summary>
            /// Member names double as enumType strings and PrintTicket option names, and
            /// GetUriPrintSize matches several of these extended names to pick the private URI, so
            /// renaming a member changes what is written to and matched from the ticket.
            /// </summary>
            LedgerFull,
            Stockform,
            Oficio,
            ISOSRA3,
            KAKUGATA2,
            NAGAGATA3,
            NAGAGATA4,
            YOUNAGA3,

            /// <summary>
            /// The PrintTicket gets this name as its option for any custom entry. On reading, it
            /// tells InitializeDataFromPrintTicketPrintCapabilities to decode the base64
            /// selected-print-size parameter to find the real custom entry.
            /// </summary>
            CustomMediaSize
        }

        /// <summary>
        /// Defines the viewModelName
        /// </summary>
        protected const string viewModelName = "PrintSizeViewModel";

        /// <summary>
        /// Defines the vmPTPCFeatureName
        /// </summary>
        protected string[,] vmPTPCFeatureName = { { "PagePrintMediaSize", UriString.kxPrivate }, };
        /// <summary>
        /// Defines the vmPTPCCustomMediaSizeWidthFeatureName
        /// </summary>
        protected string[,] vmPTPCCustomMediaSizeWidthFeatureName = { { "PagePrintMediaSizeMediaSizeWidth", UriString.kxPrivate }, };
        /// <summary>
        /// Defines the vmPTPCCustomMediaSizeHeightFeatureName
        /// </summary>
        protected string[,] vmPTPCCustomMediaSizeHeightFeatureName = { { "PagePrintMediaSizeMediaSizeHeight", UriString.kxPrivate }, };
        /// <summary>
        /// Defines the vmPTPCSelectedPrintSizeFeatureName
        /// </summary>
        protected string[,] vmPTPCSelectedPrintSizeFeatureName = { { "PageSelectedPrintSize", UriString.kxPrivate }, };

        /// <summary>
        /// Defines the ptpcCustomMediaSizeWidthFeatureName
        /// </summary>
        protected string ptpcCustomMediaSizeWidthFeatureName;
        /// <summary>
        /// Defines the ptpcCustomMediaSizeWidthFeatureUri
        /// </summary>
        protected string ptpcCustomMediaSizeWidthFeatureUri;

        /// <summary>
        /// Defines the ptpcCustomMediaSizeHeightFeatureName
        /// </summary>
        protected string ptpcCustomMediaSizeHeightFeatureName;
        /// <summary>
        /// Defines the ptpcCustomMediaSizeHeightFeatureUri
        /// </summary>
        protected string ptpcCustomMediaSizeHeightFeatureUri;

        /// <summary>
        /// Defines the ptpcSelectedPrintSizeFeatureName
        /// </summary>
        protected string ptpcSelectedPrintSizeFeatureName;
        /// <summary>
        /// Defines the ptpcSelectedPrintSizeFeatureUri
        /// </summary>
        protected string ptpcSelectedPrintSizeFeatureUri;

        /// <summary>
        /// Defines the featureTypeSubscriptionPriority2
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority2;
        /// <summary>
        /// Defines the featureTypeSubscriptionPriority4
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority4;
        /// <summary>
        /// Defines the featureTypeSubscriptionPriority5
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority5;

        /// <summary>
        /// Defines the paramFromCap
        /// </summary>
        protected PSParameterDef paramFromCap;
        /// <summary>
        /// Defines the paramFromTicket
        /// </summary>
        protected PSParameterInit paramFromTicket;

        /// <summary>
        /// Seeds four fixed entries, all "Letter" at 10×10, with no container. The method group
        /// GetPageScale binds to this instance, so each element's displayNameWithScale calls back
        /// into this view model.
        /// </summary>
        public PrintSizeViewModel() //For unit test proj
        {
            _PrintSizeList = new ObservableCollection<PrintSizeElement>();
            _PrintSizeList.Add(new PrintSizeElement(GetPageScale) { bIsCustom = false, displayName = "PrintSize1", enumType = "Letter", height = 10, width = 10 });
            _PrintSizeList.Add(new PrintSizeElement(GetPageScale) { bIsCustom = false, displayName = "PrintSize2", enumType = "Letter", height = 10, width = 10 });
            _PrintSizeList.Add(new PrintSizeElement(GetPageScale) { bIsCustom = false, displayName = "PrintSize3", enumType = "Letter", height = 10, width = 10 });
            _PrintSizeList.Add(new PrintSizeElement(GetPageScale) { bIsCustom = false, displayName = "PrintSize4", enumType = "Letter", height = 10, width = 10 });

            // Assigns the backing field directly, so no change notification is sent and the
            // summary tree is not updated.
            _PrintSize = _PrintSizeList[0];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSizeViewModel"/> class.
        /// Constructor for VMC.
        /// </summary>
        /// <param name="featureType">Type of the feature.</param>
        /// <param name="constraintManager">The constraint manager.</param>
        /// <param name="viewModelContainer">The view model container.</param>
        /// <param name="helperContainer">The helper container.</param>
        public PrintSizeViewModel(FeatureType featureType,
                                ConstraintManager constraintManager,
                                ViewModelContainer viewModelContainer,
                                Core.Helpers.HelperContainer helperContainer)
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
            // The base constructor has already received the static subscription arrays, because
            // static initializers run before any instance constructor. Priority 1 holds
            // KMNetManager and priority 3 holds Source and Poster. Priorities 2, 4 and 5 are not
            // assigned in this class. The list starts empty and is filled later through repopulate
            // calls made on this same instance, which cannot replace the field.
            _PrintSizeList = new ObservableCollection<PrintSizeElement>();
        }

        /// <summary>
        /// Initialize the VM's own data members from a PrintTicket or PrintCapabilities string using PTPC.
        /// </summary>
        /// <returns>ErrStatus.STATUS_OK if successfully processed</returns>
        protected override ErrStatus InitializeDataFromPrintTicketPrintCapabilities()
        {
            //Get PrintSize from PTPC
            FListElement<PrintSizeValue> feature = null;
            List<FListElement<PrintSizeValue>> featureList;
            // The default is set before the ticket lookup, so it holds AutoSelect even when the
            // method returns early.
            _PrintSizeDefault = PrintSizeValue.AutoSelect.ToString();
            // Looks only at the private PagePrintMediaSize name, because both PS feature arguments
            // are null. On failure nothing else in the view model changes and STATUS_NOT_AVAILABLE
            // is returned.
            if (GetPTPCFeatureProperties<PrintSizeValue>(null, //No associated PSFeature in PrintCapabilities
                                              null, //No associated PSFeature in PrintTicket
                                              vmPTPCFeatureName,
                                              ref  vmPTPCNameUsed,
                                              ref  vmPTPCUriUsed,
                                              ref featureFromCap,
                                              ref featureFromTicket,
                                              ref feature,
                                              out featureList
                ) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            //Read parameterInit from PrintTicket
            string ptpcPrintSize = "";
            int indexSelectedPrintSizeValue = 0;
            int indexSelectedPrintSizeName = 0;
            // Reads the PageSelectedPrintSize parameter init. It holds the base64 text of a custom
            // entry's enumType, as written by WriteToPrintTicketAsParameterInit. The two index
            // values are not used afterwards.
            if (GetPTPCParameterInitString(null, //no PSScoredProperty
                                            vmPTPCSelectedPrintSizeFeatureName,
                                            ref vmPTPCNameUsed,
                                            ref vmPTPCUriUsed,
                                            ref paramFromCap,
                                            ref paramFromTicket,
                                            ref ptpcPrintSize,
                                            ref indexSelectedPrintSizeValue,
                                            ref indexSelectedPrintSizeName) != ErrStatus.STATUS_OK)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            string strPrintSize = null;
            // The base64 parameter is decoded only when the ticket's option is CustomMediaSize and
            // the parameter has text. Otherwise the option's enum name is the key. For example, an
            // ISOA4 option gives the key "ISOA4", whatever the parameter holds.
            if (feature.enumType == PrintSizeValue.CustomMediaSize && !string.IsNullOrWhiteSpace(ptpcPrintSize))
            {
                string strBase64 = null;
                StringEncoding.ConvertBase64ToStringBytes(ptpcPrintSize, out strBase64);
                strPrintSize = strBase64;
            }
            else
            {
                strPrintSize = feature.enumType.ToString();
            }

            _PrintSizeDefault = PrintSizeValue.AutoSelect.ToString();
            // The list is built as for the AutoSelect media source. FinalInitialization later
            // rebuilds it through UpdatePrintSize against the Source view model's actual value.
            var completeList = GetPrintSizeList(SourceViewModel.SourceValue.AutoSelect);
            
            // Repopulate list for single select
            _PrintSizeList.RepopulateObservableCollectionForSingleSelect(completeList, () =>
            {
                // Picks the entry whose enumType matches the ticket key. Failing that it picks the
                // AutoSelect default, and failing that the first entry. Assigning through the
                // setter sends the change notification and updates the summary tree.
                var entry = completeList.FirstOrDefault(x => x.enumType == strPrintSize) ?? completeList.FirstOrDefault(x => x.enumType == _PrintSizeDefault);
                if (entry != null)
                {
                    PrintSize = entry;                    
                }
                else
                {
                    PrintSize = completeList.First();
                }
            });

            //Update Summary Tree
            bool hideOtherTabs = false;
            var hideOtherTabsStr = Enum.GetName(typeof(PrinterPropertyFeature), PrinterPropertyFeature.HideOtherTabs);
            // When no property bag exists, hideOtherTabs stays false and the summary entry is
            // added.
            helperContainer?.QueuePropertyBag?.GetBool(hideOtherTabsStr, out hideOtherTabs);
            if (!hideOtherTabs)
            {
                var vmSummary = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
                // Adds the print size entry under the Basic heading. Later changes only edit this
                // entry through UpdateSummaryTree.
                vmSummary.AddToSummaryTree(Core.Properties.Resources.PrintSize, PrintSize.displayName, Core.Properties.Resources.Basic);
            }
            return ErrStatus.STATUS_OK;
        }

        public override ErrStatus FinalInitialization()
        {            

            // Runs once the other view models exist, so the list can be rebuilt for the real media
            // source and the page size's current value before the base finishes.
            UpdatePrintSize();
            return base.FinalInitialization();
        }

        /// <summary>
        /// Processes the changes to the FeatureViewModels of the VMC features he is subscribed to.
        /// </summary>
        /// <param name="featureType">The type of feature being passed in.</param>
        /// <param name="feature">The updated feature passed in.</param>
        /// <param name="args">The arguments being passed in.</param>
        /// <returns>The ErrStatus.</returns>
        protected override ErrStatus FeatureChangeNotificationReceiver(FeatureType featureType, FeatureViewModel feature, object[] args)
        {
            // Set when a NetManager notification is handled here, so ProcessChangeWithNetManager
            // is not run a second time for the same notification.
            var b = false;
            switch (featureType)
            {
                case FeatureType.Source:
                    {
                        ProcessPrintSizeFeatureChangeWithSource(args);
                        break;
                    }
                case FeatureType.Poster:
                    {
                        ProcessPrintSizeFeatureChangeWithPoster(args);
                        break;
                    }
                case FeatureType.KMNetManager:
                    // For KMNetManager notifications, args[0] carries the FVMValue and args[1] the
                    // on/off value. Turning NetManager on caches the A3-to-A4 flag as false rather
                    // than null. The property then reports false until PoliciesChanged clears it,
                    // so A3 and JISB4 come back into the rebuilt list.
                    if ((KNetManagerViewModel.FVMValue)args[0] == KNetManagerViewModel.FVMValue.NetManager)
                    {
                        b = true;
                        if ((KNetManagerViewModel.NetManagerValue)args[1] == KNetManagerViewModel.NetManagerValue.On)
                        {
                            if (IsPrintA3ToA4PolicyEnabled)
                            {
                                this._isPrintA3ToA4PolicyEnabled = false;
                            }
                            UpdatePrintSize();
                        }

                    }

                    break;
            }

            if (!b)
            {
                // Runs for Source and Poster notifications, any other feature type, and
                // KMNetManager notifications whose first value is not NetManager. With the policy
                // on, a Source change therefore rebuilds the list twice.
                ProcessChangeWithNetManager(); 
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Processes the PrintSizeFeature change with source feature.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>The ErrStatus.</returns>
        protected ErrStatus ProcessPrintSizeFeatureChangeWithSource(object[] args)
        {
            ErrStatus status = ErrStatus.STATUS_OK;
            //if source feature turns into Tray2 or Tray3, print size feature need to response.
            if (EnumUtil.Compare<SourceViewModel.FVMValue>(args[0], SourceViewModel.FVMValue.Source))
            {
                UpdatePrintSize();
            }
            return status;
        }

        /// <summary>
        /// Processes the PrintSizeFeature change with Poster feature.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>The ErrStatus.</returns>
        protected ErrStatus ProcessPrintSizeFeatureChangeWithPoster(object[] args)
        {
            ErrStatus status = ErrStatus.STATUS_OK;

            // Hands the PosterBool value to the base ProcessFeatureChange helper together with
            // PrintSizeReset as the action it may run. How false and the null argument select that
            // action is decided by the helper.
            status = ProcessFeatureChange<PosterViewModel.FVMValue, bool>(args[0],
                                               PosterViewModel.FVMValue.PosterBool,
                                               args[1],
                                               false,
                                               null,
                                               PrintSizeReset
                                               );

            return status;
        }

        /// <summary>
        /// Defines the PrintSizeReset
        /// </summary>
        /// <returns>The ErrStatus</returns>
        private ErrStatus PrintSizeReset()
        {
            ErrStatus errStatus = ErrStatus.STATUS_OK;
            var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;
            // Resets to the first entry, which is AutoSelect in any list built by
            // GetPrintSizeList, unless AutoSelect is already chosen or the chosen size matches the
            // page size. For example, page Letter with print size ISOA4 resets to AutoSelect, but
            // print size Letter is kept.
            if (PrintSize != PrintSizeList.First() && PrintSize.enumType != vmPageSize.PageSize.enumType)
            {
                PrintSize = PrintSizeList.First();
            }
            return errStatus;
        }

        /// <summary>
        /// Writes the feature data the VMC wrote to the feature's VM.
        /// </summary>
        /// <returns>The ErrStatus</returns>
        public override ErrStatus WriteToPrintTicket()
        {
            var errStatus = ErrStatus.STATUS_NG;
            var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;

            //Set PTPC PrintSize
            if (!PrintSize.bIsCustom)
            {
                // A standard entry is written as its own enumType under the URI chosen by
                // GetUriPrintSize. A custom entry is written as the psk CustomMediaSize option,
                // with its dimensions and name carried by parameter inits.
                SetPTPCFeatureOption(GetUriPrintSize(PrintSize),
                                 PrintSize.enumType,
                                 featureFromCap,
                                 featureFromTicket);
            }
            else
            {

                SetPTPCFeatureOption(UriString.psk,
                                PrintSizeValue.CustomMediaSize.ToString(),
                                featureFromCap,
                                featureFromTicket);
            }

            // The initial STATUS_NG is replaced here, so the method returns whatever the
            // parameter-init step returns.
            errStatus = WriteToPrintTicketAsParameterInit();

            return errStatus;
        }

        protected ErrStatus WriteToPrintTicketAsParameterInit()
        {
            // For a standard entry only the width and height parameters are removed. They use the
            // names and URIs stored by the custom branch below, so they match what an earlier
            // custom write added.
            if (!PrintSize.bIsCustom)
            {
                //remove PrivateOption if it exist
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeWidthFeatureName, ptpcCustomMediaSizeWidthFeatureUri);
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeHeightFeatureName, ptpcCustomMediaSizeHeightFeatureUri);
            }
            else
            {
                //int value of custom media size width
                this.ptpcCustomMediaSizeWidthFeatureName = this.vmPTPCCustomMediaSizeWidthFeatureName[0, 0];
                // Each feature-name array has one row: column 0 is the name and column 1 the URI.
                this.ptpcCustomMediaSizeWidthFeatureUri = this.vmPTPCCustomMediaSizeWidthFeatureName[0, 1];

                PSParameterInit paramToPrintTicket = kxPTPCHelper.CreateNewParameterInit(ptpcCustomMediaSizeWidthFeatureName, ptpcCustomMediaSizeWidthFeatureUri, ValueString.integerVal);
                // Width is stored in microns and written as an integer string. For example, 210 mm
                // is written as "210000".
                paramToPrintTicket.Value = _PrintSize.width.ToString();
                // Removing before adding leaves one width parameter in the ticket, even after
                // repeated writes.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeWidthFeatureName, ptpcCustomMediaSizeWidthFeatureUri);
                kxPTPCHelper.AddNewParameterInitToPrintTicket(paramToPrintTicket);

                //int value of custom media size height
                this.ptpcCustomMediaSizeHeightFeatureName = this.vmPTPCCustomMediaSizeHeightFeatureName[0, 0];
                this.ptpcCustomMediaSizeHeightFeatureUri = this.vmPTPCCustomMediaSizeHeightFeatureName[0, 1];

                paramToPrintTicket = kxPTPCHelper.CreateNewParameterInit(ptpcCustomMediaSizeHeightFeatureName, ptpcCustomMediaSizeHeightFeatureUri, ValueString.integerVal);
                paramToPrintTicket.Value = _PrintSize.height.ToString();
                // As with width, any existing height parameter is removed first so only the new
                // value remains.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcCustomMediaSizeHeightFeatureName, ptpcCustomMediaSizeHeightFeatureUri);
                kxPTPCHelper.AddNewParameterInitToPrintTicket(paramToPrintTicket);

                //Base64 encoding of selected print size
                this.ptpcSelectedPrintSizeFeatureName = this.vmPTPCSelectedPrintSizeFeatureName[0, 0];
                this.ptpcSelectedPrintSizeFeatureUri = this.vmPTPCSelectedPrintSizeFeatureName[0, 1];

                // Convert to its UTF8 byte array, then to its Base64 equivalent before sending it to the print driver.
                PSParameterInit paramToPrintTicketSelectedPrintSize = kxPTPCHelper.CreateNewParameterInit(this.ptpcSelectedPrintSizeFeatureName, this.ptpcSelectedPrintSizeFeatureUri, ValueString.stringVal);
                string customName = null;
                // The custom entry's enumType is encoded so that
                // InitializeDataFromPrintTicketPrintCapabilities can decode it and find the same
                // custom entry on reload.
                StringEncoding.ConvertStringBytesToBase64(PrintSize.enumType, out customName);
                paramToPrintTicketSelectedPrintSize.Value = customName;                

                // Replaces any earlier selected-print-size parameter, so only the latest custom
                // name is kept.
                kxPTPCHelper.RemoveParameterInitFromPrintTicket(ptpcSelectedPrintSizeFeatureName, ptpcSelectedPrintSizeFeatureUri);
                kxPTPCHelper.AddNewParameterInitToPrintTicket(paramToPrintTicketSelectedPrintSize);
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Gets the UriPrintSize.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The <see cref="string"/>.</returns>
        protected string GetUriPrintSize(PrintSizeElement value)
        {
            string curUri = "";
            // Eleven named sizes go under the private URI and every other name under psk. For
            // example, "Foolscap" maps to kxPrivate and "ISOA4" to psk. The choice is by enumType
            // string, so a custom entry never reaches this test from WriteToPrintTicket.
            if (value.enumType == PrintSizeValue.Oficio2.ToString() ||
                value.enumType == PrintSizeValue.PRC8K.ToString() ||
                value.enumType == PrintSizeValue.PRC16K.ToString() ||
                value.enumType == PrintSizeValue.Foolscap.ToString() ||
                value.enumType == PrintSizeValue.Stockform.ToString() ||
                value.enumType == PrintSizeValue.JapanYou2Envelope.ToString() ||
                value.enumType == PrintSizeValue.LedgerFull.ToString() ||
                value.enumType == PrintSizeValue.KAKUGATA2.ToString() ||
                value.enumType == PrintSizeValue.NAGAGATA3.ToString() ||
                value.enumType == PrintSizeValue.NAGAGATA4.ToString() ||
                value.enumType == PrintSizeValue.YOUNAGA3.ToString())
            {
                curUri = UriString.kxPrivate;
            }
            else
            {
                curUri = UriString.psk;
            }
            return curUri;
        }

        /// <summary>
        /// Saves the state.
        /// </summary>
        /// <param name="stateStorage">The state storage.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        override public ErrStatus SaveState(VMCPropertyStorage stateStorage)
        {
            // Saves both the selection and the whole list under their property names, so
            // RestoreState can rebuild the list before matching the selection.
            return HandleSaveStateFeatureTypeInclList<PrintSizeElement>(_PrintSize,_PrintSizeList,PrintSizeProperty, PrintSizeListProperty, stateStorage);
        }

        /// <summary>
        /// Restores the state.
        /// </summary>
        /// <param name="stateStorage">The state storage.</param>
        /// <param name="type">The type.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        override public ErrStatus RestoreState(VMCPropertyStorage stateStorage, RestoreStateTypeEnum type)
        {
            // A placeholder carrying the default enumType, handed to the restore helper alongside
            // the stored values.
            var invalidPrintSize = new PrintSizeElement(GetPageScale);
            invalidPrintSize.enumType = _PrintSizeDefault;

            // A tab reset restores only the selection against the current list. Other restore
            // types also replace the list, and restored elements may then lack a scale callback.
            if (type == RestoreStateTypeEnum.TabReset)
            {
                HandleRestoreStateFeatureType<PrintSizeElement, FVMValue>(ref _PrintSize, _PrintSizeList, PrintSizeProperty, FVMValue.PrintSize, type, stateStorage);
            }
            else
            {
                HandleRestoreStateFeatureTypeInclList<PrintSizeElement, FVMValue>(ref _PrintSize, invalidPrintSize, ref _PrintSizeList, PrintSizeProperty, PrintSizeListProperty, FVMValue.PrintSize, type, stateStorage);

                for (int i = 0; i < _PrintSizeList.Count; i++)
                {
                    if (_PrintSizeList[i].IsSame(_PrintSize))
                    {
                        if (_PrintSizeList[i].HasScaleFunction == false)
                        {
                            // Keeps the selected entry's position while giving it a callback. With
                            // [A, B*, C] and i = 1, adding B' gives [A, B*, C, B']. The move gives
                            // [A, B', B*, C], B' is selected, and removing index 2 leaves [A, B',
                            // C].
                            _PrintSizeList.Add(new PrintSizeElement(_PrintSizeList[i], GetPageScale));
                            _PrintSizeList.Move(_PrintSizeList.Count - 1, i);

                            _PrintSize = _PrintSizeList[i];
                            NotifyPropertyChange(PrintSizeProperty);
                            _PrintSizeList.RemoveAt(i + 1);
                        }
                        else
                        {
                            _PrintSize = _PrintSizeList[i];
                            NotifyPropertyChange(PrintSizeProperty);
                        }
                    }
                    else if (_PrintSizeList[i].HasScaleFunction == false)
                    {
                        // Unselected entries without a callback are replaced in place through the
                        // indexer with a copy that has one.
                        _PrintSizeList[i] = new PrintSizeElement(_PrintSizeList[i], GetPageScale);
                    }
                }
            }

            // Refreshes the summary text for the restored selection. The Source view model is not
            // consulted, so the list stays as stored until UpdatePrintSize runs.
            UpdateSummaryTree();

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Gets the scale of the print size relative to the page size.
        /// </summary>
        public double? GetPageScale(PrintSizeElement printSize)
        {
            // Returns min(printWidth / pageWidth, printHeight / pageHeight). Page dimensions come
            // from the media size matching the page's enumType, or else from the page element
            // itself. For example, ISOA4 (210×297 mm) onto ISOA3 (297×420 mm) gives min(0.707,
            // 0.707), about 71%. The result is null when there is no page-size view model or
            // selection, and the display then shows the name alone.
            var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;
            if (vmPageSize != null && vmPageSize.PageSize != null)
            {
                var printMedia = msoContainer.MediaSizes.FirstOrDefault(x => x.Value.ToString() == vmPageSize.PageSize.enumType);

                if (printSize.enumType == PrintSizeValue.AutoSelect.ToString())
                {
                    LengthNumber width, height;
                    // AutoSelect is resolved to a concrete size first. As a side effect this
                    // updates PrintWidth and PrintHeight each time an AutoSelect element's
                    // displayNameWithScale is read.
                    string autoSize = GetAutoMediaSize(out width, out height);
                    PrintWidth = width;
                    PrintHeight = height;
                    if (printMedia != null)
                    {
                        // When the page size is itself in the list, the auto size equals the page
                        // size and the scale is 1. When no default media was found, the auto
                        // dimensions are zero and the scale is 0.
                        return Math.Min(Convert.ToDouble(width.Microns) / printMedia.PaperSize.Width.Microns, Convert.ToDouble(height.Microns) / printMedia.PaperSize.Height.Microns);
                    }
                    else
                    {
                        return Math.Min(Convert.ToDouble(width.Microns) / vmPageSize.PageSize.width, Convert.ToDouble(height.Microns) / vmPageSize.PageSize.height);
                    }

                }
                else
                {
                    if(printMedia != null)
                    {
                        // Standard and custom entries use their stored micron dimensions directly.
                        return Math.Min(Convert.ToDouble(printSize.width) / printMedia.PaperSize.Width.Microns, Convert.ToDouble(printSize.height) / printMedia.PaperSize.Height.Microns);
                    }
                    else
                    {
                        return Math.Min(Convert.ToDouble(printSize.width) / vmPageSize.PageSize.width, Convert.ToDouble(printSize.height) / vmPageSize.PageSize.height);
                    }
                     
                }
            }
            return null;
        }

        /// <summary>
        /// : Gets the effective media size.
        /// </summary>
        /// <param name="paperWidth">: Paper Size Width.</param>
        /// <param name="paperHeight">: Paper Size Height.</param>
        /// <returns>: Gets the Page Size Value.Returns null if unmatched.</returns>
        public Nullable<PageSizeViewModel.PageSizeValue> GetEffectiveMediaSize(out LengthNumber paperWidth, out LengthNumber paperHeight)
        {
            // Convenience overload that drops the banner flag.
            bool isBanner = false;
            return GetEffectiveMediaSize(out paperWidth, out paperHeight, out isBanner);
        }
        /// <summary>
        /// Maps the current selection to a page-size value and its paper dimensions. AutoSelect
        /// resolves through GetAutoMediaSize and falls back to ISOA4 when the name is unknown or
        /// null. Custom entries map to CustomMediaSize. Other entries go through Enum.Parse, which
        /// throws ArgumentException if their enumType is not a PageSizeValue name. The value is
        /// null without a page-size view model or when either enumType is null.
        /// </summary>
        public Nullable<PageSizeViewModel.PageSizeValue> GetEffectiveMediaSize(out LengthNumber paperWidth, out LengthNumber paperHeight, out bool isBanner)
        {
            var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;
            Nullable<PageSizeViewModel.PageSizeValue> mediaSizeValue = null;
            paperWidth = new LengthNumber();
            paperHeight = new LengthNumber();
            isBanner = false;
            if (vmPageSize != null)
            {
                if (vmPageSize.PageSize?.enumType != null && _PrintSize?.enumType != null)
                {
                    if (_PrintSize?.enumType == PrintSizeValue.AutoSelect.ToString())
                    {
                        string size = GetAutoMediaSize(out paperWidth, out paperHeight);
                        this.PrintWidth = paperWidth;
                        this.PrintHeight = paperHeight;
                        mediaSizeValue = msoContainer?.MediaSizes?.FirstOrDefault(x => x.Value.ToString() == size)?.Value;
                        mediaSizeValue = mediaSizeValue == null ? (PageSizeViewModel.PageSizeValue?)PageSizeViewModel.PageSizeValue.ISOA4 : (PageSizeViewModel.PageSizeValue?)mediaSizeValue;
                    }
                    else
                    {
                        mediaSizeValue = _PrintSize?.bIsCustom == true ? PageSizeViewModel.PageSizeValue.CustomMediaSize : (PageSizeViewModel.PageSizeValue?)Enum.Parse(typeof(PageSizeViewModel.PageSizeValue), _PrintSize?.enumType);
                        paperWidth = new LengthNumber() { Microns = _PrintSize.width };
                        paperHeight = new LengthNumber() { Microns = _PrintSize.height };
                    }
                }
            }

            if (mediaSizeValue == PageSizeViewModel.PageSizeValue.CustomMediaSize)
            {
                // The banner test applies only to custom sizes and only in the current unit. For
                // example, a 210×500 mm custom size is a banner in MM units, and a height of 18.51
                // in or more is one in inch units. With any other unit setting the flag stays
                // false.
                if (((GlobalSettings.Units == GlobalSettings.UnitOfMeasure.MM && paperHeight.MM >= 470.1M)) || ((GlobalSettings.Units == GlobalSettings.UnitOfMeasure.Inch && paperHeight.Inches >= 18.51M)))
                {
                    isBanner = true;
                }
            }
            // PrintWidth and PrintHeight are updated on every call, as empty lengths when no size
            // was resolved.
            this.PrintWidth = paperWidth;
            this.PrintHeight = paperHeight;
            return mediaSizeValue;
        }

        /// <summary>
        /// Gets the size of the automatic media.
        /// </summary>
        /// <param name="paperWidth">Width of the paper.</param>
        /// <param name="paperHeight">Height of the paper.</param>
        /// <returns></returns>
        private string GetAutoMediaSize(out LengthNumber paperWidth, out LengthNumber paperHeight)
        {
            var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;

            //Check if the current page size is available in the print size list or not
            var paperSize = _PrintSizeList.FirstOrDefault(x => x.enumType == vmPageSize?.PageSize?.enumType);
            // The page size counts as printable when an entry with the same enumType is in the
            // list; only enumType is compared. That entry's dimensions are used and the page's
            // enumType is returned.
            if (paperSize == null)
            {
                // Falls back to the configured default paper, or ISOA4 when the policy is on and
                // the page is ISOA3 or JISB4. For example, an A3 page on a non-A3 machine has no
                // matching entry, so the default is used.
                string defaultPaperSize = GlobalSettings.DefaultPaperSizePTOption;
                //If A3ToA4Print Policy is enabled 
                if (IsPrintA3ToA4PolicyEnabled)
                {
                    if (vmPageSize?.PageSize?.enumType == "ISOA3" ||
                        vmPageSize?.PageSize?.enumType == "JISB4")
                    {
                      defaultPaperSize = "ISOA4";
                     
                    }

                }
                // Select Default PaperSize A4 or Letter
                var defaultMedia = msoContainer.MediaSizes.FirstOrDefault(x => x.Value.ToString() == defaultPaperSize);
                // If the default is not among the machine's media sizes, the method returns null
                // with empty lengths.
                if (defaultMedia != null)
                {
                    paperWidth = defaultMedia.PaperSize.Width;
                    paperHeight = defaultMedia.PaperSize.Height;
                    return defaultMedia.Value.ToString();
                }
            }
            else
            {
                paperWidth = new LengthNumber() {Microns = paperSize.width};
                paperHeight =  new LengthNumber() {Microns = paperSize.height};

                return vmPageSize?.PageSize?.enumType;
            }
            
            paperWidth = new LengthNumber();
            paperHeight = new LengthNumber();
            return null;
        }

        /// <summary>
        /// Updates the print size.
        /// </summary>
        /// <returns>ErrStatus.</returns>
        public ErrStatus UpdatePrintSize()
        {
            var vmMediaSource = viewModelContainer.GetFeatureViewModel(FeatureType.Source) as SourceViewModel;
            // Nothing happens without a Source view model or a source value. The list then keeps
            // its previous contents.
            if (vmMediaSource != null && vmMediaSource.Source?.enumType != null)
            {
                var completeList = GetPrintSizeList(vmMediaSource.Source.enumType);

                // Repopulate list for single select
                _PrintSizeList.RepopulateObservableCollectionForSingleSelect(completeList, () =>
                {
                    // Keeps the current selection when an equal element is in the new list.
                    // Because GetPrintSizeList reuses matching instances and the callback
                    // delegates are equal for the same method and target, this normally finds the
                    // same object. Otherwise it falls back to the default, then to the first
                    // entry.
                    var entry = completeList.FirstOrDefault(x => x.Equals(_PrintSize)) ?? completeList.FirstOrDefault(x => x.enumType == _PrintSizeDefault);
                    if (entry != null)
                    {
                        PrintSize = entry;
                    }
                    else
                    {
                        PrintSize = completeList.First();
                    }
                });

                if (KXSystem.IsFromApplication(GlobalSettings.SourceApplication))
                {
                    //If A3ToA4 Print Policy is enabled 
                    var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;
                    if (IsPrintA3ToA4PolicyEnabled)
                    {
                        // With the policy on and an ISOA3 or JISB4 page, the selection is forced
                        // to the default entry. If that entry is missing, the null value is
                        // ignored by the setter.
                        if (vmPageSize?.PageSize?.enumType == "ISOA3" ||
                            vmPageSize?.PageSize?.enumType == "JISB4")
                        {
                            PrintSize = completeList.FirstOrDefault(x => x.enumType == _PrintSizeDefault);
                        }
                    }
                }

                //loop through the print size list and update the width and height and custom size bool to match the PageSizeScale value
                bool sizeUnmatched = false;
                // Only the AutoSelect entry's dimensions are recalculated. All entries then
                // refresh their displayed scale, because the page size may have changed.
                foreach (PrintSizeElement printSize in _PrintSizeList)
                {
                    if (printSize.enumType == PrintSizeValue.AutoSelect.ToString())
                    {
                        LengthNumber width, height;
                        string size = GetAutoMediaSize(out width, out height);
                        PrintWidth = width;
                        PrintHeight = height;
                        // The AutoSelect entry counts as custom when its resolved name is not a
                        // known media size, including when no default was found and the name is
                        // null.
                        if (printSize.width != width.Microns || printSize.height != height.Microns ||
                            printSize.bIsCustom != (msoContainer?.MediaSizes?.FirstOrDefault(x => x.Value.ToString() == size) == null))
                        {
                            printSize.width = width.Microns;
                            printSize.height = height.Microns;
                            printSize.bIsCustom = (msoContainer?.MediaSizes?.FirstOrDefault(x => x.Value.ToString() == size) == null);
                            sizeUnmatched = true;
                        }

                    }
                    printSize?.UpdateDisplay();
                }

                if (sizeUnmatched == true)
                {
                    if (_PrintSize?.enumType == PrintSizeValue.AutoSelect.ToString())
                    {
                        // The AutoSelect element was changed in place, so the setter never ran.
                        // Subscribers are told explicitly, but only when AutoSelect is the current
                        // choice.
                        FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.PrintSize, _PrintSize);
                    }
                    
                }
            }

            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Gets the print size list.
        /// </summary>
        /// <param name="mediaSource">The media source.</param>
        /// <returns></returns>
        protected List<PrintSizeElement> GetPrintSizeList(SourceViewModel.SourceValue mediaSource)
        {
            // The result is null when there is no media-size container. Otherwise the list is
            // AutoSelect first, then eligible standard sizes in page-list order, then custom sizes
            // that fit.
            if (msoContainer != null)
            {
                List<PrintSizeElement> newManualList = new List<PrintSizeElement>();

                // The existing AutoSelect instance is reused so selection and bindings keep the
                // same object across rebuilds.
                PrintSizeElement printSize = _PrintSizeList?.FirstOrDefault(x => x.enumType == PrintSizeValue.AutoSelect.ToString());
                if (printSize == null)
                {
                    printSize = new PrintSizeElement(GetPageScale);
                    printSize.enumType = PrintSizeValue.AutoSelect.ToString();
                    printSize.displayName = Resources.AutoSelectPrintSize;
                    printSize.width = 0;
                    printSize.height = 0;
                    printSize.bIsCustom = false;
                }
                
                newManualList.Add(printSize);

                var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;
                if (vmPageSize?.PageSizeList?.Count > 0)
                {
                    // Only an available source with the requested value limits the sizes. Without
                    // one, every machine media size is eligible, and custom sizes are skipped
                    // below.
                    var vmMediaSource = msoContainer.MediaSources.FirstOrDefault(x => x.Value == mediaSource && x.IsAvailable == true);

                    foreach (SinglePageSizeViewModel vmSinglePage in vmPageSize.PageSizeList.Where(x => x.bIsCustom == false))
                    {
                        //Compare enumType from vmSinglePageSize and vmSingleMSO
                        IMediaSize size = vmMediaSource != null
                            ? vmMediaSource.MediaSizes.FirstOrDefault(x => x.Value.ToString() == vmSinglePage.enumType)
                            : msoContainer.MediaSizes.FirstOrDefault(x => x.Value.ToString() == vmSinglePage.enumType);
                        // Drops A0–A2, JISB1–JISB3 and Stockform, and drops ISOA3 and JISB4 on
                        // machines that are not A3 machines. For example, a page list of Letter,
                        // ISOA3 and ISOA4 on a non-A3 machine yields Letter and ISOA4.
                        if (size != null &&
                            (size?.Value != PageSizeViewModel.PageSizeValue.ISOA0) &&
                            (size?.Value != PageSizeViewModel.PageSizeValue.ISOA1) &&
                            (size?.Value != PageSizeViewModel.PageSizeValue.ISOA2) &&
                            (size?.Value != PageSizeViewModel.PageSizeValue.JISB1) &&
                            (size?.Value != PageSizeViewModel.PageSizeValue.JISB2) &&
                            (size?.Value != PageSizeViewModel.PageSizeValue.JISB3) &&
                            (size?.Value != PageSizeViewModel.PageSizeValue.Stockform) &&
                            (msoContainer.IsA3Machine || size?.Value != PageSizeViewModel.PageSizeValue.ISOA3) &&   //if not A3Machine remove A3 from media size 
                            (msoContainer.IsA3Machine || size?.Value != PageSizeViewModel.PageSizeValue.JISB4))     //if not A3Machine remove JISB4 from mediasize 
                        {
                            //if A3ToA4 Policy is enabled remove A3 from media size 
                            if (IsPrintA3ToA4PolicyEnabled && size?.Value == PageSizeViewModel.PageSizeValue.ISOA3)
                            {
                                // With the A3-to-A4 policy on, A3 is left out even on an A3
                                // machine. JISB4 is handled the same way just below.
                                continue;
                            }
                            //if A3ToA4 Policy is enabled remove JISB4 from media size 
                            if (IsPrintA3ToA4PolicyEnabled && size?.Value == PageSizeViewModel.PageSizeValue.JISB4)
                            {
                                continue;
                            }
                            // An old element is reused only when its name, display name,
                            // dimensions and custom flag all match. This keeps the same instance
                            // across rebuilds so the Equals lookup in UpdatePrintSize finds it.
                            var printElem = _PrintSizeList?.FirstOrDefault(x => x.enumType == size.Value.ToString() && x.displayName == vmSinglePage.displayName
                                                  && x.width == size.PaperSize.Width.Microns && x.height == size.PaperSize.Height.Microns
                                                  && x.bIsCustom == false);
                            if (printElem == null)
                            {
                                printElem = new PrintSizeElement(GetPageScale);
                                printElem.enumType = size.Value.ToString();
                                printElem.displayName = vmSinglePage.displayName;
                                printElem.width = size.PaperSize.Width.Microns;
                                printElem.height = size.PaperSize.Height.Microns;
                                printElem.bIsCustom = false;
                            }
                            //Add eligible elements to Manual List
                            newManualList.Add(printElem);
                        }
                    }

                    // The limits stay empty lengths when there is no source or the unit is neither
                    // MM nor Inch.
                    LengthNumber paperMinWidth = new LengthNumber(), paperMinHeight = new LengthNumber(), paperMaxWidth = new LengthNumber(), paperMaxHeight = new LengthNumber();

                    if (vmMediaSource != null)
                    {
                        //GlobalSettings.Units is always given the highest priority to select Unit of measure
                        if (GlobalSettings.Units == GlobalSettings.UnitOfMeasure.MM)
                        {
                            // Limits are rounded to 0.1 mm, or to 0.01 in below, before
                            // comparison. For example, a 148.04 mm minimum becomes 148.0 mm.
                            paperMinWidth.MM = Math.Round(vmMediaSource.MinimumPaperSize.Width.MM, 1);
                            paperMinHeight.MM = Math.Round(vmMediaSource.MinimumPaperSize.Height.MM, 1);

                            paperMaxWidth.MM = Math.Round(vmMediaSource.MaximumPaperSize.Width.MM, 1);
                            paperMaxHeight.MM = Math.Round(vmMediaSource.MaximumPaperSize.Height.MM, 1);
                        }
                        else if (GlobalSettings.Units == GlobalSettings.UnitOfMeasure.Inch)
                        {
                            paperMinWidth.Inches = Math.Round(vmMediaSource.MinimumPaperSize.Width.Inches, 2);
                            paperMinHeight.Inches = Math.Round(vmMediaSource.MinimumPaperSize.Height.Inches, 2);

                            paperMaxWidth.Inches = Math.Round(vmMediaSource.MaximumPaperSize.Width.Inches, 2);
                            paperMaxHeight.Inches = Math.Round(vmMediaSource.MaximumPaperSize.Height.Inches, 2);
                        }
                    }

                    foreach (SinglePageSizeViewModel vmSinglePage in vmPageSize.PageSizeList.Where(x => x.bIsCustom == true))
                    {
                        // Custom sizes are listed only for an available source that supports
                        // custom paper. The limits are inclusive, so a size exactly at the maximum
                        // is kept.
                        if (vmMediaSource?.IsAvailable == true && vmMediaSource?.IsSupportCustomPaperSize == true)
                        {
                           if (!(vmSinglePage.Width < paperMinWidth) && !(vmSinglePage.Width > paperMaxWidth) &&
                               !(vmSinglePage.Height < paperMinHeight) && !(vmSinglePage.Height > paperMaxHeight))
                           {
                                var printElem = _PrintSizeList?.FirstOrDefault(x => x.enumType == vmSinglePage.enumType && x.displayName == vmSinglePage.displayName
                                                      && x.width == vmSinglePage.Width.Microns && x.height == vmSinglePage.Height.Microns
                                                      && x.bIsCustom == true);
                                if (printElem == null)
                                {
                                    printElem = new PrintSizeElement(GetPageScale);
                                    printElem.enumType = vmSinglePage.enumType;
                                    printElem.displayName = vmSinglePage.displayName;
                                    printElem.width = vmSinglePage.Width.Microns;
                                    printElem.height = vmSinglePage.Height.Microns;
                                    printElem.bIsCustom = true;
                                }
                                //Add eligible elements to Manual List
                                newManualList.Add(printElem);
                           }
                        }

                    }
                }

                //Returns AutoSelectPaperSize and Manual List containing default PageSizeList
                return newManualList;
            }
            // Reached only without a media-size container. Callers that call First on the result
            // need a list.
            return null;
        }

        /// <summary>
        /// Gets or sets the print size
        /// </summary>
        [SnapShotMember]
        public PrintSizeElement PrintSize
        {
            get
            {
                return _PrintSize;
            }
            set
            {
                // Null is ignored. Because PrintSizeElement does not overload ==, the != test
                // compares references. Contains uses the Equals override, so an equal but distinct
                // instance is also accepted and stored.
                if (value != null && value != _PrintSize)
                {
                    if (_PrintSizeList?.Contains(value) == true)
                    {
                        IsModified = true;
                        _PrintSize = value;
                        // Subscribers are notified and the summary is updated only for an accepted
                        // change.
                        FeatureChangeNotificationSend(FeatureVMFeatureType, FVMValue.PrintSize, _PrintSize);

                        UpdateSummaryTree();
                    }
                }
                // These three notifications are raised even when the value was rejected, so bound
                // controls re-read the current selection and dimensions.
                NotifyPropertyChange(PrintSizeProperty);
                NotifyPropertyChange(nameof(PrintWidth));
                NotifyPropertyChange(nameof(PrintHeight));
            }
        }


        /// <summary>
        /// Gets or sets the print size list
        /// </summary>
        [SnapShotMember(PropertiesToExpand = "enumType, displayNameWithScale")]
        public ObservableCollection<PrintSizeElement> PrintSizeList
        {
            // Read-only. The collection is changed in place by repopulation and by RestoreState.
            get => _PrintSizeList;
        }

        /// <summary>
        /// Defines the PrintSizeProperty
        /// </summary>
        protected const string PrintSizeProperty = "PrintSize";

        /// <summary>
        /// Defines the PrintSizeListProperty
        /// </summary>
        protected const string PrintSizeListProperty = "PrintSizeList";

        /// <summary>
        /// Defines the FVMValue
        /// </summary>
        public enum FVMValue
        {
            /// <summary>
            /// The single value sent with this view model's change notifications.
            /// </summary>
            PrintSize
        }
        /// <summary>
        /// Defines the _PrintSize
        /// </summary>
        private PrintSizeElement _PrintSize;
        /// <summary>
        /// Defines the _PrintSizeDefault
        /// </summary>
        protected string _PrintSizeDefault;
        /// <summary>
        /// Defines the _PrintSizeList
        /// </summary>
        private ObservableCollection<PrintSizeElement> _PrintSizeList;

        /// <summary>
        /// The last resolved print dimensions, written by GetPageScale, GetEffectiveMediaSize and
        /// UpdatePrintSize rather than by the setter.
        /// </summary>
        public Core.Helpers.LengthNumber PrintWidth { get; private set; }

        public Core.Helpers.LengthNumber PrintHeight { get; private set; }

        #region ITabResetFeature
        /// <summary>
        /// Initializes the defaults.
        /// </summary>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public virtual ErrStatus InitializeDefaults()
        {
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Restores the default.
        /// </summary>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public ErrStatus RestoreDefault()
        {
            // Selects the entry whose value matches _PrintSizeDefault, which is AutoSelect unless
            // ChangeDefaultSetting loaded another.
            var errStatus = HandleRestoreDefaultFeatureType<PrintSizeElement>(ref _PrintSize, _PrintSizeDefault,
                                                                     _PrintSizeList,
                                                                    new string[] { PrintSizeProperty });
            UpdateSummaryTree();
            return errStatus;
        }

        /// <summary>
        /// Changes the default setting.
        /// </summary>
        /// <param name="propertyStorage">The property storage.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage)
        {
            // Loads a stored default into _PrintSizeDefault, checked against the current list.
            return HandleChangeDefaultSettingFeatureType<PrintSizeElement>(ref _PrintSizeDefault, _PrintSizeList,
                                                                     PrintSizeProperty, propertyStorage);
        }
        #endregion

        #region IProfileFeature
        /// <summary>
        /// Gets the default settings info.
        /// </summary>
        /// <param name="profileDetailList">The profile detail list.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Gets the diff from default.
        /// </summary>
        /// <param name="propertyStorage">The property storage.</param>
        /// <param name="profileDetailList">The profile detail list.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList)
        {
            string value;

            //We want our new list to be fresh.
            var availPrintSizeList = new ObservableCollection<PrintSizeElement>();

            //Restore our state of the avail print size list.
            HandleRestoreStateFeatureTypeList<PrintSizeElement>(ref availPrintSizeList, PrintSizeListProperty, propertyStorage);

            // Rebuilds the saved list first so the saved selection can be looked up there.
            if (HandleGetDiffFromDefaultFeatureType<PrintSizeElement>(out value,
                                                       availPrintSizeList,
                                                      PrintSizeProperty,
                                                      propertyStorage) == ErrStatus.STATUS_OK)
            {
                // Reports nothing when the saved value equals the default.
                if (_PrintSizeDefault != value)
                {
                    // The current list is checked first. The saved list is used only for a custom
                    // entry that still fits the page size's min and max limits. For example, a
                    // saved 100×100 mm custom entry is reported only if 100 mm lies within both
                    // ranges.
                    var cachedVal = OListUtil.GetElementFromList(_PrintSizeList, value) as PrintSizeElement;
                    var backUpVal = OListUtil.GetElementFromList(availPrintSizeList, value) as PrintSizeElement;

                    var vmPageSize = viewModelContainer.GetFeatureViewModel(FeatureType.PageSize) as PageSizeViewModel;

                    if (cachedVal != null)
                        profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
                                                               ProfileItemDetailValue.PrintSize,
                                                               ProfileDetailType.String,
                                                               cachedVal.displayName);
                    else if (backUpVal != null && backUpVal.bIsCustom && vmPageSize != null)
                    {
                        if (backUpVal.width >= vmPageSize.MediaSizeWidthMinValue.Microns &&
                            backUpVal.width <= vmPageSize.MediaSizeWidthMaxValue.Microns &&
                            backUpVal.height >= vmPageSize.MediaSizeHeightMinValue.Microns &&
                            backUpVal.height <= vmPageSize.MediaSizeHeightMaxValue.Microns)
                            {
                                profileDetailList.AddCustomSettings(ProfileItemType.ResourceMatch,
                                                               ProfileItemDetailValue.PrintSize,
                                                               ProfileDetailType.String,
                                                               backUpVal.displayName);
                            }
                    }
                }
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// Handles the import profile.
        /// </summary>
        /// <param name="propertyStorage">The property storage.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage)
        {
            // Profiles are not imported or exported by this view model.
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Handles the export profile.
        /// </summary>
        /// <param name="propertyStorage">The property storage.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }

        /// <summary>
        /// Profiles the request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="obj">The object.</param>
        /// <returns>The <see cref="ErrStatus"/>.</returns>
        public ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj)
        {
            return ErrStatus.STATUS_NOT_NEEDED;
        }
        #endregion

        #region IKnetManagerFeature
        /// <summary>
        /// Without the policy this does nothing. With it, the list is rebuilt so A3 and JISB4 stay
        /// hidden.
        /// </summary>
        public ErrStatus ProcessChangeWithNetManager()
        {
            if(IsPrintA3ToA4PolicyEnabled == true)
            {
                UpdatePrintSize();
            }
            return ErrStatus.STATUS_OK;
        }

        /// <summary>
        /// A null value means the flag must be computed again from kNetPolicies on the next read.
        /// </summary>
        private bool? _isPrintA3ToA4PolicyEnabled;
        private Dictionary<Policies, object> kNetPolicies;

        public bool IsFeatureConstrained()
        {
            return IsPrintA3ToA4PolicyEnabled;
        }

        public void PoliciesChanged(Dictionary<Policies, object> kNetPolicies)
        {
            // Only clears the cache. The list is rebuilt later, when a notification reaches
            // ProcessChangeWithNetManager.
            _isPrintA3ToA4PolicyEnabled = null;
            this.kNetPolicies = kNetPolicies;
        }

        public bool IsPrintA3ToA4PolicyEnabled
        {
            get
            {
                if (_isPrintA3ToA4PolicyEnabled == null)
                {
                    _isPrintA3ToA4PolicyEnabled = false;

                    if (kNetPolicies != null && kNetPolicies.ContainsKey(Policies.DRSetA3ToA4Printing))
                    {
                        // The dictionary value is unboxed, so it must be a boxed OnOffEnum or the
                        // cast throws InvalidCastException.
                        var IsEnabled = (OnOffEnum)kNetPolicies[Policies.DRSetA3ToA4Printing];

                        if (IsEnabled == OnOffEnum.On)
                        {
                            _isPrintA3ToA4PolicyEnabled = true;
                        }
                    }
                }
                // A missing policy, or any value other than On, caches false.
                return _isPrintA3ToA4PolicyEnabled.Value;
            }
        }
        #endregion //IKnetManagerFeature

        #region Advanced Finisher Constraints
        public bool IsNotConstrainedToNewFinisher
        {
            get
            {
                // True only when all three GlobalSettings conditions hold and the selection is
                // ISOSRA3 or LedgerFull.
                if ((GlobalSettings.VendorId == 0x03) && (GlobalSettings.ExtGroupIdValue == 52) && (GlobalSettings.IsDF7130Installed))
                {
                    if (PrintSize.enumType == PrintSizeValue.ISOSRA3.ToString() ||
                        PrintSize.enumType == PrintSizeValue.LedgerFull.ToString())
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion //Advanced Finisher Constraints

        #region ITabResetFeature

        public bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage)
        {
            string val = "";
            var availPrintSizeList = new ObservableCollection<PrintSizeElement>();

            // Restores the stored list into a fresh collection so the stored selection can be
            // looked up by its value.
            this.HandleRestoreStateFeatureTypeList<PrintSizeElement>(ref availPrintSizeList, PrintSizeListProperty, baseStorage);


            if (this.HandleGetDiffFromDefaultFeatureType<PrintSizeElement>(out val, availPrintSizeList, PrintSizeProperty, baseStorage) == ErrStatus.STATUS_OK)
            {
                var mediaSize = OListUtil.GetElementFromList(availPrintSizeList, val) as PrintSizeElement;
                // The case-insensitive comparison treats "isoa4" and "ISOA4" as the same, so no
                // reset is offered for them.
                if (string.Compare(mediaSize.enumType, this.PrintSize.enumType, true) != 0)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Defines the featureTypeSubscriptionPriority1
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority1 = {FeatureType.KMNetManager};

        /// <summary>
        /// Defines the featureTypeSubscriptionPriority3
        /// </summary>
        protected static FeatureType[] featureTypeSubscriptionPriority3 = { FeatureType.Source, FeatureType.Poster};
        /// <summary>
        /// Update printsize and SummaryTree.
        /// </summary>
        private void UpdateSummaryTree()
        {
            var vmSummary = viewModelContainer.GetFeatureViewModel(FeatureType.SummaryTree) as SummaryTreeViewModel;
            // Replaces the print size text with the selection's display name and sets the name
            // entry to Off.
            vmSummary.EditItemInSummaryTree(Resources.PrintSize, _PrintSize.displayName);
            vmSummary.EditItemInSummaryTree(Resources.NameWithColon, Resources.Off);
        }
        #endregion

        #region inner class
        [SnapShot]
        [DataContract]
        public class PrintSizeElement : IOListElement, INotifyPropertyChanged
        {
            public PrintSizeElement(Func<PrintSizeElement, double?> getPageScale)
            {
                // The callback is what makes displayNameWithScale show a percentage. Without one,
                // only the name is shown.
                _GetPageScale = getPageScale;
            }

            /// <summary>
            /// Copies the five data members and takes a new callback. PropertyChanged subscribers
            /// of the source element are not carried over.
            /// </summary>
            public PrintSizeElement(PrintSizeElement elem, Func<PrintSizeElement, double?> getPageScale)
            {
                enumType = elem.enumType;
                displayName = elem.displayName;
                width = elem.width;
                height = elem.height;
                bIsCustom = elem.bIsCustom;

                _GetPageScale = getPageScale;
            }


            [SnapShotMember]
            [DataMember]
            public string enumType { get; set; }

            /// <summary>
            /// Serialized but not a snapshot member. The list's snapshot still includes display
            /// names through displayNameWithScale.
            /// </summary>
            [DataMember]
            public string displayName { get; set; }

            [SnapShotMember]
            [DataMember]
            public int width { get; set; }

            [SnapShotMember]
            [DataMember]
            public int height { get; set; }

            [SnapShotMember]
            [DataMember]
            public bool bIsCustom { get; set; }


            public event PropertyChangedEventHandler PropertyChanged;

            public bool HasScaleFunction
            {
                get { return _GetPageScale != null; }
            }

            public void UpdateDisplay()
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(displayNameWithScale)));
            }

            /// <summary>
            /// Not a DataMember, so it is not serialized. This is why restored elements can have no
            /// callback and are rebuilt in RestoreState.
            /// </summary>
            private Func<PrintSizeElement, double?> _GetPageScale;

            [SnapShotMember]
            public string displayNameWithScale
            {
                get
                {
                    if (_GetPageScale != null)
                    {
                        var scale = _GetPageScale(this);
                        if (scale != null)
                        {
                            // P0 formats the ratio as a whole percentage. For example, "ISOA4" at
                            // 0.707 shows about "ISOA4  [71%]", with culture-dependent spacing.
                            return $"{displayName}  [{scale:P0}]";
                        }
                    }
                    return displayName;
                }
            }

            public override bool Equals(object obj)
            {
                var printSize = obj as PrintSizeElement;
                // Dimensions count only when both elements are custom. Two standard "ISOA4"
                // entries with the same display name and callback are equal even if their widths
                // differ. The callbacks must be equal delegates.
                if (printSize != null && printSize.enumType == enumType && printSize.displayName == displayName &&
                    (!printSize.bIsCustom || (printSize.width == width)) &&
                    (!printSize.bIsCustom || (printSize.height == height)) &&
                    printSize._GetPageScale == _GetPageScale &&
                    printSize.bIsCustom == bIsCustom)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Checks if the unique list element is same as passed in string
            /// </summary>
            /// <param name="uniqueValue"></param>
            /// <returns></returns>
            public bool IsSame(string uniqueValue)
            {
                // Matches by enumType alone, case-sensitively. RestoreState uses it to find the
                // selected entry.
                if (enumType == uniqueValue)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Checks if the unique list element is same as passed in IOListElement
            /// </summary>
            /// <param name="element"></param>
            /// <returns></returns>
            public bool IsSame(IOListElement element)
            {
                if (element != null && element.IsSame(enumType))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Gets the unique property value.
            /// </summary>
            /// <returns>The <see cref="string"/>.</returns>
            public string GetUniquePropertyValue()
            {
                // The enumType is the element's unique key, so two entries sharing a name count as
                // the same value.
                return enumType;
            }
        }
        #endregion
    }
}
