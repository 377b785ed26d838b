/*
 * Four static entry points that apply a user's HSL or RGB colour settings in place to a pixel
 * buffer. The _Old pair hands the raw setting values, cast to float, straight to
 * ColorCorrection_Old. The other pair does three things: it creates a ColorCorrection, calls
 * SetModel with the vendor and group ids, and passes each setting through maprange from that
 * setting's own Min/Max bounds into the matching CCS range from Constants. Each call builds a
 * fresh corrector, so nothing is shared between calls.
 */
using Jalrovik.Driver.Core.Data;

namespace Jalrovik.Driver.Core.Modules.ColorCorrection {
	public class ColorCorrectionEntry {
		/// <summary>
		/// Hands the settings through unmapped, so they must already be in whatever scale
		/// ColorCorrection_Old expects.
		/// </summary>
		public static void ApplyHSLSetting_Old(byte[] pixels, int pixelCount, int pixelSize, HSLSettings hslSetting, int hueColorId) {
			ColorCorrection_Old colorCor = new ColorCorrection_Old();
			colorCor.AdjustHSL(pixels, pixelCount, pixelSize,
				(float)hslSetting.HueMaster, (float)hslSetting.RedLevel, (float)hslSetting.GreenLevel, (float)hslSetting.BlueLevel, (float)hslSetting.CyanLevel,
				(float)hslSetting.MagentaLevel, (float)hslSetting.YellowLevel, (float)hslSetting.Lightness, (float)hslSetting.Contrast, (float)hslSetting.Saturation,
				hueColorId);
		}

		public static void ApplyRGBLSetting_Old(byte[] pixels, int pixelCount, int pixelSize, RGBSettings rgbSetting) {
			ColorCorrection_Old colorCor = new ColorCorrection_Old();
			colorCor.AdjustRGBL(pixels, pixelCount, pixelSize, (float)rgbSetting.RedLevel, (float)rgbSetting.GreenLevel, (float)rgbSetting.BlueLevel);
		}

