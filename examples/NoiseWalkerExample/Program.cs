using System;
using System.Drawing.Imaging;
using System.IO;
using NoiseWalker;

namespace NoiseWalkerExample
{
    /// <summary>
    /// NoiseWalkerExample.exe &lt;settings.json&gt; &lt;output base name&gt;: loads the settings,
    /// renders them and saves base_MAIN.png (and base_L1.png … for the per-layer modes).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: NoiseWalkerExample.exe <settings.json> <output base name>");
                return 2;
            }
            Core oCore = new Core();
            oCore.Load(File.ReadAllText(args[0]));
            oCore.Render();
            oCore.Save(args[1], ImageFormat.Png);
            Console.WriteLine(oCore.sbError.ToString());
            Console.WriteLine(oCore.sbDebugInfo.ToString());
            return oCore.sbError.Length == 0 ? 0 : 1;
        }
    }
}
