/*
 * Drives the Wire Mountain Main form through its controls, which are found by name, and checks
 * both the engine behind the form and the files it writes. Each test instance makes a fresh temp
 * folder, copies WaveMountain.json into it and switches the process's current directory there;
 * Dispose closes the window and switches back. The app's files, such as NoiseWalker-Color.JSON,
 * saved images and their JSON, are read back by relative path from that folder. Start must run
 * before any helper that uses oMain. Renders reads a counter from the status strip, so tests can
 * check how many renders an action caused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _2016._08._28.WireMountain;
using _2016._08._28.WireMountainApp;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WireMountain.Tests
{
    /// <summary>
    /// The Wire Mountain window, shown under Xvfb in a working folder of its own that holds the
    /// shipped WaveMountain.json.
    /// </summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore it, because CurrentDirectory is process-wide and would
        /// otherwise leak into later tests.
        /// </summary>
        private readonly string sStartFolder = Environment.CurrentDirectory;
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so every test instance gets a folder
        /// of its own and files from one test never reach another.
        /// </summary>
        private readonly string sFolder = Path.Combine(Path.GetTempPath(), "wm-app-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set by Start; it stays null when a test never opens the window, which Dispose allows
        /// for.
        /// </summary>
        private Main oMain;

        public AppTests()
        {
            Directory.CreateDirectory(sFolder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WaveMountain.json"), Path.Combine(sFolder, "WaveMountain.json"));
            // The app reads and writes its files relative to the current directory, so this makes
            // the copied settings the ones it loads.
            Environment.CurrentDirectory = sFolder;
        }

        public void Dispose()
        {
            // Only the form from the last Start is disposed here; A1 disposes its first form
            // itself before starting a second.
            if (oMain != null) oMain.Dispose();
            Environment.CurrentDirectory = sStartFolder;
        }

        private Main Start()
        {
            oMain = new Main();
            oMain.Show();
            // Pumps the messages queued by showing the form, so the start-up work, including the
            // first rendered image, is done before the test looks.
            Application.DoEvents();
            return oMain;
        }

        /// <summary>
        /// Searches all nested children; Single throws when the name matches no control or more
        /// than one, so a renamed control fails the test at once.
        /// </summary>
        private T Find<T>(string sName) where T : Control { return (T)oMain.Controls.Find(sName, true).Single(); }

        private void Click(string sName)
        {
            Button oButton = Find<Button>(sName);
            // Selects each enclosing tab page in its TabControl, so a button on a hidden tab
            // becomes visible; PerformClick raises Click only for a button that can be selected.
            for (Control oParent = oButton.Parent; oParent != null; oParent = oParent.Parent)
                if (oParent is TabPage) ((TabControl)oParent.Parent).SelectedTab = (TabPage)oParent;
            // Lets the tab switch be processed before the click.
            Application.DoEvents();
            oButton.PerformClick();
        }

        /// <summary>
        /// The property grid's selected object is taken as the app's engine; the cast throws if it
        /// is anything else.
        /// </summary>
        private Engine Engine() { return (Engine)Find<PropertyGrid>("propertyGridCore").SelectedObject; }

        /// <summary>
        /// The status text ends with the render count after a space: "UpdateImage: 12" gives 12.
        /// </summary>
        private int Renders() { return int.Parse(StatusText("tssLblDebug").Split(' ').Last()); }

        private string StatusText(string sName) { return Find<StatusStrip>("statusStrip1").Items[sName].Text; }

        /// <summary>
        /// Items are compared as strings, which the tests expect as hex RRGGBB such as "224422".
        /// </summary>
        private List<string> ListColors() { return Find<ListBox>("listCore_Colors").Items.Cast<object>().Select(o => o.ToString()).ToList(); }

        private static bool HasColor(Bitmap bmp, Color oColor)
        {
            // Samples every third column and row, a ninth of the pixels. The ARGB comparison means
            // alpha must match as well.
            for (int x = 0; x < bmp.Width; x += 3)
                for (int y = 0; y < bmp.Height; y += 3)
                    if (bmp.GetPixel(x, y).ToArgb() == oColor.ToArgb()) return true;
            return false;
        }

        [Fact]
        public void A1_StartReadsSettingsCreatesPresetsAndRenders()
        {
            Start();
            JArray jaPresets = JArray.Parse(File.ReadAllText("NoiseWalker-Color.JSON"));
            // With no colour file in the folder, start-up writes one with these three presets in
            // this order, and the first preset's colours fill the list.
            Assert.Equal(new[] { "Land", "Grey Scale", "Basic Heat Map" }, jaPresets.Select(j => (string)j["Name"]));
            Assert.Equal(3, Find<ComboBox>("ddlCore_ColorPresets").Items.Count);
            Assert.Equal(new[] { "224422", "786E5A", "E6E6F0" }, ListColors());
            // The seed comes from the WaveMountain.json copied into the folder.
            Assert.Equal(2016, Engine().iNoise_Seed);
            Bitmap bmp = (Bitmap)Find<PictureBox>("pictureBox").Image;
            Assert.Equal(new Size(600, 600), bmp.Size);
            // 34, 68, 34 is the first list colour, 224422.
            Assert.True(HasColor(bmp, Color.FromArgb(34, 68, 34)) && HasColor(bmp, Color.White));
            // Closes the first window so the next Start reads the colour file afresh; Start then
            // replaces oMain, and Dispose closes the second window.
            oMain.Dispose();

            // A valid colour file that is already there is read, not replaced.
            File.WriteAllText("NoiseWalker-Color.JSON", "[{\"Name\": \"Mine\", \"Colors\": [\"#102030\"]}]");
            Start();
            Assert.Equal(new object[] { "Mine" }, Find<ComboBox>("ddlCore_ColorPresets").Items.Cast<object>());
            // The file still holds the user's preset afterwards, so start-up did not overwrite it
            // with the defaults.
            Assert.Contains("Mine", File.ReadAllText("NoiseWalker-Color.JSON"));
        }

        [Fact]
        public void A2_PropertyGridEditRendersAgain()
        {
            Start();
            int iRenders = Renders();
            Image imgBefore = Find<PictureBox>("pictureBox").Image;
            PropertyGrid oGrid = Find<PropertyGrid>("propertyGridCore");
            // Sets the width through the component model, as the grid itself would.
            TypeDescriptor.GetProperties(oGrid.SelectedObject)["iImageWidth"].SetValue(oGrid.SelectedObject, 300);
            // The protected OnPropertyValueChanged is called by reflection to raise
            // PropertyValueChanged as a user edit would, with no grid item and 600 as the old
            // value.
            typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(oGrid, new object[] { new PropertyValueChangedEventArgs(null, 600) });
            // One edit gives exactly one new render, and a new Image object with the new width.
            Assert.Equal(iRenders + 1, Renders());
            Assert.NotSame(imgBefore, Find<PictureBox>("pictureBox").Image);
            Assert.Equal(300, Find<PictureBox>("pictureBox").Image.Width);
        }

        [Fact]
        public void A3_MountainColoursAddMoveRemoveAndDraw()
        {
            Start();
            int iRenders = Renders();
            // The add button adds whatever colour btnCore_SelectColor shows as its BackColor, so
            // setting it here stands in for the colour dialog.
            Find<Button>("btnCore_SelectColor").BackColor = Color.FromArgb(255, 0, 0);
            Click("btnCore_AddColor");
            Assert.Equal(new[] { "224422", "786E5A", "E6E6F0", "FF0000" }, ListColors());
            ListBox oList = Find<ListBox>("listCore_Colors");
            oList.SelectedIndex = 3;
            // Moving an item up swaps it with the one above and keeps it selected, now at index 2.
            Click("btnCore_ColorUp");
            Assert.Equal(new[] { "224422", "786E5A", "FF0000", "E6E6F0" }, ListColors());
            Assert.Equal(2, oList.SelectedIndex);
            oList.SelectedIndex = 0;
            Click("btnCore_ColorDown");
            Assert.Equal(new[] { "786E5A", "224422", "FF0000", "E6E6F0" }, ListColors());
            oList.SelectedIndex = 3;
            // Removing the last item selects the new last item, index 2.
            Click("btnCore_RemoveColor");
            Assert.Equal(new[] { "786E5A", "224422", "FF0000" }, ListColors());
            Assert.Equal(2, oList.SelectedIndex);
            // Each of the four edits (add, up, down, remove) renders once.
            Assert.Equal(iRenders + 4, Renders());
            // The engine's mountain colours follow the list box in the same order.
            Assert.Equal(ListColors(), Engine().coloraMountain.Select(c => c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2")));
            Assert.Contains("RGB(255, 0, 0)", Find<TextBox>("txtExport").Text);

            // The owner-drawn item is filled with its colour.
            using (Bitmap bmp = new Bitmap(120, 20))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // OnDrawItem is called by reflection for item 1, "224422" after the moves, into a
                // 120 by 20 bitmap.
                typeof(ListBox).GetMethod("OnDrawItem", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(oList, new object[] { new DrawItemEventArgs(g, oList.Font, new Rectangle(0, 0, 120, 20), 1, DrawItemState.None) });
                // A point near the lower right of the item's rectangle shows its colour, so the
                // whole item is filled, not just a swatch by the text.
                Assert.Equal(Color.FromArgb(0x22, 0x44, 0x22).ToArgb(), bmp.GetPixel(110, 18).ToArgb());
            }
        }

        [Fact]
        public void A4_ColourPresetsLoadAndSave()
        {
            Start();
            // Index 2 is "Basic Heat Map", the third default preset.
            Find<ComboBox>("ddlCore_ColorPresets").SelectedIndex = 2;
            int iRenders = Renders();
            // Loading a preset replaces the list and the engine's colours and renders once.
            Click("btnCore_ColorPresetLoad");
            Assert.Equal(new[] { "0000FF", "FF0000", "FFFF00", "FFFFFF" }, ListColors());
            Assert.Equal(Color.Yellow.ToArgb(), Engine().coloraMountain[2].ToArgb());
            Assert.Equal(iRenders + 1, Renders());

            // The name has extra and doubled spaces on purpose: it is stored collapsed and trimmed
            // as "My Heat".
            Find<TextBox>("txtCore_ColorPresetSaveName").Text = "  My   Heat ";
            Click("btnCore_ColorPresetSave");
            JArray jaPresets = JArray.Parse(File.ReadAllText("NoiseWalker-Color.JSON"));
            // A new preset is appended after the three existing ones, at index 3, and the combo
            // box then selects it.
            Assert.Equal("My Heat", (string)jaPresets[3]["Name"]);
            Assert.Equal(ListColors(), jaPresets[3]["Colors"].Select(j => (string)j));
            Assert.Equal("My Heat", Find<ComboBox>("ddlCore_ColorPresets").SelectedItem);

        }

        [Fact]
        public void A5_SaveImageWithSettingsAndQuickSave()
        {
            Start();
            Find<TextBox>("txtCoreSaveImageName").Text = "peaks";
            Find<ComboBox>("ddlCoreSaveImageFormat").SelectedItem = "jpg";
            // The first click writes peaks.jpg and peaks.json. The second click finds them present
            // and writes one time-stamped pair named peaks_* instead.
            Click("btnExportSaveImage");
            Click("btnExportSaveImage");
            using (Image img = Image.FromFile("peaks.jpg"))
                Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
            // The JSON saved beside the image holds the engine settings, the seed included.
            Assert.Equal(2016, (int)JObject.Parse(File.ReadAllText("peaks.json"))["Noise"]["seed"]);
            string[] saStamped = Directory.GetFiles(".", "peaks_*");
            Assert.Equal(new[] { ".jpg", ".json" }, saStamped.Select(Path.GetExtension).OrderBy(s => s));

            Find<ComboBox>("ddlCoreSaveImageFormat").SelectedItem = "bmp";
            // Quick save writes one .bmp under a generated name, with a .json of the same base
            // name beside it.
            Click("btnQuickSave");
            string sQuick = Directory.GetFiles(".", "*.bmp").Single();
            Assert.True(File.Exists(Path.ChangeExtension(sQuick, ".json")));
        }

        [Fact]
        public void A6_RandomizeSelectedRendersOnce()
        {
            Start();
            Engine oEngine = Engine();
            JObject joBefore = oEngine.ExportSettings();
            int iRenders = Renders();
            // With all boxes ticked, one click changes noise and colours, keeps the row count
            // within 10..39 and renders once.
            Click("btnRandomizeAll");
            Assert.Equal(iRenders + 1, Renders());
            JObject joAfter = oEngine.ExportSettings();
            Assert.NotEqual(joBefore["Noise"].ToString(), joAfter["Noise"].ToString());
            Assert.NotEqual(joBefore["colorMountain"].ToString(), joAfter["colorMountain"].ToString());
            Assert.InRange(oEngine.iRows, 10, 39);
            // The list box is refilled from the engine's new colours.
            Assert.Equal(oEngine.coloraMountain.Count, ListColors().Count);

            // With only Colors ticked, the waves and noise stay.
            Find<CheckBox>("cboxRandomizeNoise").Checked = false;
            Find<CheckBox>("cboxRandomizeMain").Checked = false;
            Find<CheckBox>("cboxRandomizeMeta").Checked = false;
            joBefore = oEngine.ExportSettings();
            Click("btnRandomizeAll");
            joAfter = oEngine.ExportSettings();
            Assert.Equal(joBefore["Noise"].ToString(), joAfter["Noise"].ToString());
            Assert.Equal(joBefore["RowWave"].ToString(), joAfter["RowWave"].ToString());
            Assert.Equal(iRenders + 2, Renders());
        }

        [Fact]
        public void A7_ImportExportTab()
        {
            Start();
            TextBox txtExport = Find<TextBox>("txtExport");
            Assert.Equal(600, (int)JObject.Parse(txtExport.Text)["imageWidth"]);
            // Ticking collapse rewrites the export text with no line breaks and no double spaces.
            Find<CheckBox>("cboxExport_CopyCollapse").Checked = true;
            Assert.DoesNotContain("\n", txtExport.Text);
            Assert.DoesNotContain("  ", txtExport.Text);

            Click("btnExport_Copy");
            Assert.Equal(txtExport.Text, Clipboard.GetText());

            // Partial JSON from the clipboard is applied to the engine, and the export text and
            // colour list refresh to show it.
            Clipboard.SetText("{\"Rows\": 4, \"colorMountain\": [\"RGB(1, 2, 3)\"]}");
            Click("btnLoad_FromClipboard");
            Assert.Equal(4, (int)JObject.Parse(txtExport.Text)["Rows"]);
            Assert.Equal(new[] { "010203" }, ListColors());

            // Text that is not JSON leaves the engine as it was, and no exception escapes the
            // click.
            Clipboard.SetText("not json");
            Click("btnLoad_FromClipboard");
            Assert.Equal(4, Engine().iRows);
        }

        [Fact]
        public void A8_StatusStripAndRenderOutput()
        {
            Start();
            List<string> saProgress = new List<string>();
            // Records every text the progress label takes during one render, in order.
            Find<StatusStrip>("statusStrip1").Items["tssLblOutputProgress"].TextChanged += (s, e) => saProgress.Add(((ToolStripItem)s).Text);
            Click("btnRandomizeNoise");
            // saProgress[1] is the second text set during the render.
            Assert.StartsWith("Creating Image...  7.692%", saProgress[1]);
            Assert.StartsWith("Render Finished, Generate time elapsed:", saProgress.Last());
            Assert.StartsWith("Generate time elapsed:", Find<Label>("lblRenderOutput").Text);
            Assert.Matches(@"^UpdateImage: \d+$", StatusText("tssLblDebug"));
            // The timer handler is called directly by reflection rather than waiting for the timer
            // to fire.
            typeof(Main).GetMethod("timerDebug_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oMain, new object[] { null, EventArgs.Empty });
            // Between renders the second debug label shows the seed and a count of 0.
            Assert.Matches(@"^Core Seed: -?\d+ Render Core Count:0--$", StatusText("tssLblDebug2"));
        }
    }
}
