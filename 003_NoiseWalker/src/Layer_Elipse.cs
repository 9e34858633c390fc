/*
 * Renders an ellipse-shaped value field. Each point is shifted by the centre offset, and its long
 * axis is squeezed so the ellipse becomes a circle the size of the short side. The point's
 * distance from the centre then picks the inside value, the outside value or a linear blend across
 * a gradient band. The bound-box setters keep the squeeze ratios current, and settings are read
 * from and written to JSON under matching keys.
 */
using System;
using Newtonsoft.Json.Linq;

namespace NoiseWalker
{
	public class Layer_Elipse : Layer
	{
		/// <summary>
		/// Width and height are floored at 1 so the ratio divisions in BoundBoxChanged never divide
		/// by zero, and each change recomputes the ratios at once.
		/// </summary>
		public Int32 iElipseHalfWidth {
			get { return _iHalfWidth; }
			set { 
				_iHalfWidth = Math.Max(1, value);
				BoundBoxChanged();
			}
		}
		public Int32 iElipseHalfHeight {
			get { return _iHalfHeight; }
			set { 
				_iHalfHeight = Math.Max(1, value);
				BoundBoxChanged();
			}
		}

		/// <summary>
		/// Both band widths are floored at 1, because the gradient width divides dDistance in
		/// Render.
		/// </summary>
		public Int32 iShortSideSolidWidthPx {
			get { return _iShortSideSolidWidthPx; }
			set { _iShortSideSolidWidthPx = Math.Max(value, 1); }
		}
		public Int32 iShortSideGradiantWidthPx {
			get { return _iShortSideGradiantWidthPx; }
			set { _iShortSideGradiantWidthPx = Math.Max(value, 1); }
		}

		/// <summary>
		/// These are plain fields with no clamping; Render adds them to the point, so positive
		/// values move the centre toward negative coordinates.
		/// </summary>
		public Int32 iCenterX = 10;
		public Int32 iCenterY = -10;

		/// <summary>
		/// Both values are clamped to 0..255, so every blend in Render stays in that range.
		/// </summary>
		public Int32 iInsideValue {
			get { return _iInsideValue; }
			set { _iInsideValue = Utility.MathClamp(value, 0, 255); }
		}
		public Int32 iOutsideValue {
			get { return _iOutsideValue; }
			set { _iOutsideValue = Utility.MathClamp(value, 0, 255); }
		}
		


		/// <summary>
		/// Render is private and is reached only through the deleRender delegate bound here.
		/// </summary>
		public Layer_Elipse() {
			deleRender = new DelegateRender(Render);
		}

		/// <summary>
		/// Each key lists its accepted spellings separated by '|'. An empty result leaves the
		/// current value, and assigning through the properties applies their clamps and ratio
		/// updates.
		/// </summary>
		public override void ReadSetting(JObject oJObject) {
			String strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iElipseHalfWidth|ElipseHalfWidth");
			if (strValue.Length > 0) iElipseHalfWidth = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iElipseHalfHeight|ElipseHalfHeight");
			if (strValue.Length > 0) iElipseHalfHeight = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iShortSideSolidWidthPx|ShortSideSolidWidthPx");
			if (strValue.Length > 0) iShortSideSolidWidthPx = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iShortSideGradiantWidthPx|ShortSideGradiantWidthPx");
			if (strValue.Length > 0) iShortSideGradiantWidthPx = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iCenterX|CenterX");
			if (strValue.Length > 0) iCenterX = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iCenterY|CenterY");
			if (strValue.Length > 0) iCenterY = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iInsideValue|InsideValue");
			if (strValue.Length > 0) iInsideValue = Utility.GetObjectIntValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iOutsideValue|OutsideValue");
			if (strValue.Length > 0) iOutsideValue = Utility.GetObjectIntValue(strValue);
		}

		/// <summary>
		/// Writes the first spelling of each key, so ReadSetting accepts this output unchanged.
		/// </summary>
		public override JObject ExportSetting() {
			JObject oReturn = new JObject();
			oReturn.Add("name", "layer_elipse");
			oReturn.Add("iElipseHalfWidth", iElipseHalfWidth);
			oReturn.Add("iElipseHalfHeight", iElipseHalfHeight);
			oReturn.Add("iShortSideSolidWidthPx", iShortSideSolidWidthPx);
			oReturn.Add("iShortSideGradiantWidthPx", iShortSideGradiantWidthPx);
			oReturn.Add("iCenterX", iCenterX);
			oReturn.Add("iCenterY", iCenterY);
			oReturn.Add("iInsideValue", iInsideValue);
			oReturn.Add("iOutsideValue", iOutsideValue);
			return oReturn;
		}

		private RenderResponse Render(RenderPoint oPoint) {
			// The point at (-iCenterX, -iCenterY) maps to the centre. Only the long axis is scaled,
			// by short side over long side: half width 200 and half height 100 scale x by 0.5
			// and y by 1.
			Int32 x = Utility.MathRoundToInt((oPoint.iX + iCenterX) * _fHeightRatio);
			Int32 y = Utility.MathRoundToInt((oPoint.iY + iCenterY) * _fWidthRatio);

			// This is the distance from the centre minus the solid radius. With solid 128 and
			// gradient 128, a scaled distance of 160 gives 32 and a ratio of 0.25, so the value is
			// 0.25*outside + 0.75*inside, which is 64 for outside 255 and inside 0.
			Double dDistance = Math.Sqrt(Math.Pow(Math.Abs(x), 2) + Math.Pow(Math.Abs(y), 2)) - _iShortSideSolidWidthPx;
			
			if (dDistance <= 0.0) return new RenderResponse(_iInsideValue);
			if (dDistance > _iShortSideGradiantWidthPx) return new RenderResponse(_iOutsideValue);
			
			Double fFallOffRatio = dDistance / _iShortSideGradiantWidthPx;
			return new RenderResponse(Utility.MathRoundToInt((fFallOffRatio * _iOutsideValue) + ((1.0 - fFallOffRatio) * _iInsideValue)));
		}

		/// <summary>
		/// There are no resources or animation to set up, release or step.
		/// </summary>
		public override void Prepare() {

		}

		public override void Dismiss() { }

		public override void AnimationFrameStep(Int32 iFrame) {

		}

		/// <summary>
		/// Each ratio is capped at 1, so only the longer axis is scaled down; with equal sides both
		/// stay 1.0, matching the field defaults.
		/// </summary>
		private void BoundBoxChanged() {
			_fWidthRatio = Math.Min(1.0, (Double)_iHalfWidth / _iHalfHeight);
			_fHeightRatio = Math.Min(1.0, (Double)_iHalfHeight / _iHalfWidth);
			_iGreaterSide = Math.Max(_iHalfWidth, _iHalfHeight);
		}

		private Int32 _iHalfWidth = 256;
		private Int32 _iHalfHeight = 256;
		private Double _fWidthRatio = 1.0;
		private Double _fHeightRatio = 1.0;
		private Int32 _iGreaterSide = 256;
		private Int32 _iInsideValue = 0;
		private Int32 _iOutsideValue = 255;

		private Int32 _iShortSideSolidWidthPx = 128;
		private Int32 _iShortSideGradiantWidthPx = 128;
	}
}
