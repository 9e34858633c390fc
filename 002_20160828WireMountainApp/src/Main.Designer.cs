namespace _2016._08._28.WireMountainApp
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnRandomizeAll = new System.Windows.Forms.Button();
            this.btnRandomizeMetaWave = new System.Windows.Forms.Button();
            this.btnRandomizeColors = new System.Windows.Forms.Button();
            this.btnRandomizeNoise = new System.Windows.Forms.Button();
            this.btnRandomizeMainWave = new System.Windows.Forms.Button();
            this.btnQuickSave = new System.Windows.Forms.Button();
            this.ddlCoreSaveImageFormat = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCoreSaveImageName = new System.Windows.Forms.TextBox();
            this.btnExportSaveImage = new System.Windows.Forms.Button();
            this.propertyGridCore = new System.Windows.Forms.PropertyGrid();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.listCore_Colors = new System.Windows.Forms.ListBox();
            this.btnCore_SelectColor = new System.Windows.Forms.Button();
            this.btnCore_ColorDown = new System.Windows.Forms.Button();
            this.btnCore_AddColor = new System.Windows.Forms.Button();
            this.btnCore_RemoveColor = new System.Windows.Forms.Button();
            this.btnCore_ColorUp = new System.Windows.Forms.Button();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.btnCore_ColorPresetDelete = new System.Windows.Forms.Button();
            this.btnCore_ColorPresetLoad = new System.Windows.Forms.Button();
            this.btnCore_ColorPresetSave = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCore_ColorPresetSaveName = new System.Windows.Forms.TextBox();
            this.ddlCore_ColorPresets = new System.Windows.Forms.ComboBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.btnLoad_FromClipboard = new System.Windows.Forms.Button();
            this.cboxExport_CopyCollapse = new System.Windows.Forms.CheckBox();
            this.btnExport_Copy = new System.Windows.Forms.Button();
            this.txtExport = new System.Windows.Forms.TextBox();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.lblRenderOutput = new System.Windows.Forms.Label();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.timerDebug = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tssLblDebug = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssLblDebug2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssLblOutputProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.cboxRandomizeNoise = new System.Windows.Forms.CheckBox();
            this.cboxRandomizeMain = new System.Windows.Forms.CheckBox();
            this.cboxRandomizeMeta = new System.Windows.Forms.CheckBox();
            this.cboxRandomizeColors = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage7);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(441, 720);
            this.tabControl1.TabIndex = 7;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cboxRandomizeColors);
            this.tabPage1.Controls.Add(this.cboxRandomizeMeta);
            this.tabPage1.Controls.Add(this.cboxRandomizeMain);
            this.tabPage1.Controls.Add(this.cboxRandomizeNoise);
            this.tabPage1.Controls.Add(this.btnRandomizeAll);
            this.tabPage1.Controls.Add(this.btnRandomizeMetaWave);
            this.tabPage1.Controls.Add(this.btnRandomizeColors);
            this.tabPage1.Controls.Add(this.btnRandomizeNoise);
            this.tabPage1.Controls.Add(this.btnRandomizeMainWave);
            this.tabPage1.Controls.Add(this.btnQuickSave);
            this.tabPage1.Controls.Add(this.ddlCoreSaveImageFormat);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.txtCoreSaveImageName);
            this.tabPage1.Controls.Add(this.btnExportSaveImage);
            this.tabPage1.Controls.Add(this.propertyGridCore);
            this.tabPage1.Controls.Add(this.tabControl2);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(433, 694);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Core";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // btnRandomizeAll
            // 
            this.btnRandomizeAll.Location = new System.Drawing.Point(6, 572);
            this.btnRandomizeAll.Name = "btnRandomizeAll";
            this.btnRandomizeAll.Size = new System.Drawing.Size(148, 23);
            this.btnRandomizeAll.TabIndex = 33;
            this.btnRandomizeAll.Text = "Randomize Selected";
            this.btnRandomizeAll.UseVisualStyleBackColor = true;
            this.btnRandomizeAll.Click += new System.EventHandler(this.btnRandomizeAll_Click);
            // 
            // btnRandomizeMetaWave
            // 
            this.btnRandomizeMetaWave.Location = new System.Drawing.Point(33, 514);
            this.btnRandomizeMetaWave.Name = "btnRandomizeMetaWave";
            this.btnRandomizeMetaWave.Size = new System.Drawing.Size(121, 23);
            this.btnRandomizeMetaWave.TabIndex = 32;
            this.btnRandomizeMetaWave.Text = "Randomize Meta Wave(s)";
            this.btnRandomizeMetaWave.UseVisualStyleBackColor = true;
            this.btnRandomizeMetaWave.Click += new System.EventHandler(this.btnRandomizeMetaWave_Click);
            // 
            // btnRandomizeColors
            // 
            this.btnRandomizeColors.Location = new System.Drawing.Point(33, 543);
            this.btnRandomizeColors.Name = "btnRandomizeColors";
            this.btnRandomizeColors.Size = new System.Drawing.Size(121, 23);
            this.btnRandomizeColors.TabIndex = 31;
            this.btnRandomizeColors.Text = "Randomize Colors";
            this.btnRandomizeColors.UseVisualStyleBackColor = true;
            this.btnRandomizeColors.Click += new System.EventHandler(this.btnRandomizeColors_Click);
            // 
            // btnRandomizeNoise
            // 
            this.btnRandomizeNoise.Location = new System.Drawing.Point(33, 456);
            this.btnRandomizeNoise.Name = "btnRandomizeNoise";
            this.btnRandomizeNoise.Size = new System.Drawing.Size(121, 23);
            this.btnRandomizeNoise.TabIndex = 30;
            this.btnRandomizeNoise.Text = "Randomize Noise";
            this.btnRandomizeNoise.UseVisualStyleBackColor = true;
            this.btnRandomizeNoise.Click += new System.EventHandler(this.btnRandomizeNoise_Click);
            // 
            // btnRandomizeMainWave
            // 
            this.btnRandomizeMainWave.Location = new System.Drawing.Point(33, 485);
            this.btnRandomizeMainWave.Name = "btnRandomizeMainWave";
            this.btnRandomizeMainWave.Size = new System.Drawing.Size(121, 23);
            this.btnRandomizeMainWave.TabIndex = 29;
            this.btnRandomizeMainWave.Text = "Randomize Main Wave(s)";
            this.btnRandomizeMainWave.UseVisualStyleBackColor = true;
            this.btnRandomizeMainWave.Click += new System.EventHandler(this.btnRandomizeMainWave_Click);
            // 
            // btnQuickSave
            // 
            this.btnQuickSave.Location = new System.Drawing.Point(6, 344);
            this.btnQuickSave.Name = "btnQuickSave";
            this.btnQuickSave.Size = new System.Drawing.Size(148, 23);
            this.btnQuickSave.TabIndex = 28;
            this.btnQuickSave.Text = "Quck Save, Default Name";
            this.btnQuickSave.UseVisualStyleBackColor = true;
            this.btnQuickSave.Click += new System.EventHandler(this.btnQuickSave_Click);
            // 
            // ddlCoreSaveImageFormat
            // 
            this.ddlCoreSaveImageFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlCoreSaveImageFormat.FormattingEnabled = true;
            this.ddlCoreSaveImageFormat.Items.AddRange(new object[] {
            "bmp",
            "gif",
            "jpg",
            "png"});
            this.ddlCoreSaveImageFormat.Location = new System.Drawing.Point(105, 289);
            this.ddlCoreSaveImageFormat.Name = "ddlCoreSaveImageFormat";
            this.ddlCoreSaveImageFormat.Size = new System.Drawing.Size(49, 21);
            this.ddlCoreSaveImageFormat.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 273);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 27;
            this.label2.Text = "Save image as:";
            // 
            // txtCoreSaveImageName
            // 
            this.txtCoreSaveImageName.Location = new System.Drawing.Point(8, 289);
            this.txtCoreSaveImageName.Name = "txtCoreSaveImageName";
            this.txtCoreSaveImageName.Size = new System.Drawing.Size(99, 20);
            this.txtCoreSaveImageName.TabIndex = 26;
            // 
            // btnExportSaveImage
            // 
            this.btnExportSaveImage.Location = new System.Drawing.Point(109, 315);
            this.btnExportSaveImage.Name = "btnExportSaveImage";
            this.btnExportSaveImage.Size = new System.Drawing.Size(45, 23);
            this.btnExportSaveImage.TabIndex = 3;
            this.btnExportSaveImage.Text = "Save";
            this.btnExportSaveImage.UseVisualStyleBackColor = true;
            this.btnExportSaveImage.Click += new System.EventHandler(this.btnExportSaveImage_Click);
            // 
            // propertyGridCore
            // 
            this.propertyGridCore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.propertyGridCore.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.propertyGridCore.Location = new System.Drawing.Point(160, 3);
            this.propertyGridCore.Name = "propertyGridCore";
            this.propertyGridCore.Size = new System.Drawing.Size(270, 685);
            this.propertyGridCore.TabIndex = 25;
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPage5);
            this.tabControl2.Controls.Add(this.tabPage6);
            this.tabControl2.Location = new System.Drawing.Point(3, 6);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(151, 264);
            this.tabControl2.TabIndex = 14;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.listCore_Colors);
            this.tabPage5.Controls.Add(this.btnCore_SelectColor);
            this.tabPage5.Controls.Add(this.btnCore_ColorDown);
            this.tabPage5.Controls.Add(this.btnCore_AddColor);
            this.tabPage5.Controls.Add(this.btnCore_RemoveColor);
            this.tabPage5.Controls.Add(this.btnCore_ColorUp);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(143, 238);
            this.tabPage5.TabIndex = 0;
            this.tabPage5.Text = "Set Colors";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // listCore_Colors
            // 
            this.listCore_Colors.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listCore_Colors.FormattingEnabled = true;
            this.listCore_Colors.Location = new System.Drawing.Point(6, 35);
            this.listCore_Colors.Name = "listCore_Colors";
            this.listCore_Colors.Size = new System.Drawing.Size(131, 134);
            this.listCore_Colors.TabIndex = 7;
            // 
            // btnCore_SelectColor
            // 
            this.btnCore_SelectColor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.btnCore_SelectColor.Location = new System.Drawing.Point(82, 6);
            this.btnCore_SelectColor.Name = "btnCore_SelectColor";
            this.btnCore_SelectColor.Size = new System.Drawing.Size(31, 23);
            this.btnCore_SelectColor.TabIndex = 10;
            this.btnCore_SelectColor.UseVisualStyleBackColor = false;
            this.btnCore_SelectColor.Click += new System.EventHandler(this.btnCore_SelectColor_Click);
            // 
            // btnCore_ColorDown
            // 
            this.btnCore_ColorDown.Location = new System.Drawing.Point(77, 175);
            this.btnCore_ColorDown.Name = "btnCore_ColorDown";
            this.btnCore_ColorDown.Size = new System.Drawing.Size(60, 23);
            this.btnCore_ColorDown.TabIndex = 12;
            this.btnCore_ColorDown.Text = "Down";
            this.btnCore_ColorDown.UseVisualStyleBackColor = true;
            this.btnCore_ColorDown.Click += new System.EventHandler(this.btnCore_ColorDown_Click);
            // 
            // btnCore_AddColor
            // 
            this.btnCore_AddColor.Location = new System.Drawing.Point(6, 6);
            this.btnCore_AddColor.Name = "btnCore_AddColor";
            this.btnCore_AddColor.Size = new System.Drawing.Size(70, 23);
            this.btnCore_AddColor.TabIndex = 9;
            this.btnCore_AddColor.Text = "Add Color";
            this.btnCore_AddColor.UseVisualStyleBackColor = true;
            this.btnCore_AddColor.Click += new System.EventHandler(this.btnCore_AddColor_Click);
            // 
            // btnCore_RemoveColor
            // 
            this.btnCore_RemoveColor.Location = new System.Drawing.Point(6, 204);
            this.btnCore_RemoveColor.Name = "btnCore_RemoveColor";
            this.btnCore_RemoveColor.Size = new System.Drawing.Size(131, 23);
            this.btnCore_RemoveColor.TabIndex = 10;
            this.btnCore_RemoveColor.Text = "Remove Selected Color";
            this.btnCore_RemoveColor.UseVisualStyleBackColor = true;
            this.btnCore_RemoveColor.Click += new System.EventHandler(this.btnCore_RemoveColor_Click);
            // 
            // btnCore_ColorUp
            // 
            this.btnCore_ColorUp.Location = new System.Drawing.Point(6, 175);
            this.btnCore_ColorUp.Name = "btnCore_ColorUp";
            this.btnCore_ColorUp.Size = new System.Drawing.Size(65, 23);
            this.btnCore_ColorUp.TabIndex = 11;
            this.btnCore_ColorUp.Text = "Up";
            this.btnCore_ColorUp.UseVisualStyleBackColor = true;
            this.btnCore_ColorUp.Click += new System.EventHandler(this.btnCore_ColorUp_Click);
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.btnCore_ColorPresetDelete);
            this.tabPage6.Controls.Add(this.btnCore_ColorPresetLoad);
            this.tabPage6.Controls.Add(this.btnCore_ColorPresetSave);
            this.tabPage6.Controls.Add(this.label1);
            this.tabPage6.Controls.Add(this.txtCore_ColorPresetSaveName);
            this.tabPage6.Controls.Add(this.ddlCore_ColorPresets);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(143, 238);
            this.tabPage6.TabIndex = 1;
            this.tabPage6.Text = "Presets";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // btnCore_ColorPresetDelete
            // 
            this.btnCore_ColorPresetDelete.BackColor = System.Drawing.SystemColors.Control;
            this.btnCore_ColorPresetDelete.Location = new System.Drawing.Point(75, 33);
            this.btnCore_ColorPresetDelete.Name = "btnCore_ColorPresetDelete";
            this.btnCore_ColorPresetDelete.Size = new System.Drawing.Size(60, 23);
            this.btnCore_ColorPresetDelete.TabIndex = 13;
            this.btnCore_ColorPresetDelete.Text = "Delete";
            this.btnCore_ColorPresetDelete.UseVisualStyleBackColor = false;
            this.btnCore_ColorPresetDelete.Click += new System.EventHandler(this.btnCore_ColorPresetDelete_Click);
            // 
            // btnCore_ColorPresetLoad
            // 
            this.btnCore_ColorPresetLoad.BackColor = System.Drawing.SystemColors.Control;
            this.btnCore_ColorPresetLoad.Location = new System.Drawing.Point(9, 33);
            this.btnCore_ColorPresetLoad.Name = "btnCore_ColorPresetLoad";
            this.btnCore_ColorPresetLoad.Size = new System.Drawing.Size(60, 23);
            this.btnCore_ColorPresetLoad.TabIndex = 12;
            this.btnCore_ColorPresetLoad.Text = "Load";
            this.btnCore_ColorPresetLoad.UseVisualStyleBackColor = false;
            this.btnCore_ColorPresetLoad.Click += new System.EventHandler(this.btnCore_ColorPresetLoad_Click);
            // 
            // btnCore_ColorPresetSave
            // 
            this.btnCore_ColorPresetSave.BackColor = System.Drawing.SystemColors.Control;
            this.btnCore_ColorPresetSave.Location = new System.Drawing.Point(6, 101);
            this.btnCore_ColorPresetSave.Name = "btnCore_ColorPresetSave";
            this.btnCore_ColorPresetSave.Size = new System.Drawing.Size(75, 23);
            this.btnCore_ColorPresetSave.TabIndex = 11;
            this.btnCore_ColorPresetSave.Text = "Save";
            this.btnCore_ColorPresetSave.UseVisualStyleBackColor = false;
            this.btnCore_ColorPresetSave.Click += new System.EventHandler(this.btnCore_ColorPresetSave_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(118, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Save existing colors as:";
            // 
            // txtCore_ColorPresetSaveName
            // 
            this.txtCore_ColorPresetSaveName.Location = new System.Drawing.Point(6, 75);
            this.txtCore_ColorPresetSaveName.Name = "txtCore_ColorPresetSaveName";
            this.txtCore_ColorPresetSaveName.Size = new System.Drawing.Size(131, 20);
            this.txtCore_ColorPresetSaveName.TabIndex = 9;
            // 
            // ddlCore_ColorPresets
            // 
            this.ddlCore_ColorPresets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlCore_ColorPresets.FormattingEnabled = true;
            this.ddlCore_ColorPresets.Location = new System.Drawing.Point(6, 6);
            this.ddlCore_ColorPresets.Name = "ddlCore_ColorPresets";
            this.ddlCore_ColorPresets.Size = new System.Drawing.Size(131, 21);
            this.ddlCore_ColorPresets.TabIndex = 8;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.btnLoad_FromClipboard);
            this.tabPage4.Controls.Add(this.cboxExport_CopyCollapse);
            this.tabPage4.Controls.Add(this.btnExport_Copy);
            this.tabPage4.Controls.Add(this.txtExport);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(433, 694);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Import/Export";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // btnLoad_FromClipboard
            // 
            this.btnLoad_FromClipboard.Location = new System.Drawing.Point(8, 43);
            this.btnLoad_FromClipboard.Name = "btnLoad_FromClipboard";
            this.btnLoad_FromClipboard.Size = new System.Drawing.Size(150, 23);
            this.btnLoad_FromClipboard.TabIndex = 0;
            this.btnLoad_FromClipboard.Text = "Load JSON From Clipboard";
            this.btnLoad_FromClipboard.UseVisualStyleBackColor = true;
            this.btnLoad_FromClipboard.Click += new System.EventHandler(this.btnLoad_FromClipboard_Click);
            // 
            // cboxExport_CopyCollapse
            // 
            this.cboxExport_CopyCollapse.AutoSize = true;
            this.cboxExport_CopyCollapse.Location = new System.Drawing.Point(164, 18);
            this.cboxExport_CopyCollapse.Name = "cboxExport_CopyCollapse";
            this.cboxExport_CopyCollapse.Size = new System.Drawing.Size(97, 17);
            this.cboxExport_CopyCollapse.TabIndex = 2;
            this.cboxExport_CopyCollapse.Text = "Collapse JSON";
            this.cboxExport_CopyCollapse.UseVisualStyleBackColor = true;
            this.cboxExport_CopyCollapse.CheckedChanged += new System.EventHandler(this.cboxExport_CopyCollapse_CheckedChanged);
            // 
            // btnExport_Copy
            // 
            this.btnExport_Copy.Location = new System.Drawing.Point(8, 14);
            this.btnExport_Copy.Name = "btnExport_Copy";
            this.btnExport_Copy.Size = new System.Drawing.Size(150, 23);
            this.btnExport_Copy.TabIndex = 1;
            this.btnExport_Copy.Text = "Copy JSON to Clipboard";
            this.btnExport_Copy.UseVisualStyleBackColor = true;
            this.btnExport_Copy.Click += new System.EventHandler(this.btnExport_Copy_Click);
            // 
            // txtExport
            // 
            this.txtExport.Location = new System.Drawing.Point(3, 72);
            this.txtExport.Multiline = true;
            this.txtExport.Name = "txtExport";
            this.txtExport.Size = new System.Drawing.Size(427, 619);
            this.txtExport.TabIndex = 0;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.lblRenderOutput);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Size = new System.Drawing.Size(433, 694);
            this.tabPage7.TabIndex = 4;
            this.tabPage7.Text = "Render Output";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // lblRenderOutput
            // 
            this.lblRenderOutput.Location = new System.Drawing.Point(9, 4);
            this.lblRenderOutput.Name = "lblRenderOutput";
            this.lblRenderOutput.Size = new System.Drawing.Size(421, 690);
            this.lblRenderOutput.TabIndex = 0;
            this.lblRenderOutput.Text = "Render output";
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(3300, 2400);
            this.pictureBox.TabIndex = 10;
            this.pictureBox.TabStop = false;
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.panel1);
            this.splitContainerMain.Size = new System.Drawing.Size(1345, 720);
            this.splitContainerMain.SplitterDistance = 441;
            this.splitContainerMain.TabIndex = 11;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.pictureBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(900, 720);
            this.panel1.TabIndex = 11;
            // 
            // timerDebug
            // 
            this.timerDebug.Enabled = true;
            this.timerDebug.Tick += new System.EventHandler(this.timerDebug_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssLblDebug,
            this.tssLblDebug2,
            this.tssLblOutputProgress});
            this.statusStrip1.Location = new System.Drawing.Point(0, 723);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1345, 22);
            this.statusStrip1.TabIndex = 12;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tssLblDebug
            // 
            this.tssLblDebug.Name = "tssLblDebug";
            this.tssLblDebug.Size = new System.Drawing.Size(65, 17);
            this.tssLblDebug.Text = "tssLblDebug";
            // 
            // tssLblDebug2
            // 
            this.tssLblDebug2.Name = "tssLblDebug2";
            this.tssLblDebug2.Size = new System.Drawing.Size(71, 17);
            this.tssLblDebug2.Text = "tssLblDebug2";
            // 
            // tssLblOutputProgress
            // 
            this.tssLblOutputProgress.Name = "tssLblOutputProgress";
            this.tssLblOutputProgress.Size = new System.Drawing.Size(109, 17);
            this.tssLblOutputProgress.Text = "toolStripStatusLabel1";
            // 
            // cboxRandomizeNoise
            // 
            this.cboxRandomizeNoise.AutoSize = true;
            this.cboxRandomizeNoise.Checked = true;
            this.cboxRandomizeNoise.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cboxRandomizeNoise.Location = new System.Drawing.Point(8, 461);
            this.cboxRandomizeNoise.Name = "cboxRandomizeNoise";
            this.cboxRandomizeNoise.Size = new System.Drawing.Size(15, 14);
            this.cboxRandomizeNoise.TabIndex = 34;
            this.cboxRandomizeNoise.UseVisualStyleBackColor = true;
            // 
            // cboxRandomizeMain
            // 
            this.cboxRandomizeMain.AutoSize = true;
            this.cboxRandomizeMain.Checked = true;
            this.cboxRandomizeMain.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cboxRandomizeMain.Location = new System.Drawing.Point(8, 490);
            this.cboxRandomizeMain.Name = "cboxRandomizeMain";
            this.cboxRandomizeMain.Size = new System.Drawing.Size(15, 14);
            this.cboxRandomizeMain.TabIndex = 35;
            this.cboxRandomizeMain.UseVisualStyleBackColor = true;
            // 
            // cboxRandomizeMeta
            // 
            this.cboxRandomizeMeta.AutoSize = true;
            this.cboxRandomizeMeta.Checked = true;
            this.cboxRandomizeMeta.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cboxRandomizeMeta.Location = new System.Drawing.Point(8, 519);
            this.cboxRandomizeMeta.Name = "cboxRandomizeMeta";
            this.cboxRandomizeMeta.Size = new System.Drawing.Size(15, 14);
            this.cboxRandomizeMeta.TabIndex = 36;
            this.cboxRandomizeMeta.UseVisualStyleBackColor = true;
            // 
            // cboxRandomizeColors
            // 
            this.cboxRandomizeColors.AutoSize = true;
            this.cboxRandomizeColors.Checked = true;
            this.cboxRandomizeColors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cboxRandomizeColors.Location = new System.Drawing.Point(8, 548);
            this.cboxRandomizeColors.Name = "cboxRandomizeColors";
            this.cboxRandomizeColors.Size = new System.Drawing.Size(15, 14);
            this.cboxRandomizeColors.TabIndex = 37;
            this.cboxRandomizeColors.UseVisualStyleBackColor = true;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1345, 745);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.splitContainerMain);
            this.Name = "Main";
            this.Text = "Wire Mountain";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabControl2.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.ComboBox ddlCore_ColorPresets;
        private System.Windows.Forms.Button btnCore_ColorDown;
        private System.Windows.Forms.ListBox listCore_Colors;
        private System.Windows.Forms.Button btnCore_RemoveColor;
        private System.Windows.Forms.Button btnCore_ColorUp;
        private System.Windows.Forms.Button btnCore_AddColor;
        private System.Windows.Forms.Button btnCore_SelectColor;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtCore_ColorPresetSaveName;
        private System.Windows.Forms.Button btnCore_ColorPresetSave;
        private System.Windows.Forms.Button btnCore_ColorPresetLoad;
        private System.Windows.Forms.Button btnCore_ColorPresetDelete;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.PropertyGrid propertyGridCore;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Timer timerDebug;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tssLblDebug;
        private System.Windows.Forms.ToolStripStatusLabel tssLblDebug2;
        private System.Windows.Forms.ToolStripStatusLabel tssLblOutputProgress;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.Label lblRenderOutput;
        private System.Windows.Forms.TextBox txtExport;
        private System.Windows.Forms.Button btnExport_Copy;
        private System.Windows.Forms.CheckBox cboxExport_CopyCollapse;
        private System.Windows.Forms.Button btnLoad_FromClipboard;
        private System.Windows.Forms.Button btnExportSaveImage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtCoreSaveImageName;
        private System.Windows.Forms.ComboBox ddlCoreSaveImageFormat;
        private System.Windows.Forms.Button btnQuickSave;
        private System.Windows.Forms.Button btnRandomizeMainWave;
        private System.Windows.Forms.Button btnRandomizeNoise;
        private System.Windows.Forms.Button btnRandomizeColors;
        private System.Windows.Forms.Button btnRandomizeMetaWave;
        private System.Windows.Forms.Button btnRandomizeAll;
        private System.Windows.Forms.CheckBox cboxRandomizeNoise;
        private System.Windows.Forms.CheckBox cboxRandomizeColors;
        private System.Windows.Forms.CheckBox cboxRandomizeMeta;
        private System.Windows.Forms.CheckBox cboxRandomizeMain;
    }
}
