/*
 * Renders one constant value everywhere, 255 unless settings say otherwise. Step functions read
 * from and written to JSON can animate that value per frame.
 */
using System;
using Newtonsoft.Json.Linq;
using UtilityAki;

namespace NoiseWalker
{
	public class Layer_Solid : Layer
	{
		public Int32 iValue { get; set; }

		public Layer_Solid() {
			deleRender = new DelegateRender(Render);
			iValue = 255;
		}

		public override void ReadSetting(JObject oJObject) {
			String strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iValue|Value|iSolid|Solid");
			if (strValue.Length > 0) iValue = Utility.Setting_WallWordsToValue(strValue);
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "StepFunction");
			// StepFunction is parsed as a JSON array and replaces the current step list.
			if (strValue.Length > 0) {
				JArray jaSettings = JSONAki.JSONParseJArray(strValue);
				oaStepFunction = StepFunction.ReadSettings(jaSettings);
			}
		}

		public override JObject ExportSetting() {
			JObject oReturn = new JObject();
			oReturn.Add("name", "layer_solid");
			oReturn.Add("iValue", iValue);
			// The step list is written only when it has entries, so an unanimated layer exports
			// just its name and value.
			if (oaStepFunction.Count > 0) oReturn.Add("StepFunction", StepFunction.ExportSettings(oaStepFunction));
			return oReturn;
		}

		private RenderResponse Render(RenderPoint oPoint) {
			return new RenderResponse(iValue);
		}

		public override void Prepare() {

		}

		public override void Dismiss() { }

		public override void AnimationFrameStep(Int32 iFrame) {
			//Step through self vars. 
			foreach (StepFunction oFunction in oaStepFunction) {
				// Only "iValue" can be stepped, and any other name throws. Several iValue steps
				// run in list order, each seeing the previous result, and the result is not
				// clamped.
				switch (oFunction.sVariableName) {
					case "iValue":
						iValue = MathAki.RoundToInt(oFunction.Step(iFrame, iValue));
						break;
					default:
						throw (new Exception("Layer_Solid:AnimationFrameStep was asked to Step an unknown value type."));
				}
			}
		}
	}
}
