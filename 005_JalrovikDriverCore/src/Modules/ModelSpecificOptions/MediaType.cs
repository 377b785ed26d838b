using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.Core.Modules.ModelSpecificOptions
{
    /// <summary>
    /// The media type.
    /// </summary>
    public class MediaType : IMediaType
    {
        /// <summary>
        /// Value.
        /// </summary>
        public MediaTypeViewModel.MediaTypeValue Value { get; private set; }

        /// <summary>
        /// Display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// This media type supports duplex or not.
        /// </summary>
        public bool IsSupportDuplex { get; private set; }

        /// <summary>
        /// This media type supports staple or not.
        /// </summary>
        public bool IsSupportStaple { get; private set; }

        /// <summary>
        /// Supported fold mode.
        /// </summary>
        public FoldValue SupportedFold { get; private set; }

        /// <summary>
        /// This media type supports punch or not.
        /// </summary>
        public bool IsSupportPunch { get; private set; }

        /// <summary>
        /// Supports FoldZ mode.
        /// </summary>
        public FoldZValue SupportedFoldZ { get; private set; }

        /// <summary>
        /// Supports ZFold mode.
        /// </summary>
        public FoldValue SupportedZFold { get; private set; }

        /// <summary>
        /// Supports ZPunch.
        /// </summary>
        public bool SupportedZPunch { get; private set; }

        /// <summary>
        /// This media type supports Z staple or not.
        /// </summary>
        public bool IsSupportZStaple { get; private set; }

        /// <summary>
        /// Map value.
        /// </summary>
        /// <param name="valueId">Value ID.</param>
        /// <returns>Value.</returns>
        protected MediaTypeViewModel.MediaTypeValue MapValueIdToViewModelValue(ushort valueId)
        {
            // The cast is unchecked, so any ushort reaches the switch. Enum members are declared
            // out of numeric order, but the case labels match by value, so that order has no
            // effect.
            switch ((MediaTypeValueId) valueId)
            {
                // NONE (290) is the only id that yields Unspecified. Every unlisted id goes to
                // AutoSelect instead, so the two results must stay separate.
                case MediaTypeValueId.DMMEDIA_NONE:
                    return MediaTypeViewModel.MediaTypeValue.Unspecified;
                // Only STANDARD (1) maps to Plain. TRANSPARENCY (2) is handled separately, and
                // GLOSSY (3) takes the default.
                case MediaTypeValueId.DMMEDIA_STANDARD:
                    return MediaTypeViewModel.MediaTypeValue.Plain;
                case MediaTypeValueId.DMMEDIA_TRANSPARENCY:
                    return MediaTypeViewModel.MediaTypeValue.Transparency;
                case MediaTypeValueId.DMMEDIA_PREPRINTED:
                    return MediaTypeViewModel.MediaTypeValue.PrePrinted;
                case MediaTypeValueId.DMMEDIA_LABELS:
                    return MediaTypeViewModel.MediaTypeValue.Label;
                case MediaTypeValueId.DMMEDIA_BOND:
                    return MediaTypeViewModel.MediaTypeValue.Bond;
                case MediaTypeValueId.DMMEDIA_RECYCLED:
                    return MediaTypeViewModel.MediaTypeValue.Recycled;
                case MediaTypeValueId.DMMEDIA_VELLUM:
                    return MediaTypeViewModel.MediaTypeValue.Vellum;
                case MediaTypeValueId.DMMEDIA_ROUGH:
                    return MediaTypeViewModel.MediaTypeValue.Rough;
                case MediaTypeValueId.DMMEDIA_LETTERHEAD:
                    return MediaTypeViewModel.MediaTypeValue.Letterhead;
                case MediaTypeValueId.DMMEDIA_COLOR:
                    return MediaTypeViewModel.MediaTypeValue.Color;
                case MediaTypeValueId.DMMEDIA_PREPUNCHED:
                    return MediaTypeViewModel.MediaTypeValue.PrePunched;
                // Envelope ids become EnvelopePlain. No other envelope type is produced here.
                case MediaTypeValueId.DMMEDIA_ENVELOPE:
                    return MediaTypeViewModel.MediaTypeValue.EnvelopePlain;
                case MediaTypeValueId.DMMEDIA_CARDSTOCK:
                    return MediaTypeViewModel.MediaTypeValue.CardStock;
                case MediaTypeValueId.DMMEDIA_COATED:
                    return MediaTypeViewModel.MediaTypeValue.Coated;
                case MediaTypeValueId.DMMEDIA_THICK:
                    return MediaTypeViewModel.MediaTypeValue.Thick;
                case MediaTypeValueId.DMMEDIA_FINEPAPER:
                    return MediaTypeViewModel.MediaTypeValue.FinePaper;
                // CUSTOM1 to CUSTOM8 are the consecutive ids 266 to 273, matched one by one to
                // Custom1 to Custom8.
                case MediaTypeValueId.DMMEDIA_CUSTOM1:
                    return MediaTypeViewModel.MediaTypeValue.Custom1;
                case MediaTypeValueId.DMMEDIA_CUSTOM2:
                    return MediaTypeViewModel.MediaTypeValue.Custom2;
                case MediaTypeValueId.DMMEDIA_CUSTOM3:
                    return MediaTypeViewModel.MediaTypeValue.Custom3;
                case MediaTypeValueId.DMMEDIA_CUSTOM4:
                    return MediaTypeViewModel.MediaTypeValue.Custom4;
                case MediaTypeValueId.DMMEDIA_CUSTOM5:
                    return MediaTypeViewModel.MediaTypeValue.Custom5;
                case MediaTypeValueId.DMMEDIA_CUSTOM6:
                    return MediaTypeViewModel.MediaTypeValue.Custom6;
                case MediaTypeValueId.DMMEDIA_CUSTOM7:
                    return MediaTypeViewModel.MediaTypeValue.Custom7;
                case MediaTypeValueId.DMMEDIA_CUSTOM8:
                    return MediaTypeViewModel.MediaTypeValue.Custom8;
                // AutoSelect covers DMMEDIA_AUTO, GLOSSY, USER, UNKNOWN, 2NDSIDE and any id not
                // defined in the enum. An unexpected value never throws.
                default:
                    return MediaTypeViewModel.MediaTypeValue.AutoSelect;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mediaType">MD_MEDIA_TYPE.</param>
        public MediaType(MD_MEDIA_TYPE mediaType)
        {
            // Each flag is copied as the device reports it. This class does not cross-check them
            // against the media source.
            Value = MapValueIdToViewModelValue(mediaType.ValueID);
            IsSupportDuplex = mediaType.bDuplex;
            IsSupportStaple = mediaType.bStaple;
            // A C# enum cast keeps any numeric value, even one FoldValue does not define. Callers
            // comparing against named members must allow for unnamed values.
            SupportedFold = (FoldValue) mediaType.Fold;
            IsSupportPunch = mediaType.bPunch;
            // FoldZ is cast to its own FoldZValue type, while ZFold below reuses FoldValue. The
            // two casts must stay on their matching types.
            SupportedFoldZ = (FoldZValue) mediaType.FoldZ;
            IsSupportZStaple = mediaType.ZStaple;
            SupportedZPunch = mediaType.ZPunch;
            // This is the same unchecked cast as Fold, and it carries the same risk of values
            // outside FoldValue.
            SupportedZFold = (FoldValue) mediaType.ZFold;
        }
        /// <summary>
        /// This chains to the main constructor and then sets DisplayName. The single-argument
        /// constructor leaves DisplayName null.
        /// </summary>
        public MediaType(MD_MEDIA_TYPE mediaType, string displayName): this(mediaType)
        {
            // This runs after every capability field is set, so the name never affects the
            // mapping.
            DisplayName = displayName;
        }


        /// <summary>
        /// The media type value ID.
        /// </summary>
        protected enum MediaTypeValueId
        {
            /// <summary>
            /// Standard.
            /// </summary>
            DMMEDIA_STANDARD = 1,

            /// <summary>
            /// Transparency.
            /// </summary>
            DMMEDIA_TRANSPARENCY = 2,

            /// <summary>
            /// DMMEDIA_GLOSSY.
            /// </summary>
            DMMEDIA_GLOSSY = 3,

            /// <summary>
            /// User.
            /// </summary>
            DMMEDIA_USER = 256,

            /// <summary>
            /// Preprinted.
            /// </summary>
            DMMEDIA_PREPRINTED = 277,

            /// <summary>
            /// Labels.
            /// </summary>
            DMMEDIA_LABELS = 276,

            /// <summary>
            /// Bond.
            /// </summary>
            DMMEDIA_BOND = 257,

            /// <summary>
            /// Recycled.
            /// </summary>
            DMMEDIA_RECYCLED = 258,

            /// <summary>
            /// Vellum.
            /// </summary>
            DMMEDIA_VELLUM = 259,

            /// <summary>
            /// Rough.
            /// </summary>
            DMMEDIA_ROUGH = 260,

            /// <summary>
            /// Letterhead.
            /// </summary>
            DMMEDIA_LETTERHEAD = 261,

            /// <summary>
            /// Color.
            /// </summary>
            DMMEDIA_COLOR = 262,

            /// <summary>
            /// PrePunched.
            /// </summary>
            DMMEDIA_PREPUNCHED = 263,

            /// <summary>
            /// Envelope.
            /// </summary>
            DMMEDIA_ENVELOPE = 264,

            /// <summary>
            /// Heavy.
            /// </summary>
            DMMEDIA_CARDSTOCK = 265,

            /// <summary>
            /// Custom 1.
            /// </summary>
            DMMEDIA_CUSTOM1 = 266,

            /// <summary>
            /// Custom 2.
            /// </summary>
            DMMEDIA_CUSTOM2 = 267,

            /// <summary>
            /// Custom 3.
            /// </summary>
            DMMEDIA_CUSTOM3 = 268,

            /// <summary>
            /// Custom 4.
            /// </summary>
            DMMEDIA_CUSTOM4 = 269,

            /// <summary>
            /// Custom 5.
            /// </summary>
            DMMEDIA_CUSTOM5 = 270,

            /// <summary>
            /// Custom 6.
            /// </summary>
            DMMEDIA_CUSTOM6 = 271,

            /// <summary>
            /// Custom 7.
            /// </summary>
            DMMEDIA_CUSTOM7 = 272,

            /// <summary>
            /// Custom 8.
            /// </summary>
            DMMEDIA_CUSTOM8 = 273,

            /// <summary>
            /// Auto.
            /// </summary>
            DMMEDIA_AUTO = 284,

            /// <summary>
            /// Unknown.
            /// </summary>
            DMMEDIA_UNKNOWN = 285,

            /// <summary>
            /// Coated.
            /// </summary>
            DMMEDIA_COATED = 286,

            /// <summary>
            /// 2 Side.
            /// </summary>
            DMMEDIA_2NDSIDE = 287,

            /// <summary>
            /// Thick.
            /// </summary>
            DMMEDIA_THICK = 288,

            /// <summary>
            /// Fine paper.
            /// </summary>
            DMMEDIA_FINEPAPER = 289,

            /// <summary>
            /// None.
            /// </summary>
            DMMEDIA_NONE = 290
        }
    }
}