		/// <summary>
		/// SetModel runs before any maprange or adjust call on the same instance. The mapped
		/// lightness, contrast, saturation and hue values are then gathered into the CCS structures
		/// for one adjustLSH call.
		/// </summary>
		public static void ApplyHSLSetting(byte[] pixels, int pixelCount, int pixelSize, int vendorId, int groupId, HSLSettings hslSetting, int hueColorId) {
			ColorCorrection colorCor = new ColorCorrection();
			colorCor.SetModel(vendorId, groupId);
			CcsLightness lightness = new CcsLightness();
			int saturation = 0;
			CcsHue hue = new CcsHue();

			float mapTemp;

			mapTemp = (float)hslSetting.Lightness;
			// maprange leaves its result in mapTemp, which then gets +0.5 and an int cast. The
			// cast truncates toward zero, so a positive 42.5 becomes 43, but a negative -2.7
			// becomes -2.
			colorCor.maprange((float)hslSetting.LightnessMin, (float)hslSetting.LightnessMax, (float)Constants.CCS_LIGHTNESS_MIN, (float)Constants.CCS_LIGHTNESS_MAX, ref mapTemp);
			lightness.lightness = (int)(mapTemp + 0.5);

			mapTemp = (float)hslSetting.Contrast;
			// Contrast is mapped into the lightness range (CCS_LIGHTNESS_MIN..MAX), not a range of
			// its own.
			colorCor.maprange((float)hslSetting.ContrastMin, (float)hslSetting.ContrastMax, (float)Constants.CCS_LIGHTNESS_MIN, (float)Constants.CCS_LIGHTNESS_MAX, ref mapTemp);
			lightness.contrast = (int)(mapTemp + 0.5);

			mapTemp = (float)hslSetting.Saturation;
			colorCor.maprange((float)hslSetting.SaturationMin, (float)hslSetting.SaturationMax, (float)Constants.CCS_SATURATION_MIN, (float)Constants.CCS_SATURATION_MAX, ref mapTemp);
			saturation = (int)(mapTemp + 0.5);

			mapTemp = (float)hslSetting.HueMaster;
			colorCor.maprange((float)hslSetting.HueMasterMin, (float)hslSetting.HueMasterMax, (float)Constants.CCS_HUE_MIN, (float)Constants.CCS_HUE_MAX, ref mapTemp);
			hue.Angles[0] = (int)(mapTemp + 0.5);
			// The unrounded float is kept aside so that hue.angle can take the exact mapped value,
			// while Angles holds the rounded ints.
			float masterAngle = mapTemp;

			mapTemp = (float)hslSetting.RedLevel;
			colorCor.maprange((float)hslSetting.RedLevelMin, (float)hslSetting.RedLevelMax, (float)Constants.CCS_HUE_MIN, (float)Constants.CCS_HUE_MAX, ref mapTemp);
			hue.Angles[1] = (int)(mapTemp + 0.5);
			float redAngle = mapTemp;

			mapTemp = (float)hslSetting.GreenLevel;
			colorCor.maprange((float)hslSetting.GreenLevelMin, (float)hslSetting.GreenLevelMax, (float)Constants.CCS_HUE_MIN, (float)Constants.CCS_HUE_MAX, ref mapTemp);
			hue.Angles[2] = (int)(mapTemp + 0.5);
			float greenAngle = mapTemp;

			mapTemp = (float)hslSetting.BlueLevel;
			colorCor.maprange((float)hslSetting.BlueLevelMin, (float)hslSetting.BlueLevelMax, (float)Constants.CCS_HUE_MIN, (float)Constants.CCS_HUE_MAX, ref mapTemp);
			hue.Angles[3] = (int)(mapTemp + 0.5);
			float blueAngle = mapTemp;

			mapTemp = (float)hslSetting.CyanLevel;
			colorCor.maprange((float)hslSetting.CyanLevelMin, (float)hslSetting.CyanLevelMax, (float)Constants.CCS_HUE_MIN, (float)Constants.CCS_HUE_MAX, ref mapTemp);
			hue.Angles[4] = (int)(mapTemp + 0.5);
			float cyanAngle = mapTemp;

			mapTemp = (float)hslSetting.YellowLevel;
			colorCor.maprange((float)hslSetting.YellowLevelMin, (float)hslSetting.YellowLevelMax, (float)Constants.CCS_HUE_MIN, (float)Constants.CCS_HUE_MAX, ref mapTemp);
			// The slot order in Angles differs from the order of these blocks: yellow goes into
			// index 6 and magenta into index 5.
			hue.Angles[6] = (int)(mapTemp + 0.5);
			float yellowAngle = mapTemp;

			mapTemp = (float)hslSetting.MagentaLevel;
			colorCor.maprange((float)hslSetting.MagentaLevelMin, (float)hslSetting.MagentaLevelMax, (float)Constants.CCS_HUE_MIN, (float)Constants.CCS_HUE_MAX, ref mapTemp);
			hue.Angles[5] = (int)(mapTemp + 0.5);
			float magentaAngle = mapTemp;

			hue.id = hueColorId;

			// Picks the one float angle that matches hueColorId. Any id outside the six listed
			// colours, including the master id, falls back to the master angle.
			switch ((CCS_HUE_COLOR_ID)hueColorId) {
				case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_RED:
					hue.angle = redAngle;
					break;
				case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_GREEN:
					hue.angle = greenAngle;
					break;
				case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_BLUE:
					hue.angle = blueAngle;
					break;
				case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_CYAN:
					hue.angle = cyanAngle;
					break;
				case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_YELLOW:
					hue.angle = yellowAngle;
					break;
				case CCS_HUE_COLOR_ID.CCS_HUE_COLOR_MAGENTA:
					hue.angle = magentaAngle;
					break;
				default:
					hue.angle = masterAngle;
					break;
			}
			colorCor.adjustLSH(lightness, saturation, hue, pixelCount, pixels, pixelSize);
		}

		/// <summary>
		/// The red, green and blue levels are each mapped into the lightness range and stored as
		/// the three per-channel gamma values for adjustRGBL.
		/// </summary>
		public static void ApplyRGBLSetting(byte[] pixels, int pixelCount, int pixelSize, int vendorId, int groupId, RGBSettings rgbSetting) {
			ColorCorrection colorCor = new ColorCorrection();
			colorCor.SetModel(vendorId, groupId);

			float mapTemp;
			CcsRgbgamma rgbgamma = new CcsRgbgamma();

			mapTemp = (float)rgbSetting.RedLevel;
			colorCor.maprange((float)rgbSetting.RedLevelMin, (float)rgbSetting.RedLevelMax, (float)Constants.CCS_LIGHTNESS_MIN, (float)Constants.CCS_LIGHTNESS_MAX, ref mapTemp);
			rgbgamma.rgamma = (int)(mapTemp + 0.5);

			mapTemp = (float)rgbSetting.GreenLevel;
			colorCor.maprange((float)rgbSetting.GreenLevelMin, (float)rgbSetting.GreenLevelMax, (float)Constants.CCS_LIGHTNESS_MIN, (float)Constants.CCS_LIGHTNESS_MAX, ref mapTemp);
			rgbgamma.ggamma = (int)(mapTemp + 0.5);

			mapTemp = (float)rgbSetting.BlueLevel;
			colorCor.maprange((float)rgbSetting.BlueLevelMin, (float)rgbSetting.BlueLevelMax, (float)Constants.CCS_LIGHTNESS_MIN, (float)Constants.CCS_LIGHTNESS_MAX, ref mapTemp);
			rgbgamma.bgamma = (int)(mapTemp + 0.5);

			colorCor.adjustRGBL(rgbgamma, pixelCount, pixels, pixelSize);
		}
	}
}
