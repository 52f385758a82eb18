/*
 * Keeps a tile level as a grid of shorts in `map`, where -1 is empty and 0, 1 and 2 are drawing
 * layers, and lets the user build it in a Windows Forms editor. Toolbar buttons change `map` by
 * filling rows, growing random floors or tunnels by midpoint displacement, cutting walled rooms,
 * patching lone gaps and spreading background noise. Every change ends in a `pictureBox1` refresh,
 * and `doPaint` then draws the visible width × height part of `map` and the loaded entities,
 * scaled by zoom, in colors from the scheme chosen in the static `cfg`. `cfg` is read from
 * Map-Tool.xml and also supplies the text templates `doSave` uses to write levels; levels load
 * from XML or from a bitmap by brightness. Width, height and zoom are never cached: each read goes
 * back to the numeric controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Drawing.Imaging;
using System.IO;


namespace Glow
{
	/// <summary>
	/// The form owns all editor state. The button handlers change `map` or `entities` and then call
	/// `Refresh`, and only the paint path reads that state back.
	/// </summary>
	public class MapForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private NumericUpDown numericUpDownHill;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panelToolbar;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numericUpDownWidth;
		private System.Windows.Forms.NumericUpDown numericUpDownHeight;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown numericUpDownZoom;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown numericUpDownWall;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown numericUpDownThickness;
		private System.Windows.Forms.NumericUpDown numericUpDownBackUp;
		private System.Windows.Forms.NumericUpDown numericUpDownBackDown;
		private System.Windows.Forms.CheckBox checkBoxClose;
		private System.Windows.Forms.Button buttonFill;
		private System.Windows.Forms.Button buttonClear;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonAddLineInv;
		private System.Windows.Forms.Button buttonAddRoom;
		private System.Windows.Forms.Button buttonAddLine;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.NumericUpDown numericUpDownBack;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.NumericUpDown numericUpDownRWT;
		private System.Windows.Forms.NumericUpDown numericUpDownRHT;
		private System.Windows.Forms.NumericUpDown numericUpDownRWF;
		private System.Windows.Forms.NumericUpDown numericUpDownRHF;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button buttonRandom;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.NumericUpDown numericUpDownRndFloors;
		private System.Windows.Forms.NumericUpDown numericUpDownRndRooms;
		private System.Windows.Forms.CheckBox checkBoxInv;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.NumericUpDown numericUpDownRetries;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button buttonFillBG;

		/// <summary>
		/// Set to false once the save warning has been shown, so the warning appears only after the
		/// first XML level is opened.
		/// </summary>
		private bool doWarning = true;
		private System.Windows.Forms.Button buttonOpen;

		/// <summary>
		/// Always 1000 × 1000, the upper limit of the width and height controls, and indexed as [x,
		/// y]. Only the top-left width × height part is drawn and saved, but several fills write
		/// the whole array.
		/// </summary>
		private short[,] map           = new short[1000, 1000];
		/// <summary>
		/// Filled from the Entity nodes of an opened XML level and drawn over the tiles. Clear and
		/// random generation empty it, and `doSave` does not write it.
		/// </summary>
		private EntityList entities   = new EntityList();
		private System.Random rand     = new Random();
		/// <summary>
		/// Holds screen mouse position minus `AutoScrollPosition` from the last mouse-down. Mouse
		/// moves subtract the current mouse position from it to get the drag-scroll offset.
		/// </summary>
		private System.Drawing.Point scrollDelta = new System.Drawing.Point(0, 0);
		private ComboBox comboBoxSetBG;
		private ComboBox comboBoxSet;
		/// <summary>
		/// Shared by parsing and saving. It stays an empty document until `loadConfig` finds the
		/// file.
		/// </summary>
		public static XmlDocument cfg = new XmlDocument();
		/// <summary>
		/// Forces "." as the decimal separator, so the config's alpha values parse the same way
		/// under any user culture.
		/// </summary>
		public static NumberFormatInfo provider = new NumberFormatInfo();
		private System.Windows.Forms.Button buttonOptimize;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Button buttonFractal;
		private System.Windows.Forms.CheckBox checkBoxSymmetry;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.GroupBox groupBox5;

		/** Konstruktor **/
		public MapForm()
		{
			InitializeComponent();
			// Double buffering for the form's own painting, so redraws do not flicker.
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			provider.NumberDecimalSeparator = ".";

			// Clears the whole map to empty (-1) before any paint can run.
			doFill(-1);
			// Index 0 is "Platte Set 1" and index 4 is "Platte BG Set 1". They are the defaults
			// that `doSave` writes for the layers.
			comboBoxSet.SelectedIndex = 0;
			comboBoxSetBG.SelectedIndex = 4;
			// Runs last because it fills `comboBoxScheme`, and selecting a scheme triggers
			// painting, which needs the controls above.
			loadConfig();
		}

		/**
		 * Kurzer Schreibzug für die Breite
		 */
		private int width
		{
			// The decimal control value is truncated to int. The setter throws if the value is
			// outside the control's range of 32..1000, and callers such as `doOpen` rely on
			// catching that.
			get { return (int)numericUpDownWidth.Value; }
			set { numericUpDownWidth.Value = value; }
		}

		/**
		 * Kurzer Schreibzug für die Höhe
		 */
		private int height
		{
			// Same as width, with a range of 22..1000. Changing it raises `ValueChanged`, which
			// repaints at once through `doRefresh`.
			get { return (int)numericUpDownHeight.Value; }
			set { numericUpDownHeight.Value = value; }
		}

		/**
		 * Kurzer Schreibzug für den Zoom
		 */
		private int zoom
		{
			// The control holds percent in steps of 100, from 100 to 3200. Dividing by 100 gives
			// pixels per tile, so 300 gives 3.
			get { return (int)(numericUpDownZoom.Value / 100); }
			set { numericUpDownZoom.Value = value * 100; }
		}
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.ComboBox comboBoxScheme;

		/**
		 * Lädt die Konfigurationsdatei
		 */
		private bool loadConfig()
		{
			// Looks for the config next to the executable. Without it the scheme list stays empty
			// and nothing but the grey area can be painted.
			string file = Application.StartupPath + Path.DirectorySeparatorChar + "Map-Tool.xml";
			if(!System.IO.File.Exists(file))
			{
				MessageBox.Show(this, file + "\r\nnicht gefunden!", "Fehler");
				return false;
			}

			// With the resolver set to null, loading does not fetch any external DTDs or entities
			// named in the file.
			cfg.XmlResolver = null;
			cfg.Load(file);

			// The old index is kept so a reload can keep the user's scheme.
			int selected = comboBoxScheme.SelectedIndex;
			// The handler is detached because clearing the items and setting `SelectedIndex` would
			// call `comboBoxScheme_SelectedIndexChanged`, which calls `loadConfig` again and would
			// recurse.
			comboBoxScheme.SelectedIndexChanged -= new System.EventHandler(this.comboBoxScheme_SelectedIndexChanged);
			comboBoxScheme.Items.Clear();

			// Each Colorscheme child of the root element adds its name attribute as an entry, in
			// document order.
			foreach(XmlNode node in cfg.SelectNodes("*/Colorscheme/@name"))
				comboBoxScheme.Items.Add(node.Value);

			// On the first load `selected` is -1, which passes this test and leaves nothing
			// selected. The next check then picks entry 0.
			if(selected < comboBoxScheme.Items.Count)
				comboBoxScheme.SelectedIndex = selected;

			if(comboBoxScheme.SelectedIndex < 0 && comboBoxScheme.Items.Count > 0)
				comboBoxScheme.SelectedIndex = 0;

			// The handler is reattached only after the list is stable, so later user changes
			// reload and repaint.
			comboBoxScheme.SelectedIndexChanged += new System.EventHandler(this.comboBoxScheme_SelectedIndexChanged);
			return true;
		}

		/// <summary>
		/// Standard designer dispose: disposes the component container when disposing is true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Forms-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MapForm));
			this.panelToolbar = new System.Windows.Forms.Panel();
			this.buttonFillBG = new System.Windows.Forms.Button();
			this.buttonFill = new System.Windows.Forms.Button();
			this.numericUpDownBack = new System.Windows.Forms.NumericUpDown();
			this.buttonClear = new System.Windows.Forms.Button();
			this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.comboBoxSetBG = new System.Windows.Forms.ComboBox();
			this.comboBoxSet = new System.Windows.Forms.ComboBox();
			this.label18 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.buttonRandom = new System.Windows.Forms.Button();
			this.numericUpDownRetries = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRndFloors = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRndRooms = new System.Windows.Forms.NumericUpDown();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.checkBoxInv = new System.Windows.Forms.CheckBox();
			this.buttonOptimize = new System.Windows.Forms.Button();
			this.buttonFractal = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonAddRoom = new System.Windows.Forms.Button();
			this.numericUpDownRHF = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRWF = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRHT = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRWT = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownWall = new System.Windows.Forms.NumericUpDown();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.checkBoxClose = new System.Windows.Forms.CheckBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonAddLine = new System.Windows.Forms.Button();
			this.buttonAddLineInv = new System.Windows.Forms.Button();
			this.numericUpDownHill = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownThickness = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBackUp = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBackDown = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.checkBoxSymmetry = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownZoom = new System.Windows.Forms.NumericUpDown();
			this.comboBoxScheme = new System.Windows.Forms.ComboBox();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panelToolbar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBack)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRndFloors)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRndRooms)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRHF)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRWF)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRHT)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRWT)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWall)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHill)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBackUp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBackDown)).BeginInit();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownZoom)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelToolbar
			// 
			this.panelToolbar.Controls.Add(this.buttonFillBG);
			this.panelToolbar.Controls.Add(this.buttonFill);
			this.panelToolbar.Controls.Add(this.numericUpDownBack);
			this.panelToolbar.Controls.Add(this.buttonClear);
			this.panelToolbar.Controls.Add(this.numericUpDownHeight);
			this.panelToolbar.Controls.Add(this.numericUpDownWidth);
			this.panelToolbar.Controls.Add(this.groupBox4);
			this.panelToolbar.Controls.Add(this.groupBox3);
			this.panelToolbar.Controls.Add(this.label9);
			this.panelToolbar.Controls.Add(this.groupBox2);
			this.panelToolbar.Controls.Add(this.groupBox1);
			this.panelToolbar.Controls.Add(this.label3);
			this.panelToolbar.Controls.Add(this.label2);
			this.panelToolbar.Controls.Add(this.groupBox5);
			this.panelToolbar.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelToolbar.Location = new System.Drawing.Point(448, 0);
			this.panelToolbar.Name = "panelToolbar";
			this.panelToolbar.Size = new System.Drawing.Size(344, 574);
			this.panelToolbar.TabIndex = 0;
			// 
			// buttonFillBG
			// 
			this.buttonFillBG.Location = new System.Drawing.Point(16, 216);
			this.buttonFillBG.Name = "buttonFillBG";
			this.buttonFillBG.Size = new System.Drawing.Size(144, 23);
			this.buttonFillBG.TabIndex = 10;
			this.buttonFillBG.Text = "Hintergrundebene füllen";
			this.buttonFillBG.Click += new System.EventHandler(this.buttonFillBG_Click);
			// 
			// buttonFill
			// 
			this.buttonFill.Location = new System.Drawing.Point(16, 192);
			this.buttonFill.Name = "buttonFill";
			this.buttonFill.Size = new System.Drawing.Size(144, 23);
			this.buttonFill.TabIndex = 9;
			this.buttonFill.Text = "Normale Ebene &füllen";
			this.buttonFill.Click += new System.EventHandler(this.buttonFill_Click);
			// 
			// numericUpDownBack
			// 
			this.numericUpDownBack.Increment = new decimal(new int[] {
																		 2,
																		 0,
																		 0,
																		 0});
			this.numericUpDownBack.Location = new System.Drawing.Point(112, 168);
			this.numericUpDownBack.Name = "numericUpDownBack";
			this.numericUpDownBack.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownBack.TabIndex = 8;
			this.numericUpDownBack.Value = new decimal(new int[] {
																	 100,
																	 0,
																	 0,
																	 0});
			// 
			// buttonClear
			// 
			this.buttonClear.Location = new System.Drawing.Point(16, 136);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.Size = new System.Drawing.Size(144, 23);
			this.buttonClear.TabIndex = 6;
			this.buttonClear.Text = "Alles &löschen";
			this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
			// 
			// numericUpDownHeight
			// 
			this.numericUpDownHeight.Increment = new decimal(new int[] {
																		   10,
																		   0,
																		   0,
																		   0});
			this.numericUpDownHeight.Location = new System.Drawing.Point(112, 112);
			this.numericUpDownHeight.Maximum = new decimal(new int[] {
																		 1000,
																		 0,
																		 0,
																		 0});
			this.numericUpDownHeight.Minimum = new decimal(new int[] {
																		 22,
																		 0,
																		 0,
																		 0});
			this.numericUpDownHeight.Name = "numericUpDownHeight";
			this.numericUpDownHeight.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownHeight.TabIndex = 5;
			this.numericUpDownHeight.Value = new decimal(new int[] {
																	   50,
																	   0,
																	   0,
																	   0});
			this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.doRefresh);
			// 
			// numericUpDownWidth
			// 
			this.numericUpDownWidth.Increment = new decimal(new int[] {
																		  10,
																		  0,
																		  0,
																		  0});
			this.numericUpDownWidth.Location = new System.Drawing.Point(112, 88);
			this.numericUpDownWidth.Maximum = new decimal(new int[] {
																		1000,
																		0,
																		0,
																		0});
			this.numericUpDownWidth.Minimum = new decimal(new int[] {
																		32,
																		0,
																		0,
																		0});
			this.numericUpDownWidth.Name = "numericUpDownWidth";
			this.numericUpDownWidth.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownWidth.TabIndex = 3;
			this.numericUpDownWidth.Value = new decimal(new int[] {
																	  100,
																	  0,
																	  0,
																	  0});
			this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.doRefresh);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.buttonOpen);
			this.groupBox4.Controls.Add(this.buttonSave);
			this.groupBox4.Controls.Add(this.comboBoxSetBG);
			this.groupBox4.Controls.Add(this.comboBoxSet);
			this.groupBox4.Controls.Add(this.label18);
			this.groupBox4.Controls.Add(this.label17);
			this.groupBox4.Location = new System.Drawing.Point(8, 464);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(328, 96);
			this.groupBox4.TabIndex = 14;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Speichern";
			// 
			// buttonOpen
			// 
			this.buttonOpen.Location = new System.Drawing.Point(8, 64);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(64, 23);
			this.buttonOpen.TabIndex = 0;
			this.buttonOpen.Text = "Ö&ffnen...";
			this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(80, 64);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(240, 23);
			this.buttonSave.TabIndex = 5;
			this.buttonSave.Text = "&Speichern unter...";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// comboBoxSetBG
			// 
			this.comboBoxSetBG.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSetBG.Items.AddRange(new object[] {
															   "Platte Set 1",
															   "Platte Set 2",
															   "Platte Set 3",
															   "Platte Set 4",
															   "Platte BG Set 1",
															   "Platte BG Set 2",
															   "Platte BG Set 3",
															   "Platte BG Set 4",
															   "BlutPlatte Set 1",
															   "BlutPlatte Set 2",
															   "BlutPlatte Set 3",
															   "BlutPlatte Set 4"});
			this.comboBoxSetBG.Location = new System.Drawing.Point(176, 40);
			this.comboBoxSetBG.MaxDropDownItems = 12;
			this.comboBoxSetBG.Name = "comboBoxSetBG";
			this.comboBoxSetBG.Size = new System.Drawing.Size(144, 21);
			this.comboBoxSetBG.TabIndex = 4;
			// 
			// comboBoxSet
			// 
			this.comboBoxSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSet.Items.AddRange(new object[] {
															 "Platte Set 1",
															 "Platte Set 2",
															 "Platte Set 3",
															 "Platte Set 4",
															 "Platte BG Set 1",
															 "Platte BG Set 2",
															 "Platte BG Set 3",
															 "Platte BG Set 4",
															 "BlutPlatte Set 1",
															 "BlutPlatte Set 2",
															 "BlutPlatte Set 3",
															 "BlutPlatte Set 4"});
			this.comboBoxSet.Location = new System.Drawing.Point(176, 16);
			this.comboBoxSet.MaxDropDownItems = 12;
			this.comboBoxSet.Name = "comboBoxSet";
			this.comboBoxSet.Size = new System.Drawing.Size(144, 21);
			this.comboBoxSet.TabIndex = 2;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(80, 44);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(98, 16);
			this.label18.TabIndex = 3;
			this.label18.Text = "Hintergrundebene:";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(80, 20);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(86, 16);
			this.label17.TabIndex = 1;
			this.label17.Text = "Normale Ebene:";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.buttonRandom);
			this.groupBox3.Controls.Add(this.numericUpDownRetries);
			this.groupBox3.Controls.Add(this.numericUpDownRndFloors);
			this.groupBox3.Controls.Add(this.numericUpDownRndRooms);
			this.groupBox3.Controls.Add(this.label16);
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Controls.Add(this.label14);
			this.groupBox3.Controls.Add(this.checkBoxInv);
			this.groupBox3.Controls.Add(this.buttonOptimize);
			this.groupBox3.Controls.Add(this.buttonFractal);
			this.groupBox3.Location = new System.Drawing.Point(8, 248);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(160, 208);
			this.groupBox3.TabIndex = 11;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Zufall";
			// 
			// buttonRandom
			// 
			this.buttonRandom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonRandom.Location = new System.Drawing.Point(8, 120);
			this.buttonRandom.Name = "buttonRandom";
			this.buttonRandom.Size = new System.Drawing.Size(144, 23);
			this.buttonRandom.TabIndex = 7;
			this.buttonRandom.Text = "&Zufallslevel";
			this.buttonRandom.Click += new System.EventHandler(this.buttonRandom_Click);
			// 
			// numericUpDownRetries
			// 
			this.numericUpDownRetries.Increment = new decimal(new int[] {
																			10,
																			0,
																			0,
																			0});
			this.numericUpDownRetries.Location = new System.Drawing.Point(104, 24);
			this.numericUpDownRetries.Maximum = new decimal(new int[] {
																		  10000,
																		  0,
																		  0,
																		  0});
			this.numericUpDownRetries.Minimum = new decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			this.numericUpDownRetries.Name = "numericUpDownRetries";
			this.numericUpDownRetries.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownRetries.TabIndex = 1;
			this.numericUpDownRetries.Value = new decimal(new int[] {
																		100,
																		0,
																		0,
																		0});
			// 
			// numericUpDownRndFloors
			// 
			this.numericUpDownRndFloors.Location = new System.Drawing.Point(104, 48);
			this.numericUpDownRndFloors.Maximum = new decimal(new int[] {
																			10000,
																			0,
																			0,
																			0});
			this.numericUpDownRndFloors.Name = "numericUpDownRndFloors";
			this.numericUpDownRndFloors.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownRndFloors.TabIndex = 3;
			this.numericUpDownRndFloors.Value = new decimal(new int[] {
																		  5,
																		  0,
																		  0,
																		  0});
			// 
			// numericUpDownRndRooms
			// 
			this.numericUpDownRndRooms.Location = new System.Drawing.Point(104, 72);
			this.numericUpDownRndRooms.Maximum = new decimal(new int[] {
																		   10000,
																		   0,
																		   0,
																		   0});
			this.numericUpDownRndRooms.Name = "numericUpDownRndRooms";
			this.numericUpDownRndRooms.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownRndRooms.TabIndex = 5;
			this.numericUpDownRndRooms.Value = new decimal(new int[] {
																		 3,
																		 0,
																		 0,
																		 0});
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(8, 26);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(86, 16);
			this.label16.TabIndex = 0;
			this.label16.Text = "Regelmäßigkeit:";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(8, 74);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(82, 16);
			this.label15.TabIndex = 4;
			this.label15.Text = "Anzahl Räume:";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(8, 50);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 16);
			this.label14.TabIndex = 2;
			this.label14.Text = "Anzahl Böden:";
			// 
			// checkBoxInv
			// 
			this.checkBoxInv.Location = new System.Drawing.Point(8, 96);
			this.checkBoxInv.Name = "checkBoxInv";
			this.checkBoxInv.Size = new System.Drawing.Size(144, 16);
			this.checkBoxInv.TabIndex = 6;
			this.checkBoxInv.Text = "Unterirdisch";
			// 
			// buttonOptimize
			// 
			this.buttonOptimize.Location = new System.Drawing.Point(8, 176);
			this.buttonOptimize.Name = "buttonOptimize";
			this.buttonOptimize.Size = new System.Drawing.Size(144, 23);
			this.buttonOptimize.TabIndex = 8;
			this.buttonOptimize.Text = "Weniger kleine Steine";
			this.buttonOptimize.Click += new System.EventHandler(this.buttonOptimize_Click);
			// 
			// buttonFractal
			// 
			this.buttonFractal.Location = new System.Drawing.Point(8, 152);
			this.buttonFractal.Name = "buttonFractal";
			this.buttonFractal.Size = new System.Drawing.Size(144, 23);
			this.buttonFractal.TabIndex = 15;
			this.buttonFractal.Text = "Hintergrund verrauschen";
			this.buttonFractal.Click += new System.EventHandler(this.buttonFractal_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(16, 170);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(72, 16);
			this.label9.TabIndex = 7;
			this.label9.Text = "Füllhöhe (%):";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.buttonAddRoom);
			this.groupBox2.Controls.Add(this.numericUpDownRHF);
			this.groupBox2.Controls.Add(this.numericUpDownRWF);
			this.groupBox2.Controls.Add(this.numericUpDownRHT);
			this.groupBox2.Controls.Add(this.numericUpDownRWT);
			this.groupBox2.Controls.Add(this.numericUpDownWall);
			this.groupBox2.Controls.Add(this.label12);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.checkBoxClose);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Location = new System.Drawing.Point(176, 304);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(160, 152);
			this.groupBox2.TabIndex = 13;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Räume";
			// 
			// buttonAddRoom
			// 
			this.buttonAddRoom.Location = new System.Drawing.Point(8, 120);
			this.buttonAddRoom.Name = "buttonAddRoom";
			this.buttonAddRoom.Size = new System.Drawing.Size(144, 23);
			this.buttonAddRoom.TabIndex = 11;
			this.buttonAddRoom.Text = "&Raum hinzufügen";
			this.buttonAddRoom.Click += new System.EventHandler(this.buttonRoom_Click);
			// 
			// numericUpDownRHF
			// 
			this.numericUpDownRHF.Increment = new decimal(new int[] {
																		2,
																		0,
																		0,
																		0});
			this.numericUpDownRHF.Location = new System.Drawing.Point(48, 72);
			this.numericUpDownRHF.Maximum = new decimal(new int[] {
																	  1000,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRHF.Minimum = new decimal(new int[] {
																	  4,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRHF.Name = "numericUpDownRHF";
			this.numericUpDownRHF.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRHF.TabIndex = 7;
			this.numericUpDownRHF.Value = new decimal(new int[] {
																	6,
																	0,
																	0,
																	0});
			this.numericUpDownRHF.ValueChanged += new System.EventHandler(this.numericUpDownRHF_ValueChanged);
			// 
			// numericUpDownRWF
			// 
			this.numericUpDownRWF.Increment = new decimal(new int[] {
																		2,
																		0,
																		0,
																		0});
			this.numericUpDownRWF.Location = new System.Drawing.Point(48, 48);
			this.numericUpDownRWF.Maximum = new decimal(new int[] {
																	  1000,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRWF.Minimum = new decimal(new int[] {
																	  4,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRWF.Name = "numericUpDownRWF";
			this.numericUpDownRWF.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRWF.TabIndex = 3;
			this.numericUpDownRWF.Value = new decimal(new int[] {
																	8,
																	0,
																	0,
																	0});
			this.numericUpDownRWF.ValueChanged += new System.EventHandler(this.numericUpDownRWF_ValueChanged);
			// 
			// numericUpDownRHT
			// 
			this.numericUpDownRHT.Increment = new decimal(new int[] {
																		2,
																		0,
																		0,
																		0});
			this.numericUpDownRHT.Location = new System.Drawing.Point(112, 72);
			this.numericUpDownRHT.Maximum = new decimal(new int[] {
																	  1000,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRHT.Minimum = new decimal(new int[] {
																	  4,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRHT.Name = "numericUpDownRHT";
			this.numericUpDownRHT.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRHT.TabIndex = 9;
			this.numericUpDownRHT.Value = new decimal(new int[] {
																	16,
																	0,
																	0,
																	0});
			this.numericUpDownRHT.ValueChanged += new System.EventHandler(this.numericUpDownRHT_ValueChanged);
			// 
			// numericUpDownRWT
			// 
			this.numericUpDownRWT.Increment = new decimal(new int[] {
																		2,
																		0,
																		0,
																		0});
			this.numericUpDownRWT.Location = new System.Drawing.Point(112, 48);
			this.numericUpDownRWT.Maximum = new decimal(new int[] {
																	  1000,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRWT.Minimum = new decimal(new int[] {
																	  4,
																	  0,
																	  0,
																	  0});
			this.numericUpDownRWT.Name = "numericUpDownRWT";
			this.numericUpDownRWT.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRWT.TabIndex = 5;
			this.numericUpDownRWT.Value = new decimal(new int[] {
																	64,
																	0,
																	0,
																	0});
			this.numericUpDownRWT.ValueChanged += new System.EventHandler(this.numericUpDownRWT_ValueChanged);
			// 
			// numericUpDownWall
			// 
			this.numericUpDownWall.Increment = new decimal(new int[] {
																		 2,
																		 0,
																		 0,
																		 0});
			this.numericUpDownWall.Location = new System.Drawing.Point(104, 24);
			this.numericUpDownWall.Maximum = new decimal(new int[] {
																	   1000,
																	   0,
																	   0,
																	   0});
			this.numericUpDownWall.Name = "numericUpDownWall";
			this.numericUpDownWall.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownWall.TabIndex = 1;
			this.numericUpDownWall.Value = new decimal(new int[] {
																	 4,
																	 0,
																	 0,
																	 0});
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(8, 74);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(34, 16);
			this.label12.TabIndex = 6;
			this.label12.Text = "Höhe:";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(8, 50);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(37, 16);
			this.label13.TabIndex = 2;
			this.label13.Text = "Breite:";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(8, 26);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(68, 16);
			this.label5.TabIndex = 0;
			this.label5.Text = "Wandstärke:";
			// 
			// checkBoxClose
			// 
			this.checkBoxClose.Location = new System.Drawing.Point(8, 96);
			this.checkBoxClose.Name = "checkBoxClose";
			this.checkBoxClose.Size = new System.Drawing.Size(144, 16);
			this.checkBoxClose.TabIndex = 10;
			this.checkBoxClose.Text = "Rückwand";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(90, 50);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(19, 16);
			this.label10.TabIndex = 4;
			this.label10.Text = "bis";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(90, 74);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(19, 16);
			this.label11.TabIndex = 8;
			this.label11.Text = "bis";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.buttonAddLine);
			this.groupBox1.Controls.Add(this.buttonAddLineInv);
			this.groupBox1.Controls.Add(this.numericUpDownHill);
			this.groupBox1.Controls.Add(this.numericUpDownThickness);
			this.groupBox1.Controls.Add(this.numericUpDownBackUp);
			this.groupBox1.Controls.Add(this.numericUpDownBackDown);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.checkBoxSymmetry);
			this.groupBox1.Location = new System.Drawing.Point(176, 96);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(160, 200);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Böden";
			// 
			// buttonAddLine
			// 
			this.buttonAddLine.Location = new System.Drawing.Point(8, 144);
			this.buttonAddLine.Name = "buttonAddLine";
			this.buttonAddLine.Size = new System.Drawing.Size(144, 23);
			this.buttonAddLine.TabIndex = 8;
			this.buttonAddLine.Text = "&Boden hinzufügen";
			this.buttonAddLine.Click += new System.EventHandler(this.buttonLine_Click);
			// 
			// buttonAddLineInv
			// 
			this.buttonAddLineInv.Location = new System.Drawing.Point(8, 168);
			this.buttonAddLineInv.Name = "buttonAddLineInv";
			this.buttonAddLineInv.Size = new System.Drawing.Size(144, 23);
			this.buttonAddLineInv.TabIndex = 9;
			this.buttonAddLineInv.Text = "&Tunnel hinzufügen";
			this.buttonAddLineInv.Click += new System.EventHandler(this.buttonLineInv_Click);
			// 
			// numericUpDownHill
			// 
			this.numericUpDownHill.DecimalPlaces = 1;
			this.numericUpDownHill.Increment = new decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 65536});
			this.numericUpDownHill.Location = new System.Drawing.Point(104, 24);
			this.numericUpDownHill.Minimum = new decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   65536});
			this.numericUpDownHill.Name = "numericUpDownHill";
			this.numericUpDownHill.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownHill.TabIndex = 1;
			this.numericUpDownHill.Value = new decimal(new int[] {
																	 2,
																	 0,
																	 0,
																	 0});
			// 
			// numericUpDownThickness
			// 
			this.numericUpDownThickness.Location = new System.Drawing.Point(104, 48);
			this.numericUpDownThickness.Maximum = new decimal(new int[] {
																			1000,
																			0,
																			0,
																			0});
			this.numericUpDownThickness.Name = "numericUpDownThickness";
			this.numericUpDownThickness.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownThickness.TabIndex = 3;
			this.numericUpDownThickness.Value = new decimal(new int[] {
																		  4,
																		  0,
																		  0,
																		  0});
			// 
			// numericUpDownBackUp
			// 
			this.numericUpDownBackUp.Location = new System.Drawing.Point(104, 72);
			this.numericUpDownBackUp.Maximum = new decimal(new int[] {
																		 1000,
																		 0,
																		 0,
																		 0});
			this.numericUpDownBackUp.Name = "numericUpDownBackUp";
			this.numericUpDownBackUp.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownBackUp.TabIndex = 5;
			this.numericUpDownBackUp.Value = new decimal(new int[] {
																	   6,
																	   0,
																	   0,
																	   0});
			// 
			// numericUpDownBackDown
			// 
			this.numericUpDownBackDown.Location = new System.Drawing.Point(104, 96);
			this.numericUpDownBackDown.Maximum = new decimal(new int[] {
																		   1000,
																		   0,
																		   0,
																		   0});
			this.numericUpDownBackDown.Name = "numericUpDownBackDown";
			this.numericUpDownBackDown.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownBackDown.TabIndex = 7;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(8, 50);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(36, 16);
			this.label6.TabIndex = 2;
			this.label6.Text = "Dicke:";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(8, 74);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(88, 16);
			this.label7.TabIndex = 4;
			this.label7.Text = "Rückwand hoch:";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(8, 98);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(93, 16);
			this.label8.TabIndex = 6;
			this.label8.Text = "Rückwand runter:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(8, 26);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(50, 16);
			this.label4.TabIndex = 0;
			this.label4.Text = "Glättung:";
			// 
			// checkBoxSymmetry
			// 
			this.checkBoxSymmetry.Location = new System.Drawing.Point(8, 120);
			this.checkBoxSymmetry.Name = "checkBoxSymmetry";
			this.checkBoxSymmetry.Size = new System.Drawing.Size(144, 16);
			this.checkBoxSymmetry.TabIndex = 10;
			this.checkBoxSymmetry.Text = "Symmetrisch";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(16, 114);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(69, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Höhe (Tiles):";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 90);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Breite (Tiles):";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.label19);
			this.groupBox5.Controls.Add(this.label1);
			this.groupBox5.Controls.Add(this.numericUpDownZoom);
			this.groupBox5.Controls.Add(this.comboBoxScheme);
			this.groupBox5.Location = new System.Drawing.Point(8, 8);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(328, 72);
			this.groupBox5.TabIndex = 16;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Ansicht";
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(8, 43);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(70, 16);
			this.label19.TabIndex = 16;
			this.label19.Text = "Farbschema:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(57, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Zoom (%):";
			// 
			// numericUpDownZoom
			// 
			this.numericUpDownZoom.Increment = new decimal(new int[] {
																		 100,
																		 0,
																		 0,
																		 0});
			this.numericUpDownZoom.Location = new System.Drawing.Point(104, 16);
			this.numericUpDownZoom.Maximum = new decimal(new int[] {
																	   3200,
																	   0,
																	   0,
																	   0});
			this.numericUpDownZoom.Minimum = new decimal(new int[] {
																	   100,
																	   0,
																	   0,
																	   0});
			this.numericUpDownZoom.Name = "numericUpDownZoom";
			this.numericUpDownZoom.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownZoom.TabIndex = 1;
			this.numericUpDownZoom.Value = new decimal(new int[] {
																	 300,
																	 0,
																	 0,
																	 0});
			this.numericUpDownZoom.ValueChanged += new System.EventHandler(this.doRefresh);
			// 
			// comboBoxScheme
			// 
			this.comboBoxScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxScheme.Location = new System.Drawing.Point(104, 40);
			this.comboBoxScheme.MaxDropDownItems = 12;
			this.comboBoxScheme.Name = "comboBoxScheme";
			this.comboBoxScheme.Size = new System.Drawing.Size(216, 21);
			this.comboBoxScheme.TabIndex = 15;
			this.comboBoxScheme.SelectedIndexChanged += new System.EventHandler(this.comboBoxScheme_SelectedIndexChanged);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "xml";
			this.saveFileDialog1.Filter = "Level (*.xml)|*.xml|Bitmap (*.bmp)|*.bmp|PNG (*.png)|*.png|Alle Dateien (*.*)|*.*" +
				"";
			this.saveFileDialog1.Title = "Speichern unter";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Level (*.xml)|*.xml|Bitmap (*.bmp)|*.bmp|Alle Dateien (*.*)|*.*";
			this.openFileDialog1.Title = "Öffnen";
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.Black;
			this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter1.Location = new System.Drawing.Point(447, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(1, 574);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(447, 574);
			this.panel1.TabIndex = 2;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.NoMove2D;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(300, 150);
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MapForm_MouseMove);
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			// 
			// MapForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 574);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelToolbar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MapForm";
			this.Text = "Glow Map-Tool von Erika Beispiel";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MapForm_MouseMove);
			this.panelToolbar.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBack)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRndFloors)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRndRooms)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRHF)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRWF)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRHT)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRWT)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownWall)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHill)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBackUp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBackDown)).EndInit();
			this.groupBox5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownZoom)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/**
		 * Programm-Einstiegspunkt
		 */
		[STAThread]
		static void Main()
		{
			// Runs the message loop on an STA thread, which Windows Forms dialogs such as the file
			// dialogs require.
			Application.Run(new MapForm());
		}

		/**
		 * Frischt die Anzeige auf
		 *
		 * @param sender  Aufrufer
		 * @param e       Event
		 */
		private void doRefresh(object sender, System.EventArgs e)
		{
			// Wired to the width, height and zoom controls, so any size change redraws at once.
			pictureBox1.Refresh();
		}

		/**
		 * Zeichnet die Karte ;)
		 *
		 * @param sender  Aufrufer
		 * @param e       Event
		 */
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs  e)
		{
			// The grey fill covers the map area first, so it stays visible when `doPaint` returns
			// early because a scheme node is missing.
			using(Brush grey = new System.Drawing.SolidBrush(Color.FromArgb(255, 127, 127, 127)))
				e.Graphics.FillRectangle(grey, 0, 0, width * zoom, height * zoom);

			doPaint(e.Graphics);
		}

		/**
		 * Parset die Farbe einer xml.Node. (Attribute alpha, red, green, blue)
		 *
		 * @param node
		 * @return  Die geparste Farbe
		 */
		private static Color parseColor(XmlNode node)
		{
			// Alpha is a fraction scaled to 0..255 and capped at 255; for example 0.5 gives 127.5,
			// which `Math.Round` turns into 128. Red, green and blue are taken as whole numbers.
			// All four attributes must be present.
			return Color.FromArgb(
				Math.Min(255, (int)Math.Round((Convert.ToDouble(node.Attributes["alpha"].Value, provider) * 255))),
				Convert.ToInt32(node.Attributes["red"  ].Value, provider),
				Convert.ToInt32(node.Attributes["green"].Value, provider),
				Convert.ToInt32(node.Attributes["blue" ].Value, provider)
				);
		}

		/**
		 * Zeichnet die Karte -- hier werden auch die berechneten Entities gezeichnet
		 *
		 * @param g  Graphics-Objekt
		 */
		private void doPaint(Graphics g)
		{
			// The local copies shadow the properties, so each control is read once rather than for
			// every tile.
			int width  = this.width;
			int height = this.height;
			int zoom   = this.zoom;
			XmlNode node;
			// The picture box is sized to the map plus two tile columns plus 105 pixels for the
			// size marker and caption. The panel's AutoScroll then shows scrollbars when this is
			// larger than the view.
			this.pictureBox1.Size = new System.Drawing.Size((width + 2) * zoom + 105, height * zoom);

			// Map values 0..2 index this array directly, so the scheme must define Layer ids 0, 1
			// and 2. Drawing stops if any one is missing.
			Brush[] layerColor = new Brush[3];
			for(int i = 0; i <= 2; i++)
			{
				if((node = cfg.SelectSingleNode("*/Colorscheme[@name='" + this.comboBoxScheme.SelectedItem + "']/Layer[@id=" + i + "]")) == null)
					return; // error
				layerColor[i] = new SolidBrush(parseColor(node));
			}

			// Entities without a color of their own use this color for their fill, their movement
			// line and their target box.
			if((node = cfg.SelectSingleNode("*/Colorscheme[@name='" + this.comboBoxScheme.SelectedItem + "']/Entities")) == null)
				return; // error
			Color cEntity = parseColor(node);
			Brush bEntity = new System.Drawing.SolidBrush(cEntity);
			Pen   pEntity = new System.Drawing.Pen(cEntity);

			if((node = cfg.SelectSingleNode("*/Colorscheme[@name='" + this.comboBoxScheme.SelectedItem + "']/Background")) == null)
				return; // error

			// Black goes under the background color, so a partly transparent background blends
			// with black rather than with the grey.
			g.FillRectangle(Brushes.Black, 0, 0, width * zoom, height * zoom);
			using(Brush bBackground = new System.Drawing.SolidBrush(parseColor(node)))
				g.FillRectangle(bBackground, 0, 0, width * zoom, height * zoom);

			// Cells below 0 are empty and show the background. Any other value selects its layer
			// brush, so the value must be 0, 1 or 2.
			for(int i = 0; i < height; i++)
				for(int j = 0; j < width; j++)
					if(map[j, i] >= 0)
						g.FillRectangle(layerColor[map[j, i]], j * zoom, i * zoom, zoom, zoom);

			foreach(Entity entity in entities)
			{
				// An entity whose target position differs from its start gets a line between the
				// two centers and a box at the target.
				if(entity.X != entity.ToX || entity.Y != entity.ToY)
				{
					g.DrawLine(pEntity, (entity.X + entity.Width / 2f) * zoom, (entity.Y + entity.Height / 2f) * zoom, (entity.ToX + entity.Width / 2f) * zoom, (entity.ToY + entity.Height / 2f) * zoom);
					// Below zoom 3 the target is filled. From 3 upward it is outlined, and the -1
					// keeps the outline inside the entity's own tiles.
					if(zoom < 3)
						g.FillRectangle(bEntity, entity.ToX * zoom, entity.ToY * zoom, entity.Width * zoom - 0, entity.Height * zoom - 0);
					else
						g.DrawRectangle(pEntity, entity.ToX * zoom, entity.ToY * zoom, entity.Width * zoom - 1, entity.Height * zoom - 1);
				}

				Brush brush = null;
				// An entity with a color name uses the scheme's matching Color node when one
				// exists. Otherwise it falls back to the shared entity brush.
				if(entity.ColorName != null && (node = cfg.SelectSingleNode("*/Colorscheme[@name='" + this.comboBoxScheme.SelectedItem + "']/Color[@name='" + entity.ColorName + "']")) != null)
					brush = new System.Drawing.SolidBrush(parseColor(node));

				// A single-tile entity at zoom 6 or more is drawn as an ellipse that reaches 1
				// pixel past its tile on each side. Any other case is drawn as a filled rectangle.
				if(zoom >= 6 && entity.Width <= 1 && entity.Height <= 1)
					g.FillEllipse((brush != null ? brush : bEntity), entity.X * zoom - 1, entity.Y * zoom - 1, entity.Width * zoom + 1, entity.Height * zoom + 1);
				else
					g.FillRectangle((brush != null ? brush : bEntity), entity.X * zoom, entity.Y * zoom, entity.Width * zoom, entity.Height * zoom);
				if(brush != null)
					brush.Dispose();
			}
			// Brushes and pens made from the scheme are disposed here. The only exit on a missing
			// node is the early return above.
			foreach(Brush layer in layerColor)
				layer.Dispose();
			bEntity.Dispose();
			pEntity.Dispose();

			// A black block of 2 × 4 tiles drawn 10 pixels right of the map works as a size
			// reference at the current zoom, with a caption beside it.
			g.FillRectangle(Brushes.Black, width * zoom + 10, 10, 2 * zoom, 4 * zoom);
			g.DrawString("Stevie ist so groß", this.Font, Brushes.Black, (width + 2) * zoom + 12, 7);
		}

		/**
		 * Setzt einen einzelnen Punkt auf die normale Ebene
		 */
		private void setTile(int x, int y)
		{
			// The two-argument form always writes layer 1.
			setTile(x, y, 1);
		}

		/**
		 * Zeichnet (bzw. modifiziert) einen einzelnen Punkt auf der Karte :)
		 *
		 * @param x     X-Koordinate
		 * @param y     Y-Koordinate
		 * @param type  Typ
		 */
		private void setTile(int x, int y, short type)
		{
			// Bounds are checked against the 1000 × 1000 array and not against the visible width
			// and height. Writes just outside the visible area still land in `map`, while negative
			// or overflowing coordinates are dropped.
			if(x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1))
				return;

			map[x, y] = type;
		}

		/**
		 * Prüft, ob ein Punkt einen bestimmten Typ hat
		 *
		 * @param x      X-Koordinate
		 * @param y      Y-Koordinate
		 * @param type   Typ
		 * @return  Ob der Punkt innerhalb der Karte liegt und den Typ hat
		 */
		private bool tileEquals(int x, int y, int type)
		{
			// Coordinates outside the array count as "not this type". The path code uses this so
			// that probes above row 0 never match.
			if(x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1))
				return false;

			return map[x, y] == type;
		}

		/**
		 * Füllt die ganze Karte mit einem Typ auf
		 *
		 * @param type  Typ
		 */
		private void doFill(short type)
		{
			// No method of this class writes -2 into `map`, so passing it as the excluded type
			// makes every cell of the filled rows overwritten.
			doFill(type, -2);
		}

		/**
		 * Alias für doFill(type, excludeType, 100) :)
		 *
		 * @param type         Typ
		 * @param excludeType  Typ, der nicht überschrieben wird
		 */
		private void doFill(short type, short excludeType)
		{
			doFill(type, excludeType, 100);
		}

		/**
		 * Füllt die Karte (prozentual) mit einem Typ aus
		 *
		 * @param type         Typ
		 * @param excludeType  Typ, der nicht überschrieben wird
		 * @param percent      Füllhöhe in Prozent
		 */
		private void doFill(short type, short excludeType, decimal percent)
		{
			// Gives the first filled row as height × (100 − percent) / 100, rounded and then
			// bumped to even. With height 50 and 30 %, 35 becomes 36; with 45 %, 27.5 rounds to
			// even as 28. The fill control's range of 0..100 keeps the row from going negative.
			int height = (int)Math.Round(this.height * (100 - percent) / 100);
			if(height % 2 != 0)
				height++;
			// The fill covers every array column and every row down to 999, not only the visible
			// area.
			int width  = map.GetLength(0);
			int length = map.GetLength(1);
			for(int i = height; i < length; i++)
				for(int j = 0; j < width; j++)
					if(map[j, i] != excludeType)
						map[j, i] = type;
		}

		/**
		 * Erstellt eine zufällige Höhle bzw. einen zufälligen Aufstieg :)
		 *
		 * @param type    Typ
		 * @param tunnel  Tunnel?
		 */
		private void doPath(short type, bool tunnel)
		{
			int upper     = (int)numericUpDownBackUp.Value;
			int thickness = (int)numericUpDownThickness.Value;
			int lower     = (int)numericUpDownBackDown.Value;
			// Picks the start and end rows so that a strip `thickness` tall fits inside the
			// visible height.
			int toY       = rand.Next(height - thickness + 1);
			int toY2      = rand.Next(height - thickness + 1);
			if(checkBoxSymmetry.Checked)
				toY2 = toY;
			// Starting at x = -1 and ending at x = width makes the midpoint recursion place a
			// strip in every column from 0 to width-1, but never in the two end columns
			// themselves.
			this.pathPart(-1, toY, width, toY2, type, tunnel);
		}

		/**
		 * Erstellt rekursiv ein Teilstück des Pfades zwischen zwei Punkten
		 *
		 * @param x1     Start-X
		 * @param y1     Start-Y
		 * @param x2     End-X
		 * @param y2     End-Y
		 * @param type   Typ
		 * @param tunnel Tunnel?
		 */
		private void pathPart(int x1, int y1, int x2, int y2, short type, bool tunnel)
		{
			int spins     = (int)numericUpDownRetries.Value;
			int upper     = (int)numericUpDownBackUp.Value;
			int thickness = (int)numericUpDownThickness.Value;
			int lower     = (int)numericUpDownBackDown.Value;
			// Integer midpoint between the two ends. For example, the ends -1 and 100 give x = 49.
			int x = (x1 + x2) / 2;
			int y = y1;
			// Sets the random offset range, which shrinks with the span. A span of 101 with
			// smoothing 2 gives 50, so y moves by -25..24 from the average of the ends. Once hill
			// reaches 0, rand.Next(0) returns 0 and y is just the average.
			int hill = (int)((x2 - x1) / numericUpDownHill.Value);

			if(!tunnel)
			{
				// Floors try up to Retries candidates. A candidate is accepted when the 4 rows
				// above and the 4 rows below the strip hold no layer 1, which keeps new floors
				// clear of existing ones. If none is accepted, the last y drawn is used even when
				// it was out of range.
				for(int i = 0; i < spins; i++)
				{
					y = (y1 + y2) / 2 + rand.Next(hill) - hill / 2;

					if(y < 0 || y > height - thickness)
						continue;

					if(!tileEquals(x, y - 1, 1) && !tileEquals(x, y + thickness, 1)
						&& !tileEquals(x, y - 2, 1) && !tileEquals(x, y + thickness + 1, 1)
						&& !tileEquals(x, y - 3, 1) && !tileEquals(x, y + thickness + 2, 1)
						&& !tileEquals(x, y - 4, 1) && !tileEquals(x, y + thickness + 3, 1))
					{
						break;
					}
				}
			}
			else
			{
				// Tunnels try a fixed 100 times, and they require 4 rows of layer 1 above and
				// below, so the cut lies inside solid ground.
				for(int i = 0; i < 100; i++)
				{
					y = (y1 + y2) / 2 + rand.Next(hill) - hill / 2;

					if(y < 0 || y > height - thickness)
						continue;

					if(tileEquals(x, y - 1, 1) && tileEquals(x, y + thickness, 1)
						&& tileEquals(x, y - 2, 1) && tileEquals(x, y + thickness + 1, 1)
						&& tileEquals(x, y - 3, 1) && tileEquals(x, y + thickness + 2, 1)
						&& tileEquals(x, y - 4, 1) && tileEquals(x, y + thickness + 3, 1))
					{
						break;
					}
				}
			}

			// The strip of `thickness` cells is written first. The back wall below only turns
			// cells into background (0) where they are not already layer 1.
			for(int i = 0; i < thickness; i++)
				setTile(x, y + i, type);
			if(!tunnel)
			{
				for(int i = 1; i <= upper; i++)
					if(!tileEquals(x, y - i, 1))
						this.setTile(x, y - i, 0);
				for(int i = 0; i < lower; i++)
					if(!tileEquals(x, y + thickness + i, 1))
						this.setTile(x, y + thickness + i, 0);
			}
			else
			{
				// In tunnel mode the back wall counts inward from the strip's own top edge
				// (`lower` rows) and bottom edge (`upper` rows), turning the just-cut cells into
				// background.
				for(int i = 0; i < lower; i++)
					if(!tileEquals(x, y + i, 1))
						this.setTile(x, y + i, 0);
				for(int i = 1; i <= upper; i++)
					if(!tileEquals(x, y + thickness - i, 1))
						this.setTile(x, y + thickness - i, 0);
			}
			// The call recurses into each half until the neighbouring column is reached, so depth
			// grows with log2 of the width.
			if(x1 < x - 1) this.pathPart(x1, y1, x, y, type, tunnel);
			if(x2 > x + 1) this.pathPart(x, y, x2, y2, type, tunnel);
		}

		/**
		 * Generiert einen Raum mit Wänden und so :)
		 */
		private void doRoom()
		{
			int spins  = (int)numericUpDownRetries.Value;
			int border = (int)numericUpDownWall.Value;
			// -1 leaves the room empty. With the back wall option it is filled with background
			// (0).
			short type = -1;
			if(checkBoxClose.Checked)
				type = 0;
			int width = (int)numericUpDownRWF.Value;
			// rand.Next(to − from) adds 0..to−from−1, so with 8..64 the width lies in 8..63 before
			// rounding up to even. The paired value handlers keep `from` ≤ `to`, which keeps this
			// argument non-negative.
			width += rand.Next((int)numericUpDownRWT.Value - (int)numericUpDownRWF.Value);
			int height = (int)numericUpDownRHF.Value;
			height += rand.Next((int)numericUpDownRHT.Value - (int)numericUpDownRHF.Value);

			if(width % 2 > 0)
				width++;
			if(height % 2 > 0)
				height++;
			// The room is clamped so that it plus a wall of `border` on each side fits inside the
			// visible map.
			if(width > this.width - border * 2)
				width = this.width - border * 2;
			if(height > this.height - border * 2)
				height = this.height - border * 2;

			int x = 0;
			int y = 0;

			for(int i = 0; i < spins; i++)
			{
				// The position is drawn so that the walls stay inside the map, then rounded down
				// to even to match the 2 × 2 grid that `doOptimize` and the tile blocks use.
				x = border + rand.Next(this.width - width - border * 2 + 1);
				y = border + rand.Next(this.height - height - border * 2 + 1);

				if(x % 2 > 0)
					x--;
				if(y % 2 > 0)
					y--;

				// A position is accepted when the room's walls reach the map bottom, or when the
				// column just outside either wall is open at the room's bottom row with layer 1
				// directly below. The room then meets a floor edge. If no position is accepted,
				// the last one is used.
				if(y + height + border >= this.height || (x - border > 0 && map[x - border - 1, y + height - 1] != 1 && map[x - border - 1, y + height - 0] == 1) || (x + width + border < this.width && map[x + width + border, y + height - 1] != 1 && map[x + width + border, y + height - 0] == 1))
					break;
			}

			// The enlarged rectangle is filled with layer 1 first, which makes the walls. The
			// interior is then carved with `type`, and negative coordinates are skipped.
			for(int j = -border; j < height + border; j++)
			{
				if(y + j < 0)
					continue;
				for(int i = -border; i < width + border; i++)
				{
					if(x + i < 0)
						continue;
					map[x + i, y + j] = 1;
				}
			}
			for(int j = 0; j < height; j++)
			{
				for(int i = 0; i < width; i++)
				{
					map[x + i, y + j] = type;
				}
			}
		}

		/**
		 * Schließt einzelne Lücken in 2x2-Blöcken der normalen und der Hintergrundebene
		 */
		private void doOptimize()
		{
			// Checks only aligned 2 × 2 blocks starting at even coordinates. When exactly one cell
			// is below 1 and the other three are 1, it becomes 1; for example [1 1 / 0 1] becomes
			// all 1. The else-if chain changes at most one cell per block.
			for(int i = 0; i < height - 1; i += 2)
			{
				for(int j = 0; j < width - 1; j += 2)
				{
					if(map[j    , i    ] < 1 &&
						 map[j + 1, i    ] == 1 &&
						map[j    , i + 1] == 1 &&
					 map[j + 1, i + 1] == 1)
					{
						map[j    , i    ] = 1;
					}
					else if(map[j    , i    ] == 1 &&
						 map[j + 1, i    ] < 1 &&
						map[j    , i + 1] == 1 &&
						map[j + 1, i + 1] == 1)
					{
						map[j + 1, i    ] = 1;
					}
					else if(map[j    , i    ] == 1 &&
						 map[j + 1, i    ] == 1 &&
						map[j    , i + 1] < 1 &&
						map[j + 1, i + 1] == 1)
					{
						map[j    , i + 1] = 1;
					}
					else if(map[j    , i    ] == 1 &&
						 map[j + 1, i    ] == 1 &&
						map[j    , i + 1] == 1 &&
						map[j + 1, i + 1] < 1)
					{
						map[j + 1, i + 1] = 1;
					}
				}
			}

			// The second pass does the same for the background: a single empty cell among three
			// background (0) cells becomes 0. Layer 1 cells are never touched here.
			for(int i = 0; i < height - 1; i += 2)
			{
				for(int j = 0; j < width - 1; j += 2)
				{
					if(map[j    , i    ] < 0 &&
						map[j + 1, i    ] == 0 &&
						map[j    , i + 1] == 0 &&
						map[j + 1, i + 1] == 0)
					{
						map[j    , i    ] = 0;
					}
					else if(map[j    , i    ] == 0 &&
						map[j + 1, i    ] < 0 &&
						map[j    , i + 1] == 0 &&
						map[j + 1, i + 1] == 0)
					{
						map[j + 1, i    ] = 0;
					}
					else if(map[j    , i    ] == 0 &&
						map[j + 1, i    ] == 0 &&
						map[j    , i + 1] < 0 &&
						map[j + 1, i + 1] == 0)
					{
						map[j    , i + 1] = 0;
					}
					else if(map[j    , i    ] == 0 &&
						map[j + 1, i    ] == 0 &&
						map[j    , i + 1] == 0 &&
						map[j + 1, i + 1] < 0)
					{
						map[j + 1, i + 1] = 0;
					}
				}
			}
		}

		/**
		 * Öffnet eine Karte im XML-Format
		 *
		 * @param filename  Der Dateiname
		 */
		private void doOpen(string filename)
		{
			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			try
			{
				xml.Load(filename);

				// The level size comes from the root's width and height attributes. A value
				// outside the controls' ranges throws and ends the load in the catch.
				this.width      = Convert.ToInt32(xml.DocumentElement.Attributes["width"].Value);
				this.height     = Convert.ToInt32(xml.DocumentElement.Attributes["height"].Value);

				XmlNode node;
				// The set name of the first layer-1 tile and of the first background tile
				// preselect the save combos. Short and long attribute names (l/layer, s/set) are
				// both accepted.
				if((node = xml.SelectSingleNode("*/Tile[@l=1 or @layer=1]/@*[name()='s' or name()='set']")) != null)
					this.comboBoxSet.SelectedItem = node.Value;
				if((node = xml.SelectSingleNode("*/Tile[@l=0 or @layer=0 or (not(@l) and not(@layer))]/@*[name()='s' or name()='set']")) != null)
					this.comboBoxSetBG.SelectedItem = node.Value;

				// The map is cleared before any tile is read. If parsing fails later, the map
				// keeps whatever was loaded up to that point.
				this.doFill(-1);

				// Tiles with no layer attribute count as background. Layers are written in the
				// order 0, 2, 1, so when one cell appears in several layers, layer 1 wins.
				foreach(XmlNode node2 in xml.SelectNodes("*/Tile[@l=0 or @layer=0 or (not(@l) and not(@layer))]"))
					this.map[Convert.ToInt32(node2.Attributes["x"].Value), Convert.ToInt32(node2.Attributes["y"].Value)]   = 0;

				foreach(XmlNode node2 in xml.SelectNodes("*/Tile[@l=2 or @layer=2]"))
					this.map[Convert.ToInt32(node2.Attributes["x"].Value), Convert.ToInt32(node2.Attributes["y"].Value)]   = 2;
				
				foreach(XmlNode node2 in xml.SelectNodes("*/Tile[@l=1 or @layer=1]"))
					this.map[Convert.ToInt32(node2.Attributes["x"].Value), Convert.ToInt32(node2.Attributes["y"].Value)]   = 1;

				this.entities.Clear();
				foreach(XmlNode node2 in xml.SelectNodes("*/Entity"))
					this.entities.Add(node2);
			}
			catch { MessageBox.Show(this, "Dateiformat nicht lesbar!", "Fehler"); }
		}

		/**
		 * Öffnet eine Bitmap-Karte
		 *
		 * @param filename  Der Dateiname
		 */
		private void doOpenBitmap(string filename)
		{
			try
			{
				// The map is cleared before the size is set. A bitmap outside the width or height
				// ranges throws, which is caught, and the map is then left empty.
				using(Bitmap bmp = new Bitmap(filename))
				{
					this.doFill(-1);
					this.width  = bmp.Width;
					this.height = bmp.Height;
					for(int i = bmp.Height - 1; i >= 0; i--)
					{
						for(int j = bmp.Width - 1; j >= 0; j--)
						{
							// Brightness of 0.1 or less gives layer 1, below 0.9 gives background,
							// and brighter pixels stay empty. For example, mid grey at 0.5 becomes
							// background.
							float brightness = bmp.GetPixel(j, i).GetBrightness();
							if(brightness <= .1) this.map[j, i] = 1;
							else if(brightness < .9) this.map[j, i] = 0;
						}
					}
				}
			}
			catch { MessageBox.Show(this, "Dateiformat nicht lesbar!", "Fehler"); }
		}

		/**
		 * Berechnet zu jedem Punkt der Karte die zufällig gewählte Kachel aus 4x2-, 2x2- und 1x1-Blöcken
		 *
		 * @return  Die Kachelkarte
		 */
		private int[,] getTileMap()
		{
			// Each code keeps a variant number in its upper bits and the cell's position inside
			// its block in the low 4 bits. 0 means unassigned, and every assigned code is
			// non-zero.
			int[,] skinMap = new int[width, height];
			int color = 0;

			for(int b = 0; b <= 3; b++)
			{
				for(int a = 0; a <= 3; a++)
				{
					// The a and b offsets try every block origin. (i − b) % 4 is 0 or 2 because i
					// − b is even, so alternate block rows shift by two columns like brickwork.
					for(int i = b; i < height - 1; i += 2)
					{
						for(int j = a + (i - b) % 4; j < width - 3; j += 4)
						{
							if(map[j, i] < 0)
								continue;
							// A 4 × 2 block is placed only where all eight cells hold the same
							// non-empty layer and none has a code yet, so blocks never span layers
							// or overlap.
							if(map[j, i] == map[j + 1, i] && map[j, i] == map[j + 2, i] && map[j, i] == map[j + 3, i]
								&& map[j, i] == map[j, i + 1] && map[j, i] == map[j + 1, i + 1] && map[j, i] == map[j + 2, i + 1] && map[j, i] == map[j + 3, i + 1]
								&& skinMap[j, i] == 0 && skinMap[j + 1, i] == 0 && skinMap[j + 2, i] == 0 && skinMap[j + 3, i] == 0
								&& skinMap[j, i + 1] == 0 && skinMap[j + 1, i + 1] == 0 && skinMap[j + 2, i + 1] == 0 && skinMap[j + 3, i + 1] == 0)
							{
								// rand.Next(4) gives 8..11 after adding 8, and 8, 9, 0 or 1 after
								// % 10, so the variant is 11, 12, 3 or 4. The low nibble numbers
								// the eight cells 0..7 row by row.
								color = 3 + ((8 + rand.Next(4)) % 10);
								color <<= 4;
								skinMap[j, i] = color;
								skinMap[j + 1, i] = color + 1;
								skinMap[j + 2, i] = color + 2;
								skinMap[j + 3, i] = color + 3;
								skinMap[j, i + 1] = color + 4;
								skinMap[j + 1, i + 1] = color + 5;
								skinMap[j + 2, i + 1] = color + 6;
								skinMap[j + 3, i + 1] = color + 7;
							}
						}
					}
				}
			}
			for(int b = 0; b <= 3; b++)
			{
				for(int a = 0; a <= 1; a++)
				{
					for(int i = b; i < height - 1; i += 2)
					{
						// The same scheme for 2 × 2 blocks, where ((i − b) >> 1) % 2 shifts
						// alternate block rows by one column. The variants here are 9, 10, 1 or 2,
						// and the positions are 0..3.
						for(int j = a + ((i - b) >> 1) % 2; j < width - 1; j += 2)
						{
							if(map[j, i] < 0)
								continue;
							if(map[j, i] == map[j + 1, i] && map[j, i] == map[j, i + 1] && map[j, i] == map[j + 1, i + 1]
								&& skinMap[j, i] == 0 && skinMap[j + 1, i] == 0 && skinMap[j, i + 1] == 0 && skinMap[j + 1, i + 1] == 0)
							{
								color = 1 + ((8 + rand.Next(4)) % 10);
								color <<= 4;
								skinMap[j, i] = color;
								skinMap[j + 1, i] = color + 1;
								skinMap[j, i + 1] = color + 2;
								skinMap[j + 1, i + 1] = color + 3;
							}
						}
					}
				}
			}
			for(int i = 0; i < height; i++)
				for(int j = 0; j < width; j++)
					if(map[j, i] >= 0 && skinMap[j, i] == 0)
					{
						// Cells still unassigned get a single-tile variant of 15, 16, 7 or 8 with
						// position 0. Empty cells keep code 0.
						color = 7 + ((8 + rand.Next(4)) % 10);
						skinMap[j, i] = color << 4;
					}

			return skinMap;
		}

		/**
		 * Speichert die Karte mit den Vorlagen aus der Konfiguration als XML
		 *
		 * @param filename  Der Dateiname
		 */
		private void doSave(string filename)
		{
			int[,] skinMap = getTileMap();

			string footer   = string.Empty;
			string template = string.Empty;
			// Indexed by layer: layer 0 uses the background combo, and layers 1 and 2 both use the
			// normal combo.
			string[] sets   = { comboBoxSetBG.SelectedItem.ToString(), comboBoxSet.SelectedItem.ToString(), comboBoxSet.SelectedItem.ToString() };
			// The "BG" suffix is added only for sets whose name starts with "Platte BG".
			string[] extensions = { sets[0].StartsWith("Platte BG") ? "BG" : string.Empty, sets[1].StartsWith("Platte BG") ? "BG" : string.Empty, sets[2].StartsWith("Platte BG") ? "BG" : string.Empty };
			using(StreamWriter xml = System.IO.File.CreateText(filename))
			{
				// The header template is formatted with {0} = width and {1} = height. CreateText
				// overwrites any existing file.
				xml.Write(cfg.SelectSingleNode("*/Template/Header").InnerText, width, height);
				template = cfg.SelectSingleNode("*/Template/Tile").InnerText;
				footer   = cfg.SelectSingleNode("*/Template/Footer").InnerText;

				for(int i = 0; i < height; i++)
				{
					for(int j = 0; j < width; j++)
					{
						if(map[j, i] < 0)
							continue;
						// Tile placeholders: {0} layer, {1} x, {2} y, {3} set, {4} suffix, {5}
						// variant and {6} position. For example, code 181 gives 181 >> 4 & 31 = 11
						// and 181 & 15 = 5. The mask 31 keeps variant 16 intact.
						object[] data = { map[j, i], j, i, sets[map[j, i]], extensions[map[j, i]], skinMap[j, i] >> 4 & 31, skinMap[j, i] & 15 };
						xml.Write(template, data);
					}
				}

				// Only tiles are written between header and footer, so entities from an opened
				// file are lost, as the warning in `buttonOpen_Click` says.
				xml.Write(footer);
			}
		}

		/** GUI-STUFF **/
		private void buttonClear_Click(object sender, System.EventArgs e)
		{
			doFill(-1);
			this.entities.Clear();
			this.pictureBox1.Refresh();
		}

		private void buttonFill_Click(object sender, System.EventArgs e)
		{
			// Fills layer 1 from the fill row down. Excluding -2 means every cell there is
			// overwritten.
			this.doFill(1, -2, numericUpDownBack.Value);
			this.pictureBox1.Refresh();
		}

		private void buttonFillBG_Click(object sender, System.EventArgs e)
		{
			// Fills background from the fill row down but keeps existing layer 1 cells.
			this.doFill(0, 1, numericUpDownBack.Value);
			this.pictureBox1.Refresh();
		}

		private void buttonLine_Click(object sender, System.EventArgs e)
		{
			doPath(1, false);
			this.pictureBox1.Refresh();
		}

		private void buttonLineInv_Click(object sender, System.EventArgs e)
		{
			// A tunnel carves empty cells (-1) into ground.
			doPath(-1, true);
			this.pictureBox1.Refresh();
		}

		private void numericUpDownRWF_ValueChanged(object sender, System.EventArgs e)
		{
			// These four handlers keep each from/to pair ordered: raising "from" raises the
			// minimum of "to", and lowering "to" lowers the maximum of "from".
			numericUpDownRWT.Minimum = ((NumericUpDown)sender).Value;
		}

		private void numericUpDownRWT_ValueChanged(object sender, System.EventArgs e)
		{
			numericUpDownRWF.Maximum = ((NumericUpDown)sender).Value;
		}

		private void numericUpDownRHF_ValueChanged(object sender, System.EventArgs e)
		{
			numericUpDownRHT.Minimum = ((NumericUpDown)sender).Value;
		}

		private void numericUpDownRHT_ValueChanged(object sender, System.EventArgs e)
		{
			numericUpDownRHF.Maximum = ((NumericUpDown)sender).Value;
		}

		private void buttonRoom_Click(object sender, System.EventArgs e)
		{
			doRoom();
			this.pictureBox1.Refresh();
		}

		private void buttonRandom_Click(object sender, System.EventArgs e)
		{
			int floors = (int)numericUpDownRndFloors.Value;
			int rooms  = (int)numericUpDownRndRooms .Value;

			// Above ground starts from an empty map and adds floors. Underground starts from solid
			// layer 1 and carves tunnels, because tunnels need solid ground around them.
			if(!checkBoxInv.Checked)
			{
				doFill(-1);
				for(int i = 0; i < floors; i++)
					doPath(1, false);
			}
			else
			{
				doFill(1);
				for(int i = 0; i < floors; i++)
					doPath(-1, true);
			}
			for(int i = 0; i < rooms; i++)
				doRoom();

			// Runs after the rooms are cut, so the gaps left by floors and rooms are patched too.
			// Old entities are dropped because they no longer match the new level.
			doOptimize();
			this.entities.Clear();

			this.pictureBox1.Refresh();
		}

		private void buttonOptimize_Click(object sender, System.EventArgs e)
		{
			this.doOptimize();

			this.pictureBox1.Refresh();
		}

		private void buttonOpen_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog() != DialogResult.OK)
				return;

			if(openFileDialog1.FileName.ToLower().EndsWith(".xml"))
			{
				doOpen(openFileDialog1.FileName);
				this.pictureBox1.Refresh();

				if(doWarning)
				{
					MessageBox.Show(this, "Achtung! Beim Speichern werden alle Klassen und Objekte gelöscht!");
					doWarning = false;
				}
			}
			else
			{
				doOpenBitmap(openFileDialog1.FileName);
				this.pictureBox1.Refresh();
			}
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// After an open, the opened file's name without its extension is suggested, placed in
			// the last save folder when there is one.
			if(openFileDialog1.FileName != string.Empty)
				saveFileDialog1.FileName = (saveFileDialog1.FileName != string.Empty ? new System.IO.FileInfo(saveFileDialog1.FileName).DirectoryName + Path.DirectorySeparatorChar : string.Empty) + new System.IO.FileInfo(openFileDialog1.FileName).Name.Replace(new System.IO.FileInfo(openFileDialog1.FileName).Extension, string.Empty);
			if(saveFileDialog1.ShowDialog() != DialogResult.OK)
				return;

			if(saveFileDialog1.FileName.ToLower().EndsWith(".xml"))
			{
				doSave(saveFileDialog1.FileName);
			}
			else
			{
				// Image export renders exactly the map area, so the size marker drawn right of it
				// by `doPaint` falls outside the bitmap. This call also resizes `pictureBox1`.
				using(System.Drawing.Bitmap bmp = new Bitmap(width * zoom, height * zoom, PixelFormat.Format32bppArgb))
				{
					using(Graphics g = Graphics.FromImage(bmp))
						doPaint(g);
					// Any name not ending in .bmp is saved as PNG, including one chosen with "all
					// files".
					ImageFormat format = ImageFormat.Png;
					if(saveFileDialog1.FileName.ToLower().EndsWith(".bmp"))
						format = ImageFormat.Bmp;
					bmp.Save(saveFileDialog1.FileName, format);
				}
			}
		}

		private void buttonFractal_Click(object sender, System.EventArgs e)
		{
			int x, y;
			int width  = this.width;
			int height = this.height;
			x = width / 2;
			y = height / 2;
			// The centre cell is seeded as background so that at least one cell has a non-empty
			// neighbour to grow from.
			if(map[x, y] < 0)
				map[x, y] = 0;

			// 1000 random cells are tried. An empty cell with at least one non-empty cell among
			// its eight neighbours becomes background. Neighbours wrap around the edges, so for x
			// = 0 the left neighbour is column width − 1.
			for(int i = 0; i < 1000; i++)
			{
				x = rand.Next(width);
				y = rand.Next(height);

				if(map[x, y] >= 0)
					continue;

				int neighbours = (map[x, (y + height - 1) % height] < 0 ? 0 : 1) +
					(map[(x + 1) % width, (y + height - 1) % height] < 0 ? 0 : 1) +
					(map[(x + 1) % width, y] < 0 ? 0 : 1) +
					(map[(x + 1) % width, (y + 1) % height] < 0 ? 0 : 1) +
					(map[x, (y + 1) % height] < 0 ? 0 : 1) +
					(map[(x + width - 1) % width, (y + 1) % height] < 0 ? 0 : 1) +
					(map[(x + width - 1) % width, y] < 0 ? 0 : 1) +
					(map[(x + width - 1) % width, (y + height - 1) % height] < 0 ? 0 : 1);

				if(neighbours >= 1)
					map[x, y] = 0;
			}

			this.pictureBox1.Refresh();
		}

		private void comboBoxScheme_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The file is read again on each scheme change, so edits to Map-Tool.xml show up
			// without a restart. `loadConfig` detaches this handler while it refills the list.
			loadConfig();
			pictureBox1.Refresh();
		}

		private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Screen coordinates are used because `e` is relative to the picture box, which itself
			// moves while scrolling. `AutoScrollPosition` is negative, so the result is the mouse
			// position plus the scroll offset.
			this.scrollDelta.X = Control.MousePosition.X - this.panel1.AutoScrollPosition.X;
			this.scrollDelta.Y = Control.MousePosition.Y - this.panel1.AutoScrollPosition.Y;
		}

		private void MapForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button != System.Windows.Forms.MouseButtons.Left)
				return;

			// The offset from mouse-down minus the current mouse position becomes the new scroll
			// position. For example, at scroll 100 with the mouse at 500 the stored value is 600,
			// and dragging to 450 scrolls to 150, so the map follows the cursor.
			this.panel1.AutoScrollPosition = new System.Drawing.Point(this.scrollDelta.X - Control.MousePosition.X, this.scrollDelta.Y - Control.MousePosition.Y);
		}
	}
}
