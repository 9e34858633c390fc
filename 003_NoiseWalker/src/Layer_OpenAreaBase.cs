using System;
using System.Drawing;
using Newtonsoft.Json.Linq;
using System.Drawing.Drawing2D;

namespace NoiseWalker
{	public class Layer_OpenAreaBase : Layer
	{	// All of settings like 'border' should go into multilayer or their own wall function layers.
		// This layer must be avoided. It cannot be rendered. If removed, surface level should still render.
		// Also, this algorithm is optimized for edge values, or power of 2 caligned threshold exactly.
		public Int32 iAir = 0x00; // very close to the same as seams. Lava the same as white, etc.
		public Int32 iSeed = 0;

		private Image img;
		private Random rng;

		public Layer_OpenAreaBase() { 
			deleRender = new DelegateRender(Render);
		}

		public override void ReadSetting(JObject oJObject) {
			String strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iAir|Air");
			if (strValue.Length > 0) iAir = Utility.Setting_WallWordsToValue(strValue);
			// Seed precedence is an explicit seed, then a fresh one from Core.rng, then the core
			// seed. Otherwise it keeps its current value.
			strValue = Utility.JSONGetFirstAvailableSetting(oJObject, "iSeed|Seed");
			if (strValue.Length > 0) iSeed = Utility.GetObjectIntValue(strValue);
			else if (Core.bLayerSeedRandom) iSeed = Core.rng.Next(0, Int32.MaxValue);
			else if (Core.bCoreSeedRandom) iSeed = Core.iCoreSeed;
		}

		public override JObject ExportSetting() {
			JObject oReturn = new JObject();
			oReturn.Add("name", "layer_openareabase");
			oReturn.Add("iAir", iAir);
			oReturn.Add("iSeed", iSeed);
			return oReturn;
		}

		private RenderResponse Render(RenderPoint oPoint) {
			// The upper bound is exclusive, so values run 0 to 254. Each call advances one shared
			// generator, so output depends on the order points are rendered.
			return new RenderResponse(rng.Next(0, 255));
		}

		public override void Prepare() {
			// Re-seeding here restarts the same sequence on every Prepare.
			rng = new Random(iSeed);
			img = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(img);
			Pen p = new Pen(Color.Brown, 15);
			p.StartCap = LineCap.Round;
			p.EndCap = LineCap.Round;
			g.DrawLine(p, 30, 30, 50, 30);
			p.Dispose();
			g.Dispose();
		}

		public override void Dismiss() { if (img != null) img.Dispose(); }

		public override void AnimationFrameStep(Int32 iFrame) {
		}
	}
}
