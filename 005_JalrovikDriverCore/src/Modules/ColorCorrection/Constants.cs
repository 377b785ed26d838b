/// @file
/// @brief ダイアログ内で使用する定数定義。

namespace Jalrovik.Driver.Core.Modules.ColorCorrection {
	/// @brief  システム全体で使用する定数定義。
	internal class Constants {
		/// @brief 赤色の端の色ID。
		public const int ID_RED = 0;
		/// @brief 黄色の端の色ID。
		public const int ID_YELLOW = 1;
		/// @brief 緑色の端の色ID。
		public const int ID_GREEN = 2;
		/// @brief 水色（シアンブルー）の端の色ID。
		public const int ID_CYAN = 3;
		/// @brief 青色の端の色ID。
		public const int ID_BLUE = 4;
		/// @brief 赤紫色の端の色ID。
		public const int ID_MAGENTA = 5;
		/// @brief 明度の最大設定値。
		public const int MAX_BRIGHTNESS = 10;
		/// @brief 明度の最小設定値。
		public const int MIN_BRIGHTNESS = -10;
		/// @brief コントラストの最大設定値。
		public const int MAX_CONTRAST = 10;
		/// @brief コントラストの最小設定値。
		public const int MIN_CONTRAST = -10;
		/// @brief 彩度の最大設定値。
		public const int MAX_SATURATION = 10;
		/// @brief 彩度の最小設定値。
		public const int MIN_SATURATION = -10;
		/// @brief スピンコントロールの調整倍率値。
		public const int SPIN_FACTOR = 100;
		/// @brief h,l,s の３色調整タイプの ID。
		public const int HLS_CORRECT_TYPE = 1;
		/// @brief R,G,Bの３色調整タイプの ID。
		public const int RGB_CORRECT_TYPE = 2;
		/// @brief 有効指定。
		public const bool ACTIVE = true;
		/// @brief 無効指定。
		public const bool DEACTIVE = false;
		/// @brief 色相パラメータの最大値。
		public const double Max_H_Value = 6.0;
		/// @brief 輝度パラメータの最大値。
		public const double Max_L_Value = 1.0;
		/// @brief 彩度パラメータの最大値。
		public const double Max_S_Value = 1.0;
		/// @brief RGB パラメータの最大値。
		public const double Max_RGB_Value = 1.0;
		/// @brief 正常終了を表す定数。
		public const int No_Error = 0;
		/// @brief 入力パラメータ異常を表す定数。
		public const int Illegal_Value = -1;
		/// @brief メモリ不足を表す定数。
		public const int Memory_Error = -2;
		/// @brief 角度パラメータの最大値。
		public const int Max_Angle = 180;
		/// @brief 角度パラメータの最小値。
		public const int Min_Angle = -180;
		/// @brief レベルパラメータの最大値。
		public const int Max_Level = 10;
		/// @brief レベルパラメータの最小値。
		public const int Min_Level = -10;
		/// @brief LUT の座標数。
		public const int Table_Element = 5;
		/// @brief レベルの有効度。
		public const double Scale_Level = 0.0;
		/// @brief 角度の有効度。
		public const double Scale_Angle = (1.0 / 60.0);
		/// @brief 色相の HLS パラメータのインデックス。
		public const int HUE = 0;
		/// @brief BCC の HLS パラメータのインデックス。
		public const int BCC = 1;
		/// @brief保存。
		public const int SAVE = 1;
		/// @brief ロード。
		public const int LOAD = 0;
		/// @brief コントロール幅。
		public const double DEFAULT_COLOEWIDTH = 48.6667;
		/// @brief ダイアログの終了コード OK。
		public const int EXIT_OK = 1;
		/// @brief ダイアログの終了コード CANCEL。
		public const int EXIT_CANCEL = 0;

		// for ccs_hls
		public const int CCS_LIGHTNESS_MIN = (-100);
		/// <summary>
		/// This range is shared by lightness, contrast and the RGB levels in ColorCorrectionEntry.
		/// </summary>
		public const int CCS_LIGHTNESS_MAX = (100);
		/// <summary>
		/// The sentinel sits one below the range, at -100 - 1 = -101, so no valid value can equal
		/// it.
		/// </summary>
		public const int CCS_LIGHTNESS_INVALID = (CCS_LIGHTNESS_MIN - 1);

		public const int CCS_SATURATION_MIN = (-100);
		public const int CCS_SATURATION_MAX = (100);
		/// <summary>
		/// The same rule applies here: -101 lies just outside -100 to 100.
		/// </summary>
		public const int CCS_SATURATION_INVALID = (CCS_SATURATION_MIN - 1);

		public const int CCS_HUE_MIN = 0;
		/// <summary>
		/// 360 points the same way as RED at 0.
		/// </summary>
		public const int CCS_HUE_MAX = 360;
		/// <summary>
		/// -1 lies below CCS_HUE_MIN of 0, so it never matches a valid angle.
		/// </summary>
		public const int CCS_HUE_INVALID = (-1);

		/// <summary>
		/// Each hue equals the matching ID_ constant times HUESTEP. For example, ID_CYAN 3 × 60 =
		/// CYAN 180, and ID_MAGENTA 5 × 60 = 300.
		/// </summary>
		public const int RED = 0;
		public const int YELLOW = 60;
		public const int GREEN = 120;
		public const int CYAN = 180;
		public const int BLUE = 240;
		public const int MAGENTA = 300;

		/// <summary>
		/// The circle splits into 360 / 60 = 6 steps. This agrees with Max_H_Value 6.0 and
		/// Scale_Angle 1/60, since 360 × 1/60 = 6.
		/// </summary>
		public const int HUESTEP = 60;

		public const double SMALL_NUMBER = (1E-6);
	}
}
