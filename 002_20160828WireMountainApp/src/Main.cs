/*
 * Lets the user edit a rendering Engine through a property grid and a color list, and re-renders a
 * preview whenever something changes. Color presets live in the JArray oJAColorGroup; its order
 * matches the preset drop-down, and every change to it is written back to NoiseWalker-Color.JSON.
 * UpdateImage never renders oEngine directly: it copies the settings into a fresh Engine through
 * JSON export and import, and tells all older in-flight copies to stop. The render callbacks call
 * Application.DoEvents, so clicks and grid edits can start a newer render inside an older one.
 * Entries in listCore_Colors must stay index-aligned with oEngine.coloraMountain, because drawing,
 * moving and removing colors all use the same index in both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using _2016._08._28.WireMountain;

using NoiseWalker;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;
using System.Drawing.Imaging;

using UtilityAki;

namespace _2016._08._28.WireMountainApp
{
    public partial class Main : Form
    {
        /// <summary>
        /// The order of steps matters: controls exist only after InitializeComponent, the presets
        /// must be loaded before the drop-down is filled, and the color list is filled from the
        /// colors that WaveMountain.json imports.
        /// </summary>
        public Main()
        {
            Debug.saDebugBlacklist.Add("JSON Setting");

            InitializeComponent();

            propertyGridCore.CategoryForeColor = SystemColors.ControlText;
            ddlCoreSaveImageFormat.SelectedItem = "png";

            oEngine.bDebug = true;

            // An empty result skips parsing and goes to the else branch, which writes the three
            // default presets and uses them.
            string sJSONColor = FileAki.OpenFile("NoiseWalker-Color.JSON");

            if(sJSONColor.Length > 0)
            { 
                oJAColorGroup = sJSONColor.JSONTryParseJArray();

                // A parse that yields no entries, whether invalid or an empty array, is handled as
                // one case. On Cancel, oJAColorGroup stays that empty array, so the drop-down
                // stays empty and no file is touched.
                if( oJAColorGroup.Count == 0 )
                {
                    // The backup name includes a timestamp to the second, so a later backup does
                    // not overwrite an earlier one.
                    string sDateTime = DateTime.Now.ToString("yyyyMMdd.HHmmss");
                    StringBuilder sbError = new StringBuilder("The existing JSON file for colors is either invalid or empty. Either select OK to backup the existing file as 'NoiseWalker-Color.JSON.InvalidFormat" + sDateTime + ".txt' and have the existing file replaced with a default settings file, or select Cancel to not edit any files and not load any color settings.");
                    DialogResult oDialogResult = MessageBox.Show( sbError.ToString(), "Error: Invalid JSON format for NoiseWalker-Color file", MessageBoxButtons.OKCancel );

                    if(oDialogResult == DialogResult.OK)
                    { 
                        FileAki.SaveTextFile("NoiseWalker-Color.JSON.InvalidFormat" + sDateTime + ".txt", sJSONColor);
                        ColorPreset_SetSettingsFileToDefault();
                    }
                }
            }
            else
            {
                ColorPreset_SetSettingsFileToDefault();
            }

            // Each preset must carry a "Name". Drop-down item i corresponds to oJAColorGroup[i],
            // which the load handler relies on.
            foreach(JObject joColorPreset in oJAColorGroup)
                ddlCore_ColorPresets.Items.Add(joColorPreset["Name"].ToString());


            oEngine.ImportSettings("WaveMountain.json");


            // Rebuilt from the engine colors so that list index i always describes
            // coloraMountain[i].
            listCore_Colors.Items.Clear();
            foreach( Color cColor in oEngine.coloraMountain)
                listCore_Colors.Items.Add(cColor.ToString(ColorAki.ToStringFormat.Hex));


            // Adding items does not select one, so SelectedIndex is still -1 here and the call
            // returns at once. The colors imported from WaveMountain.json therefore remain.
            btnCore_ColorPresetLoad_Click(null,null);


            // The list is OwnerDrawFixed, so every row is painted by this handler, using the
            // engine color at the same index.
            listCore_Colors.DrawItem += listCore_Colors_DrawItem;

            propertyGridCore.SelectedObject = oEngine;
            propertyGridCore.ExpandAllGridItems();
            // One render runs before the grid event is hooked. After that, each grid edit
            // re-renders through the (sender, e) overload.
            UpdateImage();
            propertyGridCore.PropertyValueChanged += UpdateImage;

            // Progress callback for oEngine itself. Renders started from this form use the
            // separate callback built in UpdateImage.
            oEngine.CallBack = ( (int iRow, int iWidth) =>
            {
                iRow++;
                Application.DoEvents();

                StringBuilder sbProgress = new StringBuilder();
                sbProgress.Append("Creating Image: ");
                // iRow arrives zero-based and is made one-based here: the rows done plus the part of
                // the current row, as in UpdateImage's callback.
                double dProgress = ((((double) iRow - 1)/((double) oEngine.iRows )) + (((double) iWidth)/((double)oEngine.iImageWidth)/oEngine.iRows)) * 100;
                sbProgress.Append(" ");
                sbProgress.Append(Math.Round(dProgress,3));
                sbProgress.Append("%");
                tssLblOutputProgress.Text = sbProgress.ToString();
            });
        }

        /// <summary>
        /// The model the grid and color list edit. In this file GenerateImage is called only on
        /// copies of it.
        /// </summary>
        private Engine oEngine = new Engine();

        /// <summary>
        /// While true, UpdateImage returns at once, so a batch of changes ends in a single render.
        /// </summary>
        private bool bDisableUpdates = false;

        /// <summary>
        /// Renders still in progress, newest last; read and changed under oRenderUpdateLock.
        /// </summary>
        private List<Engine> oaRenderingCores = new List<Engine>();

        private JArray oJAColorGroup = new JArray();

        /// <summary>
        /// Counts UpdateImage calls; the count is shown in the status bar.
        /// </summary>
        private int iDebug_Count = 0;

        private object oRenderUpdateLock = new object();

        /// <summary>
        /// The chosen color is kept only as the button's BackColor, which btnCore_AddColor_Click
        /// reads.
        /// </summary>
        private void btnCore_SelectColor_Click(object sender, EventArgs e)
        {

            colorDialog1.Color = btnCore_SelectColor.BackColor;
            int[] iCustomColors = new int[16];

            // Fills the dialog's 16 custom slots with the first engine colors and keeps the old
            // custom colors in the other slots. Example: 3 engine colors fill slots 0–2, and slots
            // 3–15 keep their previous values.
            for( int i = 0; i < iCustomColors.Length; i++ )
            { 
                // ToOle produces the integer color form that ColorDialog.CustomColors holds.
                if( i < oEngine.coloraMountain.Count )
                    iCustomColors[i] = ColorTranslator.ToOle(oEngine.coloraMountain[i]); 
                else
                    iCustomColors[i] = colorDialog1.CustomColors[i];
            }

            colorDialog1.CustomColors = iCustomColors;
            DialogResult oDialogResult = colorDialog1.ShowDialog();

            if( oDialogResult == DialogResult.OK )
                btnCore_SelectColor.BackColor = colorDialog1.Color;
        }

        /// <summary>
        /// Adds to the engine list and the display list in the same step, so both stay
        /// index-aligned.
        /// </summary>
        private void btnCore_AddColor_Click(object sender, EventArgs e)
        { 
            oEngine.coloraMountain.Add(btnCore_SelectColor.BackColor);

            listCore_Colors.Items.Add(btnCore_SelectColor.BackColor.ToString(ColorAki.ToStringFormat.Hex));

            UpdateImage();
        }

        /// <summary>
        /// e.Index is -1 when the list is empty, so the range check skips painting text and only
        /// the background and focus are drawn.
        /// </summary>
        private void listCore_Colors_DrawItem(object sender, DrawItemEventArgs e)
        {
            //Draws the background color for the current item
            e.DrawBackground();

            bool bItemSelected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected );
            int iItemIndex = e.Index;

            if( iItemIndex >= 0 && iItemIndex < listCore_Colors.Items.Count )
            {
                string sItemText = listCore_Colors.Items[iItemIndex].ToString();

                if( bItemSelected )
                    sItemText = sItemText + " (Selected)";

                Graphics oGraphics = e.Graphics;
                // The row is filled with the color it names, and the text color is chosen against
                // that background by FontColorByBackgroundColor. Both brushes are disposed once
                // the row is drawn.
                SolidBrush foreBrush1 = new SolidBrush(oEngine.coloraMountain[iItemIndex]);
                
                oGraphics.FillRectangle(foreBrush1, e.Bounds);

                SolidBrush foreBrush = new SolidBrush( ColorAki.FontColorByBackgroundColor(oEngine.coloraMountain[iItemIndex]) );

                oGraphics.DrawString(sItemText, e.Font, foreBrush, listCore_Colors.GetItemRectangle(iItemIndex).Location);
                foreBrush1.Dispose();
                foreBrush.Dispose();
                        
            }

            //Draws the focus rectangle if the current item has focus in the list
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Returns when nothing is selected (-1) or when the first item is selected (0), since that
        /// item cannot move up.
        /// </summary>
        private void btnCore_ColorUp_Click(object sender, EventArgs e)
        {
            int iItemIndex = listCore_Colors.SelectedIndex;

            if(iItemIndex <= 0)
                return;

            // The same index move is applied to both lists. Example: index 2 moves to 1 in the
            // display list and in coloraMountain.
            Object oItem = listCore_Colors.Items[iItemIndex];

            listCore_Colors.Items.RemoveAt(iItemIndex);
            listCore_Colors.Items.Insert(iItemIndex-1, oItem);

            Color cItem = oEngine.coloraMountain[iItemIndex];

            oEngine.coloraMountain.RemoveAt(iItemIndex);
            oEngine.coloraMountain.Insert(iItemIndex-1, cItem);



            // Reselects the moved entry, so repeated clicks keep moving the same color.
            listCore_Colors.SelectedIndex = iItemIndex-1;

            UpdateImage();
        }

        private void btnCore_ColorDown_Click(object sender, EventArgs e)
        {
            int iItemIndex = listCore_Colors.SelectedIndex;

            // Returns when nothing is selected or when the last item is selected.
            if(iItemIndex == -1 || iItemIndex == listCore_Colors.Items.Count-1)
                return;

            Object oItem = listCore_Colors.Items[iItemIndex];

            listCore_Colors.Items.RemoveAt(iItemIndex);
            listCore_Colors.Items.Insert(iItemIndex+1, oItem);

            Color cItem = oEngine.coloraMountain[iItemIndex];

            oEngine.coloraMountain.RemoveAt(iItemIndex);
            oEngine.coloraMountain.Insert(iItemIndex+1, cItem);



            listCore_Colors.SelectedIndex = iItemIndex+1;

            UpdateImage();
        }

        /// <summary>
        /// After the removal, the selection stays at the same index, or moves back one if that
        /// index is now past the end.
        /// </summary>
        private void btnCore_RemoveColor_Click(object sender, EventArgs e)
        {
            int iItemIndex = listCore_Colors.SelectedIndex;

            if(iItemIndex == -1)
                return;

            listCore_Colors.Items.RemoveAt(iItemIndex);
            oEngine.coloraMountain.RemoveAt(iItemIndex);

            // Example: with 3 items, removing index 2 leaves a count of 2, and 2 > 1, so index 1
            // is selected. Removing the only item selects -1, which leaves nothing selected.
            if( iItemIndex > listCore_Colors.Items.Count - 1)
                listCore_Colors.SelectedIndex = iItemIndex-1;
            else
                listCore_Colors.SelectedIndex = iItemIndex;

            UpdateImage();
        }

       
        /// <summary>
        /// Event-signature overload so the method can be attached to PropertyValueChanged.
        /// </summary>
        public void UpdateImage(object sender, EventArgs e)
        { 
            UpdateImage();
        }

        public void UpdateImage()
        {
            if(bDisableUpdates)
                return;

            StringBuilder sbDebugInfo = new StringBuilder();
            sbDebugInfo.Append("UpdateImage: ");
            sbDebugInfo.Append(iDebug_Count += 1);
            tssLblDebug.Text = sbDebugInfo.ToString();

            // Each call renders into its own Engine, so grid edits made while it runs do not
            // change the settings it is using.
            Engine oEngineRender = new Engine();
            oEngineRender.CallBack = ( (int iRow, int iWidth) =>
            {
                iRow++;
                Application.DoEvents();

                StringBuilder sbProgress = new StringBuilder();
                sbProgress.Append("Creating Image... ");
                // Progress uses oEngine's rows and width, not the render copy's: the rows done plus
                // the part of the current row. Example: iRows 20, zero-based row 4 becomes 5,
                // iWidth 300, iImageWidth 1200 gives ((5 - 1)/20 + 300/1200/20) * 100 = 21.25%.
                double dProgress = ((((double) iRow - 1)/((double) oEngine.iRows )) + (((double) iWidth)/((double)oEngine.iImageWidth)/oEngine.iRows)) * 100;
                sbProgress.Append(" ");
                sbProgress.Append(Math.Round(dProgress,3));
                sbProgress.Append("%");
                tssLblOutputProgress.Text = sbProgress.ToString();
            });

            // The export also refreshes the Import/Export text box. The list is only touched under
            // the lock.
            lock(oRenderUpdateLock)
            { 
                JObject joExport = oEngine.ExportSettings();
                if(cboxExport_CopyCollapse.Checked)
                    txtExport.Text = joExport.ToString().CollapseWhitespace();
                else
                    txtExport.Text = joExport.ToString();
                // Copies every setting from oEngine into the render copy through the exported
                // JSON.
                oEngineRender.ImportSettings(joExport);

                oaRenderingCores.Add(oEngineRender);

                // Flags every earlier entry, but not the one just added, so only the newest render
                // is allowed to finish.
                for( int i = 0; i < oaRenderingCores.Count-1; i++)
                    oaRenderingCores[i].bEndRender = true;
                
            }
            // Runs on the UI thread. The callback's DoEvents lets another UpdateImage start from
            // inside this call and set this copy's bEndRender.
            oEngineRender.GenerateImage();

            // A render that a newer one superseded leaves the picture and labels unchanged; only
            // the unflagged render shows its result.
            if(oEngineRender.bEndRender == false)
            {
                pictureBox.Width = oEngineRender.iImageWidth;
                pictureBox.Height = oEngineRender.iImageHeight;
                pictureBox.Image = oEngineRender.oImage.bmp;

                lblRenderOutput.Text = oEngineRender.sbDebugInfo.ToString();
                tssLblOutputProgress.Text = "Render Finished, " + oEngineRender.sbDebugInfo.ToString();
            }

            // Removes only this call's own copy, whether it finished or was superseded.
            lock(oRenderUpdateLock)
            { 
                oaRenderingCores.Remove(oEngineRender);
            }
        }

        /// <summary>
        /// Runs on each tick of timerDebug, which the designer enables.
        /// </summary>
        private void timerDebug_Tick(object sender, EventArgs e)
        {
           StringBuilder sbDebugInfo = new StringBuilder();

           sbDebugInfo.Append("Core Seed: ");
           sbDebugInfo.Append(NoiseWalker.Core.iCoreSeed);
           sbDebugInfo.Append(" ");

           sbDebugInfo.Append("Render Core Count:");
           sbDebugInfo.Append(oaRenderingCores.Count);
           sbDebugInfo.Append("--");

            foreach(Engine oCore in oaRenderingCores)
            {
                // One digit per render copy: 0 means neither flag is set, 1 means only bEndRender,
                // 2 means only isRendering, and 3 means both.
                int i = 0;
                if(oCore.bEndRender)
                    i+=1;
                if(oCore.isRendering)
                    i+=2;
                sbDebugInfo.Append(i);
            }

            tssLblDebug2.Text = sbDebugInfo.ToString();
        }

        private void btnExport_Copy_Click(object sender, EventArgs e)
        {
            // Copies whatever the text box holds, including any hand edits.
            Clipboard.SetText(txtExport.Text);
        }

        /// <summary>
        /// Re-exports from oEngine rather than reformatting the box, so any hand edits in txtExport
        /// are replaced.
        /// </summary>
        private void cboxExport_CopyCollapse_CheckedChanged(object sender, EventArgs e)
        {
            if(cboxExport_CopyCollapse.Checked)
                txtExport.Text = oEngine.ExportSettings().ToString().CollapseWhitespace();
            else
                txtExport.Text = oEngine.ExportSettings().ToString();
        }

        private void btnLoad_FromClipboard_Click(object sender, EventArgs e)
        {
            // The flag is held until the grid and color list reflect the new settings, then one
            // render runs.
            bDisableUpdates = true;

            if(Clipboard.ContainsText())
            { 
                // A parse that yields no properties leaves oEngine unchanged, but the UI is still
                // refreshed and re-rendered. Non-text clipboard content follows the same path.
                JObject oJSONData = Clipboard.GetText().JSONTryParseJObject();

                if(oJSONData.Count != 0)
                    oEngine.ImportSettings(oJSONData);
            }

            propertyGridCore.SelectedObject = oEngine;
            propertyGridCore.ExpandAllGridItems();

            listCore_Colors.Items.Clear();
            foreach( Color cColor in oEngine.coloraMountain)
                listCore_Colors.Items.Add(cColor.ToString(ColorAki.ToStringFormat.Hex));

            bDisableUpdates = false;

            UpdateImage();
        }

        /// <summary>
        /// Replaces oJAColorGroup with three built-in presets and overwrites the preset file. It
        /// does not touch the drop-down, so callers that need it refilled do that themselves.
        /// </summary>
        private void ColorPreset_SetSettingsFileToDefault()
        {
            JArray jaColorSettings;

            jaColorSettings = new JArray();
                JObject joTemp;
                joTemp = new JObject();

                JArray jaColors;
                jaColors = new JArray();

                    jaColors.Add(Color.DarkBlue.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.Blue.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.SandyBrown.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.Green.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.DarkGreen.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.Silver.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.White.ToString(ColorAki.ToStringFormat.Hex));

                joTemp["Name"] = "Land";
                joTemp["Colors"] = jaColors;

                jaColorSettings.Add(joTemp);

                joTemp = new JObject();

                jaColors = new JArray();
                    jaColors.Add(Color.Black.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.White.ToString(ColorAki.ToStringFormat.Hex));

                joTemp["Name"] = "Grey Scale";
                joTemp["Colors"] = jaColors;

                jaColorSettings.Add(joTemp);

                joTemp = new JObject();

                jaColors = new JArray();
                    jaColors.Add(Color.Blue.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.Red.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.Yellow.ToString(ColorAki.ToStringFormat.Hex));
                    jaColors.Add(Color.White.ToString(ColorAki.ToStringFormat.Hex));

                joTemp["Name"] = "Basic Heat Map";
                joTemp["Colors"] = jaColors;

                jaColorSettings.Add(joTemp);

            oJAColorGroup = jaColorSettings;

            FileAki.SaveTextFile("NoiseWalker-Color.JSON", jaColorSettings.ToString());
        }

        /// <summary>
        /// The selected drop-down index is used directly as an index into oJAColorGroup.
        /// </summary>
        private void btnCore_ColorPresetLoad_Click(object sender, EventArgs e)
        {
            if(ddlCore_ColorPresets.SelectedIndex == -1)
                return;

            // Both lists are cleared and rebuilt before a single render runs at the end.
            bDisableUpdates = true;

            listCore_Colors.Items.Clear();
            oEngine.coloraMountain.Clear();

            bool bParseSuccesss = true;
            // Each entry is parsed with ColorAki.FromString, which reports success through the ref
            // flag. The first entry that fails shows a message and stops the loop.
            foreach(JToken oColor in oJAColorGroup[ddlCore_ColorPresets.SelectedIndex]["Colors"].JSONTryParseJArray())
            {
                oEngine.coloraMountain.Add(ColorAki.FromString(oColor.ToString(), ref bParseSuccesss));
                if(!bParseSuccesss)
                { 
                    MessageBox.Show("This color preset has an invalid color: " + oColor.ToString());
                    break;
                }
            }

            // After a failure, the partial list is replaced with black and white, so the engine
            // never keeps a half-loaded preset.
            if(!bParseSuccesss)
            {
                oEngine.coloraMountain.Clear();
                oEngine.coloraMountain.Add(Color.Black); 
                oEngine.coloraMountain.Add(Color.White); 
            }

            // The display list is rebuilt from the engine colors, so the two stay index-aligned.
            foreach( Color cColor in oEngine.coloraMountain)
                listCore_Colors.Items.Add(cColor.ToString(ColorAki.ToStringFormat.Hex));

            bDisableUpdates = false;

            UpdateImage();
        }

        private void btnCore_ColorPresetDelete_Click(object sender, EventArgs e)
        {

            // When only one preset is left, the user is offered a reset instead. Answering No
            // falls through to the normal delete of that last preset.
            if(ddlCore_ColorPresets.Items.Count == 1)
            {
                DialogResult oDialogResult = MessageBox.Show("This would cause your last setting to be deleted. Would you like to reset your color settings to default instead?","Last Color Preset",MessageBoxButtons.YesNo);
                if(oDialogResult == DialogResult.Yes)
                { 
                    ColorPreset_SetSettingsFileToDefault();

                    ddlCore_ColorPresets.Items.Clear();
                    foreach(JObject joColorPreset in oJAColorGroup)
                        ddlCore_ColorPresets.Items.Add(joColorPreset["Name"].ToString());
                    // After the reset, the drop-down holds the three defaults and the second one
                    // is selected; selecting it does not load its colors.
                    ddlCore_ColorPresets.SelectedIndex = 1;
                    return;
                }
            }

            if(ddlCore_ColorPresets.SelectedItem == null)
                return;

            string sPresetName = ddlCore_ColorPresets.SelectedItem.ToString();
            DialogResult oDialogResult2 = MessageBox.Show("Are you sure you want to delete the '" + sPresetName + "' color preset?","Delete Color Preset",MessageBoxButtons.YesNo);

            if(oDialogResult2 != DialogResult.Yes)
                return;

            JObject joDeletePreset = null;

            // Finds the first preset whose name matches the selected text exactly.
            foreach(JObject joColorPreset in oJAColorGroup)
                if(joColorPreset["Name"].ToString() == sPresetName)
                { 
                    joDeletePreset = joColorPreset;
                    break;
                }

            if(joDeletePreset == null)
                return;

            // The file is rewritten right away, so the deletion persists even if the form closes.
            oJAColorGroup.Remove(joDeletePreset);
            FileAki.SaveTextFile("NoiseWalker-Color.JSON", oJAColorGroup.ToString());

            // Keeps the selection at the same position, or moves it back one when the last item
            // was deleted. Example: with 3 presets, deleting index 2 leaves a count of 2, which is
            // not greater than 2, so index 1 is selected. Deleting index 0 selects the preset that
            // was next.
            int iIndex = ddlCore_ColorPresets.SelectedIndex;
            ddlCore_ColorPresets.Items.Remove(sPresetName);

            if(ddlCore_ColorPresets.Items.Count == 0)
            { 
                return;
            }

            if(ddlCore_ColorPresets.Items.Count > iIndex)
                ddlCore_ColorPresets.SelectedIndex = iIndex;
            else
                ddlCore_ColorPresets.SelectedIndex = iIndex-1;
        }

        private void btnCore_ColorPresetSave_Click(object sender, EventArgs e)
        {
            // The name is passed through CollapseWhitespace first, so a name of only whitespace
            // counts as empty if that method reduces it to nothing.
            string sSaveName = txtCore_ColorPresetSaveName.Text.CollapseWhitespace();

            if(sSaveName.Length == 0)
            { 
                MessageBox.Show("Please set the preset name you would like to use.","Error: Unique Preset Name Needed");
                return;
            }

            // Names are compared with ==, which is exact and case-sensitive, so "Land" and "land"
            // can both exist.
            foreach(JObject joColorPreset in oJAColorGroup)
                if(joColorPreset["Name"].ToString() == sSaveName)
                { 
                    MessageBox.Show("This preset name is already used. Please select a different one.","Error: Unique Preset Name Needed");
                    return;
                }

            JObject joInsert = new JObject();
            JArray jaColors = new JArray();

            // Stores the display strings, which are the hex form that the load handler parses
            // back.
            foreach( object oColor in listCore_Colors.Items)
                jaColors.Add(oColor.ToString());


            joInsert["Name"] = sSaveName;
            joInsert["Colors"] = jaColors;

            oJAColorGroup.Add(joInsert);

            ddlCore_ColorPresets.Items.Add(sSaveName);
            // Selecting the new preset only changes the drop-down; the engine colors are already
            // the ones saved.
            ddlCore_ColorPresets.SelectedItem = sSaveName;

            FileAki.SaveTextFile("NoiseWalker-Color.JSON", oJAColorGroup.ToString());
        }

        private void btnExportSaveImage_Click(object sender, EventArgs e)
        {
            ExportSaveImage();
        }

        /// <summary>
        /// Saves the picture box image under the typed name and writes the current settings beside
        /// it as a .json file with the same base name.
        /// </summary>
        private string ExportSaveImage()
        {
            string sSaveName = txtCoreSaveImageName.Text;
            // The drop-down is DropDownList with "png" selected in the constructor, so
            // SelectedItem holds one of the four formats.
            string sExtension = "." + ddlCoreSaveImageFormat.SelectedItem.ToString();

            ImageFormat imgFormat = ImageFormat.Png;
            switch(ddlCoreSaveImageFormat.SelectedItem.ToString())
            {
                case "bmp":
                    imgFormat = ImageFormat.Bmp;
                    break;
                case "gif":
                    imgFormat = ImageFormat.Gif;
                    break;
                case "jpg":
                    imgFormat = ImageFormat.Jpeg;
                    break;
                case "png":
                    imgFormat = ImageFormat.Png;
                    break;
            }

            // Only the image path is checked. When it exists, a timestamp down to fractions of a
            // second is appended, and the .json file takes the same new name.
            if(System.IO.File.Exists(sSaveName + sExtension))
                sSaveName = sSaveName + "_" + DateTime.Now.ToString("yyyyMMdd.HHmmss.ffff");

            pictureBox.Image.Save(sSaveName + sExtension,imgFormat);
            FileAki.SaveTextFile(sSaveName + ".json", oEngine.ExportSettings().ToString());

            // Returns the image path; the click handler ignores it.
            return sSaveName + sExtension;
        }

        /// <summary>
        /// Like ExportSaveImage, but the name comes from TimeAki and no existence check is made.
        /// </summary>
        private void btnQuickSave_Click(object sender, EventArgs e)
        {
            string sSaveName = TimeAki.GetDateTimeNow_FileNameFormat();
            string sExtension = "." + ddlCoreSaveImageFormat.SelectedItem.ToString();

            ImageFormat imgFormat = ImageFormat.Png;
            switch(ddlCoreSaveImageFormat.SelectedItem.ToString())
            {
                case "bmp":
                    imgFormat = ImageFormat.Bmp;
                    break;
                case "gif":
                    imgFormat = ImageFormat.Gif;
                    break;
                case "jpg":
                    imgFormat = ImageFormat.Jpeg;
                    break;
                case "png":
                    imgFormat = ImageFormat.Png;
                    break;
            }

            pictureBox.Image.Save(sSaveName + sExtension,imgFormat);
            FileAki.SaveTextFile(sSaveName + ".json", oEngine.ExportSettings().ToString());
        }

        private void btnRandomizeMainWave_Click(object sender, EventArgs e)
        {


            // Result 0, 1 or 2 picks one of the three step function cases below.
            int[] iaDieConditions = new int[3] {1, 7, 7}; 
            int[] iaDieResults    = new int[3] {0, 1, 2};
            Die oDie = new Die(1,0,iaDieConditions, iaDieResults);

            Random oRandom = new Random();

            switch(oDie.Roll(oRandom))
            {
                case 0:
                    StepFunction_Slope oSF_Slope = new StepFunction_Slope();

                    oSF_Slope.dSlope = 0;
                    // Random.Next excludes its upper bound. Example: an iImageHeight of 1000 gives
                    // an offset in [400, 600).
                    oSF_Slope.iOffset = oRandom.Next((int) ((((double) oEngine.iImageHeight) * 0.4)), (int) ((((double) oEngine.iImageHeight) * 0.6)) );

                    oEngine.oSF_WaveMagnitude = oSF_Slope;
                    break;
                case 1:
                    StepFunction_TriangularWave oSF_TriangularWave = new StepFunction_TriangularWave();

                    oSF_TriangularWave.dAmplitude = 0;
                    // Example: an iImageWidth of 1200 gives a cycle in [240, 2400) and a frame
                    // offset in [0, 1200).
                    oSF_TriangularWave.iCycleDuration = oRandom.Next(oEngine.iImageWidth/5, (oEngine.iImageWidth*2));
                    oSF_TriangularWave.iFrameOffset = oRandom.Next(0,oEngine.iImageWidth);

                    oEngine.oSF_WaveMagnitude = oSF_TriangularWave;
                    break;
                case 2:
                    StepFunction_Wave oSF_Wave = new StepFunction_Wave();

                    oSF_Wave.dAmplitude = 0;
                    oSF_Wave.iCycleDuration = oRandom.Next(oEngine.iImageWidth/5, (oEngine.iImageWidth*2));
                    oSF_Wave.iFrameOffset = oRandom.Next(0,oEngine.iImageWidth);

                    oEngine.oSF_WaveMagnitude = oSF_Wave;
                    break;
            }


            // Reassigned so the grid shows the new step function object.
            propertyGridCore.SelectedObject = oEngine;

            UpdateImage();
        }

        private void btnRandomizeNoise_Click(object sender, EventArgs e)
        {

            Random oRandom = new Random();

            // The ranges are 0–74 for magnitude and 5–399 for scale. The seed can be any int
            // except Int32.MaxValue, because the upper bound is excluded.
            oEngine.fNoise_Magnitude = oRandom.Next(0,75);
            oEngine.fNoise_Scale     = oRandom.Next(5,400);
            oEngine.iNoise_Seed      = oRandom.Next(Int32.MinValue, Int32.MaxValue);


            propertyGridCore.SelectedObject = oEngine;


            UpdateImage();
        }

        private void btnRandomizeMetaWave_Click(object sender, EventArgs e)
        {
            int[] iaDieConditions = new int[3] {1, 7, 7}; 
            int[] iaDieResults    = new int[3] {0, 1, 2};
            Die oDie = new Die(1,0,iaDieConditions, iaDieResults);

            Random oRandom = new Random();

            // Set first because the meta wave cycle and offset ranges below are derived from
            // iRows, which falls in 10–39.
            oEngine.iRows = oRandom.Next(10,40);

            switch(oDie.Roll(oRandom))
            {
                case 0:
                    StepFunction_Slope oSF_Slope = new StepFunction_Slope();

                    oSF_Slope.dSlope = oRandom.Next(-100,10);
                    oSF_Slope.iOffset = oRandom.Next((int) ((((double) oEngine.iImageHeight) * 0.1)), (int) ((((double) oEngine.iImageHeight) * 0.6)) );

                    oEngine.oSF_MetaMagnitude = oSF_Slope;

                    oEngine.iFirstWaveDepth = oRandom.Next(100, 300);
                    break;
                case 1:
                    StepFunction_TriangularWave oSF_TriangularWave = new StepFunction_TriangularWave();

                    oSF_TriangularWave.dAmplitude = oRandom.Next(10,400);
                    // Example: with iRows 20, the cycle falls in [10, 40) and the offset in [0,
                    // 20).
                    oSF_TriangularWave.iCycleDuration = oRandom.Next(oEngine.iRows/2, (oEngine.iRows*2));
                    oSF_TriangularWave.iFrameOffset = oRandom.Next(0,oEngine.iRows);

                    oEngine.oSF_MetaMagnitude = oSF_TriangularWave;

                    oEngine.iFirstWaveDepth = oRandom.Next( (int) ((((double) oEngine.iImageHeight) * 0.3)), (int) ((((double) oEngine.iImageHeight) * 0.5)) );
                    break;
                case 2:
                    StepFunction_Wave oSF_Wave = new StepFunction_Wave();

                    oSF_Wave.dAmplitude = oRandom.Next(10,100);
                    oSF_Wave.iCycleDuration = oRandom.Next(oEngine.iRows/2, (oEngine.iRows*2));
                    oSF_Wave.iFrameOffset = oRandom.Next(0,oEngine.iRows);

                    oEngine.oSF_MetaMagnitude = oSF_Wave;

                    oEngine.iFirstWaveDepth = oRandom.Next((int) ((((double) oEngine.iImageHeight) * 0.3)), (int) ((((double) oEngine.iImageHeight) * 0.5)) );
                    break;
            }


            // A second roll with different weights picks the row distance function.
            iaDieConditions = new int[3] {8, 1, 1}; 
            iaDieResults    = new int[3] {0, 1, 2};
            oDie = new Die(1,0,iaDieConditions, iaDieResults);

            switch(oDie.Roll(oRandom))
            {
                case 0:
                    StepFunction_Slope oSF_Slope = new StepFunction_Slope();

                    oSF_Slope.dSlope = 0;
                    oSF_Slope.iOffset = oRandom.Next(5,30);

                    oEngine.oSF_RowDistance = oSF_Slope;
                    break;
                case 1:
                    StepFunction_TriangularWave oSF_TriangularWave = new StepFunction_TriangularWave();

                    oSF_TriangularWave.dAmplitude = oRandom.Next(10,30);
                    // The cycle is fixed at twice the row count, and the frame offset is fixed at
                    // 10.
                    oSF_TriangularWave.iCycleDuration = oEngine.iRows*2;
                    oSF_TriangularWave.iFrameOffset = 10;

                    oEngine.oSF_RowDistance = oSF_TriangularWave;
                    break;
                case 2:
                    StepFunction_Wave oSF_Wave = new StepFunction_Wave();

                    oSF_Wave.dAmplitude       = oRandom.Next(10,30);
                    oSF_Wave.iCycleDuration   = oEngine.iRows*2;
                    oSF_Wave.iFrameOffset     = 10;

                    oEngine.oSF_RowDistance   = oSF_Wave;
                    break;
            }


            propertyGridCore.SelectedObject = oEngine;
            UpdateImage();
        }

        private void btnRandomizeColors_Click(object sender, EventArgs e)
        {
            Random oRandom = new Random();

            // Cleared before the explicit colors below are set.
            oEngine.bRandomMountainColors = false;

            // Line width falls in 0–2, and between 2 and 7 colors are generated.
            oEngine.iLineWidth = oRandom.Next(0,3);
            Color[] cRandom = ColorAki.Random( ColorAki.Algorithm.SpreadAllColorSpace, oRandom.Next(2,8), ref oRandom);

            oEngine.coloraMountain.Clear();
            foreach(Color cColor in cRandom)
                oEngine.coloraMountain.Add(cColor);

            oEngine.colorBackground = ColorAki.Random();
            oEngine.colorLine       = ColorAki.Random();

            // The display list is rebuilt, so it stays index-aligned with the new engine colors.
            listCore_Colors.Items.Clear();
            foreach(Color cColor in oEngine.coloraMountain)
                listCore_Colors.Items.Add(cColor.ToString(ColorAki.ToStringFormat.Hex));


            propertyGridCore.SelectedObject = oEngine;
            UpdateImage();
        }

        /// <summary>
        /// Each sub-handler still calls UpdateImage, but those calls return at once while the flag
        /// is set, so only the final call renders.
        /// </summary>
        private void btnRandomizeAll_Click(object sender, EventArgs e)
        {
            // Disable Updates until everything is done

            bDisableUpdates = true;

            if(cboxRandomizeMain.Checked)
                btnRandomizeMainWave_Click(null,null);
            if(cboxRandomizeNoise.Checked)
                btnRandomizeNoise_Click(null,null);
            if(cboxRandomizeMeta.Checked)
                btnRandomizeMetaWave_Click(null,null);
            if(cboxRandomizeColors.Checked)
                btnRandomizeColors_Click(null,null);

            bDisableUpdates = false;
            UpdateImage();
        }
    }

}
