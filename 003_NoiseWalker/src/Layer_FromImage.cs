using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NoiseWalker
{	public class Layer_FromImage : Layer
	{	// Algorithm: Have a point of offset and fix the position of an image.
		// How strong should an image be?

		public enum enumFileAccessStyle
		{	BitmapVariable,
			LockBitmapMarshalCopy
		}

		public enum enumWallStyle
		{	RGBModMinMax,
			Grey16Mod,
			Grey8Mod
		}

		Bitmap imgShift;
		Bitmap imgDark;
		Bitmap imgLight;

		LockBitmap oImgLockShift;
		LockBitmap oImgLockDark;
		LockBitmap oImgLockLight;

		public Int32 iTop = 0;    // Y of top left corner in world space
		public Int32 iLeft = 0;   // X of top left corner in world space
		public Double fStretchRatioX = 1.0; // 1.0 is base ratio, 2.0 is 2x stretched
		public Double fStretchRatioY = 1.0;	// not sure how to set a min - and yet.
		public Double dRedPercent = 1.0;  // Seemingly pointless but core of how folks encode their walls.
		public String sImageFile = String.Empty;
		public String sImageFileDark = String.Empty;
		public String sImageFileLight = String.Empty;	// Hm, In the case of someone PLACING this behind another wall, 
		// they don't want their "safe" area to break down... plus make the workings more obvious, add Light & Dark files
		public enumFileAccessStyle eFileAccess = enumFileAccessStyle.LockBitmapMarshalCopy;
		public enumWallStyle eWallStyle = enumWallStyle.RGBModMinMax;

		private Boolean isBadImage = false;

		private Double fMultiplierX = 1.0;
		private Double fMultiplierY = 1.0;
		private Double dRedDivisor = 1.0;
		private Double dRedHalf = 0.5;

		public Layer_FromImage() {
			deleRender = new DelegateRender(Render);
		}

		public override void ReadSetting(JObject oJObject) {
			String strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iTop|Top");
			if (strValue.Length > 0) iTop = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iLeft|Left");
			if (strValue.Length > 0) iLeft = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "fStretchRatioX|RatioX|StrethcRatioX");
			if (strValue.Length > 0) fStretchRatioX = Utility.GetObjectDoubleValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "fStretchRatioY|RatioY|StretchRatioY");
			if (strValue.Length > 0) fStretchRatioY = Utility.GetObjectDoubleValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "dRedPercent|RedPercent|ShiftScale|dShiftScale");
			if (strValue.Length > 0) dRedPercent = Utility.GetObjectDoubleValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "sImageFile|ImageFile|sImageFileShift|ImageFileShift");
			if (strValue.Length > 0) sImageFile = Utility.GetObjectStringValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "sImageFileDark|ImageFileDark");
			if (strValue.Length > 0) sImageFileDark = Utility.GetObjectStringValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "sImageFileLight|ImageFileLight");
			if (strValue.Length > 0) sImageFileLight = Utility.GetObjectStringValue(strValue);
			// Unrecognised access or wall style text leaves the current setting unchanged.
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "enumFileAccess|FileAccess|Access");
			if (strValue.Length > 0) {
				switch (strValue.ToLower()) {
					case "bitmapvariable": {
						eFileAccess = enumFileAccessStyle.BitmapVariable;
					} break;
					case "lockbitmapmarshalcopy": {
						eFileAccess = enumFileAccessStyle.LockBitmapMarshalCopy;
					} break;
				}
			}
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "enumWallStyle|WallStyle|Walls|Wall");
			if (strValue.Length > 0) {
				switch(strValue.ToLower()) {
					case "rgbmodminmax": {
						eWallStyle = enumWallStyle.RGBModMinMax;
					} break;
					case "grey16mod": {
						eWallStyle = enumWallStyle.Grey16Mod;
					} break;
					case "grey8mod": {
						eWallStyle = enumWallStyle.Grey8Mod;
					} break;
				}
			}
		}

		/// <summary>
		/// Always writes the first key name of each alias list. Dark and light paths are left out
		/// when empty, so ReadSetting keeps their empty defaults.
		/// </summary>
		public override JObject ExportSetting() {
			JObject oReturn = new JObject();
			oReturn.Add("name", "layer_fromimage");
			oReturn.Add("iTop", iTop);
			oReturn.Add("iLeft", iLeft);
			oReturn.Add("fStretchRatioX", fStretchRatioX);
			oReturn.Add("fStretchRatioY", fStretchRatioY);
			oReturn.Add("dRedPercent", dRedPercent);
			oReturn.Add("sImageFile", sImageFile);
			if (sImageFileDark.Length > 0) oReturn.Add("sImageFileDark", sImageFileDark);
			if (sImageFileLight.Length > 0) oReturn.Add("sImageFileLight", sImageFileLight);
			switch (eFileAccess) {
				case enumFileAccessStyle.BitmapVariable: {
					oReturn.Add("enumFileAccess", "bitmapvariable");
				} break;
				case enumFileAccessStyle.LockBitmapMarshalCopy: {
					oReturn.Add("enumFileAccess", "lockbitmapmarshalcopy");
				} break;
			}
			switch (eWallStyle) {
				case enumWallStyle.RGBModMinMax: {
					oReturn.Add("enumWallStyle", "rgbmodminmax");
				} break;
				case enumWallStyle.Grey8Mod: {
					oReturn.Add("enumWallStyle", "grey8mod");
				} break;
				case enumWallStyle.Grey16Mod: {
					oReturn.Add("enumWallStyle", "grey16mod");
				} break;
			}
			return oReturn;
		}

		/// <summary>
		/// Only an empty shift path counts as a bad image. It returns before the multipliers and
		/// red divisor are set, so they keep their 1.0 defaults.
		/// </summary>
		public override void Prepare() {
			if (sImageFile.Trim().Length == 0) {
				isBadImage = true;
				return;
			}
			// A file that fails to load is left null, and Render then reads every pixel of it as
			// transparent black.
			try {
				imgShift = new Bitmap(sImageFile);
			}
			catch {
				imgShift = null;
			}
			try {
				imgDark = new Bitmap(sImageFileDark);
			}
			catch {
				imgDark = null;
			}
			try {
				imgLight = new Bitmap(sImageFileLight);
			}
			catch {
				imgLight = null;
			}
			// Stretch ratio 2.0 gives multiplier 0.5, so world offset 10 reads image pixel 5. The
			// ratios must be non-zero.
			fMultiplierX = 1.0 / fStretchRatioX;
			fMultiplierY = 1.0 / fStretchRatioY;
			// Both work out to 127 * dRedPercent / 255. With dRedPercent 1.0 that is about 0.498.
			dRedDivisor = (127.0) / ((255.0) / dRedPercent);
			dRedHalf = (127 * dRedPercent) / 255f;
			if (eFileAccess == enumFileAccessStyle.BitmapVariable) {
				// Nothing. This is the "trust me I'm fast" level; Dismiss releases the images.
			}
			// In this mode the bits stay locked from here until Dismiss, and Render reads only
			// through the lock objects.
			if (eFileAccess == enumFileAccessStyle.LockBitmapMarshalCopy) {
				if (imgShift != null) {
					oImgLockShift = new LockBitmap(imgShift);
					oImgLockShift.LockBits();
				}
				if (imgDark != null) {
					oImgLockDark = new LockBitmap(imgDark);
					oImgLockDark.LockBits();
				}
				if (imgLight != null) {
					oImgLockLight = new LockBitmap(imgLight);
					oImgLockLight.LockBits();
				}
			}
		}

		public RenderResponse Render(RenderPoint oPoint) {
			Int32 offsetX = oPoint.iX - iLeft; // x
			Int32 offsetY = oPoint.iY - iTop; // y

			// Check for image bounds
			if (offsetX < 0 || offsetY < 0) return new RenderResponse(false);
			// no need to check for end of image

			if (fMultiplierX != 1.0) offsetX = Utility.MathRoundToInt(offsetX * fMultiplierX);
			// Scaling runs after the sign check, so the scaled offsets are never negative.
			if (fMultiplierY != 1.0) offsetY = Utility.MathRoundToInt(offsetY * fMultiplierY);
			Color pix = new Color();
			Color oDark = new Color();
			Color oLight = new Color();
			switch (eFileAccess) {
				case enumFileAccessStyle.BitmapVariable: {
					// this is Dumb, and given how shitty the WinForms profiler is on the more CPU intensive methods... imbedding into source may be necessary?
					// oh my gosh... this ... is even slower than the profiler says. My keyboard is freezing?? Hilarious, and yet, happens to be windows.
					// Apparently Microsoft never intended this to be fast? WTF?
					// Using a lockbitmap, I sped it up a factor of like... 300.

					// sigh... check for off the edge of an image. It'll break otherwise.
					if (imgShift != null && offsetX < imgShift.Width && offsetY < imgShift.Height)
						pix = imgShift.GetPixel(offsetX, offsetY);
					else pix = Color.FromArgb(0, 0, 0, 0);
					if (imgDark != null && offsetX < imgDark.Width && offsetY < imgDark.Height)
						oDark = imgDark.GetPixel(offsetX, offsetY);
					else oDark = Color.FromArgb(0, 0, 0, 0);
					if (imgLight != null && offsetX < imgLight.Width && offsetY < imgLight.Height)
						oLight = imgLight.GetPixel(offsetX, offsetY);
					else oLight = Color.FromArgb(0, 0, 0, 0);
				} break;
				case enumFileAccessStyle.LockBitmapMarshalCopy: {
					pix = (oImgLockShift != null) ? oImgLockShift.GetPixel(offsetX, offsetY) : Color.FromArgb(0, 0, 0, 0);
					oDark = (oImgLockDark != null) ? oImgLockDark.GetPixel(offsetX, offsetY) : Color.FromArgb(0, 0, 0, 0);
					oLight = (oImgLockLight != null) ? oImgLockLight.GetPixel(offsetX, offsetY) : Color.FromArgb(0, 0, 0, 0);
				} break;
			}
			switch (eWallStyle) {
				case enumWallStyle.RGBModMinMax: {
					Int32 iResult = oPoint.iValue;
					// Red 0 and 128 leave the value alone. So a transparent black pixel (no image)
					// passes the value through, bounded to 0..255.
					if (pix.R != 128 && pix.R != 0) {
						// Example with dRedPercent 1.0: R 129 gives 1 / 0.498 + 1, about 3,
						// tripling the value. R 127 gives about -1, and any R below 128 makes the
						// factor negative before the clamp.
						Double fSubtractForMin = (pix.R - 128) / dRedDivisor + 1;
						iResult = Utility.MathRoundToInt(iResult * fSubtractForMin);
					}
					// This is 255 - B, the upper bound: blue 0 allows up to 255, and blue 255 caps
					// at 0. Green gives the lower bound directly.
					Int32 dAddForMaxValue = (Int32)Math.Round(((255 - (double)pix.B) / 255) * 255);
					Int32 dRequiredFromGreenScale;
					if (pix.G == 255)
						dRequiredFromGreenScale = 255;
					else
						dRequiredFromGreenScale = (Int32)Math.Round(((double)pix.G / 255) * 255);
					iResult = Utility.MathClamp(iResult, dRequiredFromGreenScale, dAddForMaxValue);
					return new RenderResponse(iResult);
				}

				case enumWallStyle.Grey16Mod:
				case enumWallStyle.Grey8Mod: {
					Shift oFinal = new Shift();
					oFinal.dAlpha = 1.0;
					// The grey styles work on a 0 to 1 scale, so value 255 becomes 1.0.
					oFinal.dTarget = (Double)oPoint.iValue / 255.0;

					// Order matters. The shift mask is blended first, then the dark mask as a
					// floor, then the light mask as a ceiling, so the light mask has the last
					// word.
					Shift fmFile = BrightnessToAllowed(oFinal.dTarget, pix, FilterAllows.Any);
					Shift fmDark = BrightnessToAllowed(oFinal.dTarget, oDark, FilterAllows.Darken);
					Shift fmLight = BrightnessToAllowed(oFinal.dTarget, oLight, FilterAllows.Lighten);

					oFinal = this.BrightnessBlend(oFinal, fmFile, fmDark, fmLight);
					// Brightness added: fAdd as light up, fMax as light down. Targetted at .4f average.
					Int32 iFinalRender = Utility.MathRoundToInt(oFinal.dTarget * 255);
					return new RenderResponse(iFinalRender);
				}
			}
			// Any wall style not handled above gives a response with no value.
			return new RenderResponse(false);
		}

		public override void Dismiss() {
			if (isBadImage) return;
			if (eFileAccess == enumFileAccessStyle.BitmapVariable) {
				// Nothing
			}
			if (eFileAccess == enumFileAccessStyle.LockBitmapMarshalCopy) {
				if (oImgLockShift != null) oImgLockShift.UnlockBits();
				if (oImgLockDark != null) oImgLockDark.UnlockBits();
				if (oImgLockLight != null) oImgLockLight.UnlockBits();
			}
			// The images are released here, so their files are no longer held; Prepare loads them again.
			if (imgShift != null) imgShift.Dispose();
			if (imgDark != null) imgDark.Dispose();
			if (imgLight != null) imgLight.Dispose();
		}

		public override void AnimationFrameStep(Int32 iFrame) {

		}

		/// <summary>
		/// Alpha sets how far the target may move from dCurrent. Alpha 0 pins it to dCurrent, and
		/// alpha 1 allows a full step either way. Example: current 0.5 and A 128 give alpha about
		/// 0.5 and a range of about 0 to 1.
		/// </summary>
		private Shift BrightnessToAllowed(Double dCurrent, Color oColor, FilterAllows eAllows) {
			Shift oReturn = new Shift();
			oReturn.dAlpha = (Double)oColor.A / 255.0;
			oReturn.dMax = dCurrent + oReturn.dAlpha;
			oReturn.dMin = dCurrent - oReturn.dAlpha;
			switch (eAllows) {
				case FilterAllows.Any: {
					// Brightness 0 shifts by +1, brightness 1 by -1, and 0.5 leaves it unchanged.
					oReturn.dShift = 1.0 - ((Double)oColor.GetBrightness() * 2.0);
					oReturn.dTarget = dCurrent + oReturn.dShift;
				} break;
				case FilterAllows.Darken: {
					// Darken and lighten both invert the mask: a black pixel targets 1.0 and a
					// white one 0.0.
					oReturn.dTarget = (1.0f - oColor.GetBrightness());
				} break;
				case FilterAllows.Lighten: {
					oReturn.dTarget = (1.0f - oColor.GetBrightness());
				} break;
			}
			oReturn.dTarget = oReturn.MathClamp();
			return oReturn;
		}

		/// <summary>
		/// Each step moves oBase toward a mask target by that mask's alpha fraction, changing oBase
		/// in place. The dark mask only raises and the light mask only lowers. Example: base 0.2,
		/// dark target 0.6 and alpha 0.5 give 0.4.
		/// </summary>
		private Shift BrightnessBlend(Shift oBase, Shift oShift, Shift oDark, Shift oLight) {

			if (oBase.dTarget > oShift.dTarget && oShift.dAlpha > 0.0) {
				oBase.dTarget = oBase.dTarget - ((oBase.dTarget - oShift.dTarget) * oShift.dAlpha);
			}
			else if (oBase.dTarget < oShift.dTarget && oShift.dAlpha > 0.0) {
				oBase.dTarget = oBase.dTarget + ((oShift.dTarget - oBase.dTarget) * oShift.dAlpha);
			}

			// this is what should be happening...
			// for light, every increased shift decreases this, makes it less bright
			// for darken, every decreases shift increases this, makes it more bright
			// darken to 60, means that we want to appear no lower than 60%, and should have a working alpha;

			if (oBase.dTarget < oDark.dTarget && oDark.dAlpha > 0.0) {
				oBase.dTarget = oBase.dTarget + ((oDark.dTarget - oBase.dTarget) * oDark.dAlpha); // add 
			}

			if (oBase.dTarget > oLight.dTarget && oLight.dAlpha > 0.0) {
				oBase.dTarget = oBase.dTarget - ((oBase.dTarget - oLight.dTarget) * oLight.dAlpha);
			}
			return oBase;
		}
	}

	/// <summary>
	/// Target brightness on a 0 to 1 scale, with its allowed range and blend weight. MathClamp
	/// returns the bounded target without storing it.
	/// </summary>
	public class Shift
	{	public Double dMax = 1.0;
		public Double dMin = 0.0;
		public Double dTarget = 0.0;
		public Double dAlpha = 0.0;
		public Double dShift = 0.0;

		public Double MathClamp() { return Utility.MathClamp(dTarget, dMin, dMax); }
	}
}
