/*
 * Converts between a print ticket and the driver's encoded settings by running one ordered list of
 * feature objects in each direction. The constructor builds that list from the property bags, the
 * GPD data and the PCLXL flag, and the same list then serves capability generation, ticket loading
 * and ticket saving. DataToPrintTicket reads a ticket from a stream, takes the encoded settings
 * from its "PageUPDPrintSettings" parameter and lets each feature fill the caller's ticket.
 * PrintTicketToData lets each feature write into a fresh container, then stores the encoded
 * settings as a private parameter referenced by a "PageUPD" feature and writes the container to
 * the stream.
 */
using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.Features;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using Jalrovik.Driver.Core.UPDLibrary.PrintTicket;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jalrovik.Driver.Core.UPDLibrary
{
    /// <summary>
    /// This class encapsulates all methods for converting between printticket and driver data.
    /// </summary>
    internal class PTPCLibrary
    {
        #region Members

        private IPrinterPropertyBag _DriverPropertyBag = null;
        private IPrinterPropertyBag _QueuePropertyBag = null;
        private GpdData _GpdData = null;
        private bool _IsPCLXL;
        /// <summary>
        /// All three conversions walk this list in insertion order, so its order is the order in
        /// which features add capabilities and convert settings.
        /// </summary>
        private List<IFeature> _Features;
        private KxPrintCapabilities _PrintCapabilities;

        public KxPrintCapabilities PrintCapabilities
        {
            get
            {
                // Built on first access and cached, so WritePrintCapabilities runs over the
                // features only once per instance and later reads return the same object.
                if ( _PrintCapabilities == null )
                {
                    _PrintCapabilities = new KxPrintCapabilities();
                    WritePrintCapabilities( _PrintCapabilities );
                }

                return _PrintCapabilities;
            }
        }

        #endregion

        #region Constructors

        public PTPCLibrary( IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd, string driverVersion, bool isPCLXL )
        {
            _DriverPropertyBag = dpb;
            _QueuePropertyBag = qpb;
            _GpdData = gpd;
            _IsPCLXL = isPCLXL;

            // Every feature receives its dependencies here, once per instance. Features that take
            // no arguments get nothing from the bags or the GPD data.
            _Features = new List<IFeature>()
            {
                new GpdFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData, _IsPCLXL ),
                new JobDriverVersionFeature( driverVersion ),
                new PrintMediaSizeFeature( _DriverPropertyBag ),
                new CustomPaperListFeature(),
                new SelectedPrintSizeFeature(),
                new JobPageOrderFeature(),
                new PageOrientationReverseFeature(),
                new CarbonCopyFeature( _DriverPropertyBag ),
                new JobSaveAndPrintFeature(),
                new ProfileFeature(),
                new SendTelemetryFeature(),
                new JobBindAllDocumentsFeature( _DriverPropertyBag ),
                new NUpFeature(),
                new PosterFeature(),
                new ScalingFeature(),
                new JobFoldFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData ),
                new JobSeparationFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData ),
                new JobStapleAllDocumentsFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData ),
                new JobHolePunchFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData ),
                new JobPrintGraysWithBlackTonerFeature( _DriverPropertyBag ),
                new JobBlackTextFeature(),
                new JobBlackGraphicsFeature(),
                new JobColorCorrectionFeature( _DriverPropertyBag ),
                new PageICMRenderingIntentFeature(),
                new JobColorAdjustmentFeature(),
                new JobEcoPrintFeature( _DriverPropertyBag ),
                new NegativeImageFeature(),
                new MirrorImageFeature(),
                new PrintQualityFeature( _DriverPropertyBag, _IsPCLXL ? 0 : 11 ),
                new PagePatternScalingFeature(),
                new TrappingFeature( _DriverPropertyBag ),
                new JobScreenModeFeature( _DriverPropertyBag ),
                new WatermarkFeature(),
                new UserLoginFeature( _DriverPropertyBag ),
                new JobNetManagerFeature(),
                new JobStorageFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData ),
                new JobNameFeature( _DriverPropertyBag ),
                new CoverModeFeature(),
                new PageInsertFeature(),
                new TransparencyInterleavingFeature(),
                new EmailNotificationFeature( _DriverPropertyBag ),
                new EmailNotificationSuspendModeFeature( _DriverPropertyBag ),
                new JobLockBWModeAppFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData ),
                new JobLockSettingsInAppFeature( _DriverPropertyBag, _QueuePropertyBag, _GpdData ),
                new JobDuplexLockValueFeature(),
                new ChapterPageInsertFeature( _DriverPropertyBag ),
            };

            // Exactly one format-specific feature is appended after the shared ones: output
            // optimization when the output is not PCLXL, two-color when it is.
            if ( !isPCLXL )
            {
                _Features.Add( new JobOutputOptimizationFeature() );
            }
            else
            {
                _Features.Add( new TwoColorFeature( _DriverPropertyBag ) );
            }
        }

        #endregion

        #region Methods

        public void WritePrintCapabilities( KxPrintCapabilities printCapabilities )
        {
            // A null argument is ignored silently, leaving nothing written.
            if ( printCapabilities != null )
            {
                foreach ( IFeature feature in _Features )
                {
                    feature.AddToPrintCapabities( printCapabilities );
                }
            }
        }

        /// <summary>
        /// This function converts the data to the print ticket.
        /// </summary>
        public void DataToPrintTicket( KxPrintTicket pt, Stream data )
        {
            // With a null ticket or stream the method returns without touching either.
            if ( pt != null && data != null )
            {
                // Reset stream.
                data.Seek( 0, SeekOrigin.Begin );

                // Load print ticket.
                KxPrintTicket loadedKxPrintTicket = new KxPrintTicket();
                // The stream is rewound just before this, so the whole ticket is read even if the
                // caller already consumed the stream. That rewind requires a seekable stream.
                loadedKxPrintTicket.LoadFromPT( data );

                // Get the UPDData.
                UPDData upd = new UPDData( loadedKxPrintTicket.Parameters.FirstOrDefault( x => x.ParameterInitName == "PageUPDPrintSettings" )?.ParameterInitValue );

                // Each feature gets the caller's ticket, the freshly loaded ticket and the decoded
                // settings. When the loaded ticket has no "PageUPDPrintSettings" parameter, the
                // settings object is built from null.
                foreach ( IFeature feature in _Features )
                {
                    try
                    {
                        feature.ConvertDataToPrintTicket( pt, loadedKxPrintTicket, upd );
                    }
                    catch ( Exception )
                    {
                        // Rethrowing keeps the original stack trace. The first failing feature
                        // ends the loop, so later features do not run and pt may already be partly
                        // updated.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This function converts the print ticket to data.
        /// </summary>
        public void PrintTicketToData( KxPrintTicket pt, Stream data )
        {
            if ( pt != null && data != null )
            {
                // Create container for UPDData.
                KxPrintTicket pageUPDPrintSettingsContainer = new KxPrintTicket();
                // Starting from an empty settings object means the output holds only what the
                // features write during this call.
                UPDData upd = new UPDData( null );

                foreach ( IFeature feature in _Features )
                {
                    try
                    {
                        // Features read the input ticket and write into both the fresh container
                        // and upd, which is encoded into the container further down.
                        feature.ConvertPrintTicketToData( pt, pageUPDPrintSettingsContainer, upd );
                    }
                    catch ( Exception )
                    {
                        throw;
                    }
                }

                // Create output print ticket.
                KxPTFeature JobOutputFeature = ( pageUPDPrintSettingsContainer.Features.FirstOrDefault( x => x.FeatureName == "PageUPD" ) );

                // Any "PageUPD" feature a feature may have added is dropped, so exactly one
                // remains and it points at the settings parameter.
                if ( JobOutputFeature != null )
                {
                    pageUPDPrintSettingsContainer.Features.Remove( JobOutputFeature );
                }

                // The rebuilt feature has a single "UPD" option whose "PrintSettings" scored
                // property is a parameter reference to "PageUPDPrintSettings", in the private
                // namespace.
                JobOutputFeature = new KxPTFeature( "PageUPD", KxPTPCNamespace.Private );
                JobOutputFeature.Option = new KxPTOption( "UPD", KxPTPCNamespace.Private );
                JobOutputFeature.Option.ScoredProperties.Add( new KxPTPCScoredProperty( "PrintSettings", KxPTPCNamespace.Private )
                {
                    ScoredPropertyType = KxPTScoredPropertyType.ParameterRef,
                    ScoredPropertyValue = "PageUPDPrintSettings",
                    ScoredPropertyValueNamespace = KxPTPCNamespace.Private
                } );
                pageUPDPrintSettingsContainer.Features.Add( JobOutputFeature );

                KxPTParameterInit pageUPDPrintSettings = pageUPDPrintSettingsContainer.Parameters.FirstOrDefault( x => x.ParameterInitName == "PageUPDPrintSettings" );

                // The parameter follows the same replace pattern, which guarantees a single
                // "PageUPDPrintSettings" entry.
                if (pageUPDPrintSettings != null)
                {
                    pageUPDPrintSettingsContainer.Parameters.Remove( pageUPDPrintSettings );
                }

                // The value is the encoded settings string, the same parameter that
                // DataToPrintTicket later reads back into a UPDData.
                pageUPDPrintSettings = new KxPTParameterInit( "PageUPDPrintSettings", KxPTPCNamespace.Private )
                {
                    ParameterInitValueType = KxPTPCValueType.String,
                    ParameterInitValue = upd.EncodedDataString
                };
                // Right after this the container is written to data without a rewind, so the
                // output starts at the stream's current position.
                pageUPDPrintSettingsContainer.Parameters.Add( pageUPDPrintSettings );

                // Write to out-channel.
                pageUPDPrintSettingsContainer.WriteToPT( data );
            }
        }

        #endregion Methods
    }
}
