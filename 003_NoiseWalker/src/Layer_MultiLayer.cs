/*
 * Groups child layers into one layer. Settings load the list through Core, and rendering,
 * preparation, dismissal and frame steps are passed to each child in list order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Newtonsoft.Json.Linq;

namespace NoiseWalker
{
	public class Layer_MultiLayer : Layer
	{
		public List<Layer> oaLayer = new List<Layer>();

		public StringBuilder sbDebugInfo = new StringBuilder();

		private List<Stopwatch> oaWatch = new List<Stopwatch>();

		public Layer_MultiLayer() {
			deleRender = new DelegateRender(Render);
		}

		/// <summary>
		/// Replaces the whole list rather than appending to it.
		/// </summary>
		public override void ReadSetting(JObject oJObject) {
			//This is going to loop back into layers, so incoming layers can have default of seed of our own!
			oaLayer = Core.LayersFromJSON(oJObject);
		}

		/// <summary>
		/// Each child is exported through Core.ExportLayer into a "Layers" array.
		/// </summary>
		public override JObject ExportSetting() {
			JObject oReturn = new JObject();
			JArray oLayers = new JArray();
			oReturn.Add("name", "layer_multilayer");
			foreach (Layer oLayer in oaLayer) {
				oLayers.Add(Core.ExportLayer(oLayer));
			}
			oReturn.Add("Layers", oLayers);
			return oReturn;
		}

		public override void Prepare() {
			foreach (Layer oLayer in oaLayer) {
				oLayer.Prepare();
			}
		}

		/// <summary>
		/// Child responses are discarded, so the result comes from oPoint's state after every child
		/// has run: transparent if flagged, otherwise its iValue.
		/// </summary>
		private RenderResponse Render(RenderPoint oPoint) {
			{
				foreach (Layer oLayer in oaLayer) {
					oLayer.Render(oPoint);
				}
			}

			if (oPoint.isTransparent) return new RenderResponse(true);

			return new RenderResponse(oPoint.iValue);
		}

		public override void Dismiss() {
			foreach (Layer oLayer in oaLayer)
				oLayer.Dismiss();
		}

		public override void AnimationFrameStep(Int32 iFrame) {
			foreach (Layer oLayer in oaLayer)
				oLayer.AnimationFrameStep(iFrame);
		}
	}
}
