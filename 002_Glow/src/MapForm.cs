/*
 * A WinForms level editor that keeps a grid of shorts, where -1 means empty and 0, 1 and 2 pick
 * one of three colour layers, along with a list of entities. Random floors, tunnels, rooms, fills,
 * background noise and a cleanup pass all write into that one shared grid, and each button handler
 * then refreshes the picture box. The Paint handler draws the grid scaled by the zoom, using
 * colours from the XML config that loadConfig reads in the constructor. Levels load from XML or
 * from images, and save as XML built from the config's templates or as an image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.IO;

namespace Glow
{
	public class MapForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Starts true so the note about lost classes and objects appears only after the first XML
		/// open in the form's lifetime.
		/// </summary>
		private bool doWarning;
		/// <summary>
		/// Allocated at 1000×1000 to match the 1000 maximum of the width and height spinners. Only
		/// the top-left width×height part is drawn and saved, but doFill and setTile work on the
		/// whole array.
		/// </summary>
		private short[,] map;
		/// <summary>
		/// Filled from Entity nodes when an XML level is opened, drawn by doPaint, and cleared by
		/// Clear and Random; doSave writes none of it.
		/// </summary>
		private EntityList entities;
		private System.Random rand;
		/// <summary>
		/// Shared config document holding colour schemes and the save templates; loadConfig fills
		/// it, and doPaint and doSave read it.
		/// </summary>
		public static XmlDocument cfg = new XmlDocument();
		/// <summary>
		/// Its decimal separator is set to "." in the constructor, so parseColor reads values such
		/// as "0.5" the same way on every system culture.
		/// </summary>
		public static System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();

		// Design
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.NumericUpDown numericUpDownHill;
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
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.ComboBox comboBoxSetBG;
		private System.Windows.Forms.ComboBox comboBoxSet;
		private System.Windows.Forms.Button buttonOptimize;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Button buttonFractal;
		private System.Windows.Forms.CheckBox checkBoxSymmetry;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Scroll anchor in screen coordinates, recorded on mouse down and used on mouse move to
		/// pan with the middle button.
		/// </summary>
		private System.Drawing.Point scrollDelta;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.ComboBox comboBoxScheme;

		public MapForm()
		{
			doWarning = true;
			map = new short[1000, 1000];
			entities = new EntityList();
			rand = new Random();

			// The map and entity list exist before the controls are built and before their
			// ValueChanged handlers are attached.
			InitializeComponent();
			// User painting plus double buffering lets the form draw itself without flicker.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			provider.NumberDecimalSeparator = ".";

			// A new short array is all 0, which would mean background layer everywhere, so every
			// cell is first set to -1 (empty).
			doFill(-1);
			// Defaults are the first item for the normal layer and the fifth item (index 4) for
			// the background layer.
			comboBoxSet.SelectedIndex = 0;
			comboBoxSetBG.SelectedIndex = 4;
			// Runs last so the scheme list is filled before the first paint needs a selected
			// scheme.
			loadConfig();
		}

		/// <summary>
		/// Backed by the spinner. Its 32–1000 range means setting a value outside it throws, which
		/// doOpen and doOpenBitmap rely on their catch blocks to handle.
		/// </summary>
		private int width
		{
			get { return (int) numericUpDownWidth.Value; }
			set { numericUpDownWidth.Value = value; }
		}

		private int height
		{
			get { return (int) numericUpDownHeight.Value; }
			set { numericUpDownHeight.Value = value; }
		}

		/// <summary>
		/// The spinner steps in percent from 100 to 3200, and dividing by 100 gives the pixel size
		/// of one tile. For example, 300 gives 3, and a typed 350 truncates to 3.
		/// </summary>
		private int zoom
		{
			get { return (int) (numericUpDownZoom.Value / 100); }
			set { numericUpDownZoom.Value = value * 100; }
		}

		/// <summary>
		/// Reads Map-Tool.xml from the program folder and rebuilds the scheme list from each
		/// Colorscheme's name. If the file is missing it shows a message, returns false and leaves
		/// cfg as it was.
		/// </summary>
		private bool loadConfig()
		{
			string filename = Application.StartupPath + "\\Map-Tool.xml";
			if(!File.Exists(filename))
			{
				MessageBox.Show(this, filename+"\r\nnicht gefunden!", "Fehler");
				return false;
			}

			cfg.Load(filename);

			int index = comboBoxScheme.SelectedIndex;
			// Detached while the list is rebuilt, because Clear and the index changes would raise
			// SelectedIndexChanged, and that handler calls loadConfig again.
			comboBoxScheme.SelectedIndexChanged -= new EventHandler(comboBoxScheme_SelectedIndexChanged);
			comboBoxScheme.Items.Clear();
			foreach(XmlNode node in cfg.SelectNodes("*/Colorscheme/@name"))
				comboBoxScheme.Items.Add(node.Value);
			// Keeps the previous selection if that index still exists; otherwise the first scheme
			// is chosen.
			if(index < comboBoxScheme.Items.Count)
				comboBoxScheme.SelectedIndex = index;
			if(comboBoxScheme.SelectedIndex < 0 && comboBoxScheme.Items.Count > 0)
				comboBoxScheme.SelectedIndex = 0;
			comboBoxScheme.SelectedIndexChanged += new EventHandler(comboBoxScheme_SelectedIndexChanged);

			return true;
		}

		/// <summary>
		/// Bereinigen der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code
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
			this.numericUpDownBack.Increment = new System.Decimal(new int[] {
																				2,
																				0,
																				0,
																				0});
			this.numericUpDownBack.Location = new System.Drawing.Point(112, 168);
			this.numericUpDownBack.Name = "numericUpDownBack";
			this.numericUpDownBack.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownBack.TabIndex = 8;
			this.numericUpDownBack.Value = new System.Decimal(new int[] {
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
			this.numericUpDownHeight.Increment = new System.Decimal(new int[] {
																				  10,
																				  0,
																				  0,
																				  0});
			this.numericUpDownHeight.Location = new System.Drawing.Point(112, 112);
			this.numericUpDownHeight.Maximum = new System.Decimal(new int[] {
																				1000,
																				0,
																				0,
																				0});
			this.numericUpDownHeight.Minimum = new System.Decimal(new int[] {
																				22,
																				0,
																				0,
																				0});
			this.numericUpDownHeight.Name = "numericUpDownHeight";
			this.numericUpDownHeight.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownHeight.TabIndex = 5;
			this.numericUpDownHeight.Value = new System.Decimal(new int[] {
																			  50,
																			  0,
																			  0,
																			  0});
			this.numericUpDownHeight.ValueChanged += new System.EventHandler(this.doRefresh);
			// 
			// numericUpDownWidth
			// 
			this.numericUpDownWidth.Increment = new System.Decimal(new int[] {
																				 10,
																				 0,
																				 0,
																				 0});
			this.numericUpDownWidth.Location = new System.Drawing.Point(112, 88);
			this.numericUpDownWidth.Maximum = new System.Decimal(new int[] {
																			   1000,
																			   0,
																			   0,
																			   0});
			this.numericUpDownWidth.Minimum = new System.Decimal(new int[] {
																			   32,
																			   0,
																			   0,
																			   0});
			this.numericUpDownWidth.Name = "numericUpDownWidth";
			this.numericUpDownWidth.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownWidth.TabIndex = 3;
			this.numericUpDownWidth.Value = new System.Decimal(new int[] {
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
			this.numericUpDownRetries.Increment = new System.Decimal(new int[] {
																				   10,
																				   0,
																				   0,
																				   0});
			this.numericUpDownRetries.Location = new System.Drawing.Point(104, 24);
			this.numericUpDownRetries.Maximum = new System.Decimal(new int[] {
																				 10000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownRetries.Minimum = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 0});
			this.numericUpDownRetries.Name = "numericUpDownRetries";
			this.numericUpDownRetries.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownRetries.TabIndex = 1;
			this.numericUpDownRetries.Value = new System.Decimal(new int[] {
																			   100,
																			   0,
																			   0,
																			   0});
			// 
			// numericUpDownRndFloors
			// 
			this.numericUpDownRndFloors.Location = new System.Drawing.Point(104, 48);
			this.numericUpDownRndFloors.Maximum = new System.Decimal(new int[] {
																				   10000,
																				   0,
																				   0,
																				   0});
			this.numericUpDownRndFloors.Name = "numericUpDownRndFloors";
			this.numericUpDownRndFloors.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownRndFloors.TabIndex = 3;
			this.numericUpDownRndFloors.Value = new System.Decimal(new int[] {
																				 5,
																				 0,
																				 0,
																				 0});
			// 
			// numericUpDownRndRooms
			// 
			this.numericUpDownRndRooms.Location = new System.Drawing.Point(104, 72);
			this.numericUpDownRndRooms.Maximum = new System.Decimal(new int[] {
																				  10000,
																				  0,
																				  0,
																				  0});
			this.numericUpDownRndRooms.Name = "numericUpDownRndRooms";
			this.numericUpDownRndRooms.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownRndRooms.TabIndex = 5;
			this.numericUpDownRndRooms.Value = new System.Decimal(new int[] {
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
			this.numericUpDownRHF.Increment = new System.Decimal(new int[] {
																			   2,
																			   0,
																			   0,
																			   0});
			this.numericUpDownRHF.Location = new System.Drawing.Point(48, 72);
			this.numericUpDownRHF.Maximum = new System.Decimal(new int[] {
																			 1000,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRHF.Minimum = new System.Decimal(new int[] {
																			 4,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRHF.Name = "numericUpDownRHF";
			this.numericUpDownRHF.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRHF.TabIndex = 7;
			this.numericUpDownRHF.Value = new System.Decimal(new int[] {
																		   6,
																		   0,
																		   0,
																		   0});
			this.numericUpDownRHF.ValueChanged += new System.EventHandler(this.numericUpDownRHF_ValueChanged);
			// 
			// numericUpDownRWF
			// 
			this.numericUpDownRWF.Increment = new System.Decimal(new int[] {
																			   2,
																			   0,
																			   0,
																			   0});
			this.numericUpDownRWF.Location = new System.Drawing.Point(48, 48);
			this.numericUpDownRWF.Maximum = new System.Decimal(new int[] {
																			 1000,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRWF.Minimum = new System.Decimal(new int[] {
																			 4,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRWF.Name = "numericUpDownRWF";
			this.numericUpDownRWF.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRWF.TabIndex = 3;
			this.numericUpDownRWF.Value = new System.Decimal(new int[] {
																		   8,
																		   0,
																		   0,
																		   0});
			this.numericUpDownRWF.ValueChanged += new System.EventHandler(this.numericUpDownRWF_ValueChanged);
			// 
			// numericUpDownRHT
			// 
			this.numericUpDownRHT.Increment = new System.Decimal(new int[] {
																			   2,
																			   0,
																			   0,
																			   0});
			this.numericUpDownRHT.Location = new System.Drawing.Point(112, 72);
			this.numericUpDownRHT.Maximum = new System.Decimal(new int[] {
																			 1000,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRHT.Minimum = new System.Decimal(new int[] {
																			 4,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRHT.Name = "numericUpDownRHT";
			this.numericUpDownRHT.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRHT.TabIndex = 9;
			this.numericUpDownRHT.Value = new System.Decimal(new int[] {
																		   16,
																		   0,
																		   0,
																		   0});
			this.numericUpDownRHT.ValueChanged += new System.EventHandler(this.numericUpDownRHT_ValueChanged);
			// 
			// numericUpDownRWT
			// 
			this.numericUpDownRWT.Increment = new System.Decimal(new int[] {
																			   2,
																			   0,
																			   0,
																			   0});
			this.numericUpDownRWT.Location = new System.Drawing.Point(112, 48);
			this.numericUpDownRWT.Maximum = new System.Decimal(new int[] {
																			 1000,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRWT.Minimum = new System.Decimal(new int[] {
																			 4,
																			 0,
																			 0,
																			 0});
			this.numericUpDownRWT.Name = "numericUpDownRWT";
			this.numericUpDownRWT.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownRWT.TabIndex = 5;
			this.numericUpDownRWT.Value = new System.Decimal(new int[] {
																		   64,
																		   0,
																		   0,
																		   0});
			this.numericUpDownRWT.ValueChanged += new System.EventHandler(this.numericUpDownRWT_ValueChanged);
			// 
			// numericUpDownWall
			// 
			this.numericUpDownWall.Increment = new System.Decimal(new int[] {
																				2,
																				0,
																				0,
																				0});
			this.numericUpDownWall.Location = new System.Drawing.Point(104, 24);
			this.numericUpDownWall.Maximum = new System.Decimal(new int[] {
																			  1000,
																			  0,
																			  0,
																			  0});
			this.numericUpDownWall.Name = "numericUpDownWall";
			this.numericUpDownWall.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownWall.TabIndex = 1;
			this.numericUpDownWall.Value = new System.Decimal(new int[] {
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
			this.numericUpDownHill.Increment = new System.Decimal(new int[] {
																				1,
																				0,
																				0,
																				65536});
			this.numericUpDownHill.Location = new System.Drawing.Point(104, 24);
			this.numericUpDownHill.Minimum = new System.Decimal(new int[] {
																			  1,
																			  0,
																			  0,
																			  65536});
			this.numericUpDownHill.Name = "numericUpDownHill";
			this.numericUpDownHill.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownHill.TabIndex = 1;
			this.numericUpDownHill.Value = new System.Decimal(new int[] {
																			2,
																			0,
																			0,
																			0});
			// 
			// numericUpDownThickness
			// 
			this.numericUpDownThickness.Location = new System.Drawing.Point(104, 48);
			this.numericUpDownThickness.Maximum = new System.Decimal(new int[] {
																				   1000,
																				   0,
																				   0,
																				   0});
			this.numericUpDownThickness.Name = "numericUpDownThickness";
			this.numericUpDownThickness.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownThickness.TabIndex = 3;
			this.numericUpDownThickness.Value = new System.Decimal(new int[] {
																				 4,
																				 0,
																				 0,
																				 0});
			// 
			// numericUpDownBackUp
			// 
			this.numericUpDownBackUp.Location = new System.Drawing.Point(104, 72);
			this.numericUpDownBackUp.Maximum = new System.Decimal(new int[] {
																				1000,
																				0,
																				0,
																				0});
			this.numericUpDownBackUp.Name = "numericUpDownBackUp";
			this.numericUpDownBackUp.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownBackUp.TabIndex = 5;
			this.numericUpDownBackUp.Value = new System.Decimal(new int[] {
																			  6,
																			  0,
																			  0,
																			  0});
			// 
			// numericUpDownBackDown
			// 
			this.numericUpDownBackDown.Location = new System.Drawing.Point(104, 96);
			this.numericUpDownBackDown.Maximum = new System.Decimal(new int[] {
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
			this.numericUpDownZoom.Increment = new System.Decimal(new int[] {
																				100,
																				0,
																				0,
																				0});
			this.numericUpDownZoom.Location = new System.Drawing.Point(104, 16);
			this.numericUpDownZoom.Maximum = new System.Decimal(new int[] {
																			  3200,
																			  0,
																			  0,
																			  0});
			this.numericUpDownZoom.Minimum = new System.Decimal(new int[] {
																			  100,
																			  0,
																			  0,
																			  0});
			this.numericUpDownZoom.Name = "numericUpDownZoom";
			this.numericUpDownZoom.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownZoom.TabIndex = 1;
			this.numericUpDownZoom.Value = new System.Decimal(new int[] {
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
			this.saveFileDialog1.Filter = "Level (*.xml)|*.xml|Bitmap (*.bmp)|*.bmp|PNG (*.png)|*.png|Alle Dateien (*.*)|*.*";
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
			this.Text = "Glow Map-Tool von Max Mustermann";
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

		/// <summary>
		/// Der Haupteinstiegspunkt der Anwendung.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MapForm());
		}

		/// <summary>
		/// Shared ValueChanged handler for the width, height and zoom spinners.
		/// </summary>
		private void doRefresh(object sender, EventArgs e)
		{
			pictureBox1.Refresh();
		}

		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The grey fill stays visible if doPaint returns early because the selected scheme
			// lacks a node.
			using(Brush grey = new SolidBrush(Color.FromArgb(255, 127, 127, 127)))
				e.Graphics.FillRectangle(grey, 0, 0, width*zoom, height*zoom);

			doPaint(e.Graphics);
		}

		/// <summary>
		/// Alpha is stored as a fraction and scaled to 0–255, capped at 255; for example, 0.5 × 255
		/// = 127.5 rounds to 128. Red, green and blue are plain integers. A missing attribute makes
		/// Attributes[...] null, so .Value throws.
		/// </summary>
		private static Color parseColor(XmlNode node)
		{
			return Color.FromArgb(
				Math.Min(255, (int) Math.Round(Convert.ToDouble(node.Attributes["alpha"].Value, provider) * 255d)),
				Convert.ToInt32(node.Attributes["red"].Value, provider),
				Convert.ToInt32(node.Attributes["green"].Value, provider),
				Convert.ToInt32(node.Attributes["blue"].Value, provider)
				);
		}

		/// <summary>
		/// Used both for the screen and for image export. It also resizes the picture box to the
		/// map plus two tiles and 105 pixels for the legend, so the panel's scroll range follows
		/// the map size and the zoom.
		/// </summary>
		private void doPaint(Graphics g)
		{
			XmlNode node;
			int w = width, h = height, sz = zoom;
			pictureBox1.Size = new Size((w+2)*sz + 105, h*sz);

			Brush[] brushes = new Brush[3];
			// One brush per layer value 0–2, taken from the Layer element with the matching id.
			// The map values index this array directly.
			for(int n = 0; n <= 2; n++)
			{
				node = cfg.SelectSingleNode("*/Colorscheme[@name='"+comboBoxScheme.SelectedItem+"']/Layer[@id="+n+"]");
				if(node == null)
					return;
				brushes[n] = new SolidBrush(parseColor(node));
			}
			node = cfg.SelectSingleNode("*/Colorscheme[@name='"+comboBoxScheme.SelectedItem+"']/Entities");
			if(node == null)
				return;			
			Color entityColor = parseColor(node);
			Brush entityBrush = new SolidBrush(entityColor);
			Pen entityPen = new Pen(entityColor);
			node = cfg.SelectSingleNode("*/Colorscheme[@name='"+comboBoxScheme.SelectedItem+"']/Background");
			if(node == null)
				return;

			// Black goes first so that a semi-transparent background colour blends over black
			// rather than over the grey.
			g.FillRectangle(Brushes.Black, 0, 0, w*sz, h*sz);

			using(Brush background = new SolidBrush(parseColor(node)))
				g.FillRectangle(background, 0, 0, w*sz, h*sz);

			// Cell (x, y) becomes an sz×sz square at (x·sz, y·sz). Empty cells (negative) are
			// skipped, so the background shows through.
			for(int y = 0; y < h; y++)
				for(int x = 0; x < w; x++)
					if(map[x, y] >= 0)
						g.FillRectangle(brushes[map[x, y]], x*sz, y*sz, sz, sz);

			Brush brush;
			foreach(Entity e in entities)
			{
				// An entity whose target differs from its position gets a line between the two
				// centres and an outline at the target. Below zoom 3 the target is filled instead,
				// because an outline of 1–2 pixels would cover it anyway.
				if(e.X != e.ToX || e.Y != e.ToY)
				{
					// The size minus one is used because DrawRectangle covers one pixel more than
					// its width and height.
					g.DrawLine(entityPen, (e.X+e.Width/2f)*sz, (e.Y+e.Height/2f)*sz, (e.ToX+e.Width/2f)*sz, (e.ToY+e.Height/2f)*sz);
					if(sz < 3)
						g.FillRectangle(entityBrush, e.ToX*sz, e.ToY*sz, e.Width*sz, e.Height*sz);
					else
						g.DrawRectangle(entityPen, e.ToX*sz, e.ToY*sz, e.Width*sz-1, e.Height*sz-1);
				}

				brush = null;
				// An entity can name a Color element of the current scheme; without one, or if the
				// name is absent, the shared entity colour is used.
				if(e.ColorName != null && (node = cfg.SelectSingleNode("*/Colorscheme[@name='"+comboBoxScheme.SelectedItem+"']/Color[@name='"+e.ColorName+"']")) != null)
					brush = new SolidBrush(parseColor(node));
				// From zoom 6, a single-tile entity is drawn as a circle grown by one pixel on
				// each side instead of a square.
				if(sz >= 6 && e.Width <= 1 && e.Height <= 1)
					g.FillEllipse(brush == null ? entityBrush : brush, e.X*sz-1, e.Y*sz-1, e.Width*sz+1, e.Height*sz+1);
				else
					g.FillRectangle(brush == null ? entityBrush : brush, e.X*sz, e.Y*sz, e.Width*sz, e.Height*sz);
				if(brush != null)
					brush.Dispose();
			}
			foreach(Brush layer in brushes)
				layer.Dispose();
			entityBrush.Dispose();
			entityPen.Dispose();

			// Legend to the right of the map: a black block 2 tiles wide and 4 high, with a
			// caption beside it.
			g.FillRectangle(Brushes.Black, w*sz+10, 10, 2*sz, 4*sz);
			g.DrawString("Stevie ist so groß", this.Font, Brushes.Black, (w+2)*sz+12, 7);
		}

		private void setTile(int x, int y)
		{
			setTile(x, y, 1);
		}

		/// <summary>
		/// Bounds are those of the 1000×1000 array, not the visible width and height, so writes
		/// just past the visible map still land in the array.
		/// </summary>
		private void setTile(int x, int y, short type)
		{
			if(x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1))
				return;
			map[x, y] = type;
		}
		
		/// <summary>
		/// Out-of-array positions count as not equal, so pathPart's neighbour checks treat the
		/// array edge as non-solid.
		/// </summary>
		private bool tileEquals(int x, int y, int type)
		{
			if(x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1))
				return false;
			return map[x, y] == type;
		}

		private void doFill(short type)
		{
			// -2 is none of the values the code stores, so no cell is excluded.
			doFill(type, -2);
		}

		private void doFill(short type, short excludeType)
		{
			doFill(type, excludeType, 100);
		}

		/// <summary>
		/// Fills from row "from" to the bottom of the array, where "from" is the top of the lowest
		/// percent share of the height, rounded up to an even row. For example, height 50 and 30%
		/// give 50·70/100 = 35, raised to 36. Cells equal to excludeType are kept.
		/// </summary>
		private void doFill(short type, short excludeType, decimal percent)
		{
			int from = (int) Math.Round(height * (100m - percent) / 100m);
			if(from % 2 != 0)
				from ++;
			int w = map.GetLength(0),
				h = map.GetLength(1);
			for(int y = from; y < h; y++)
				for(int x = 0; x < w; x++)
					if(map[x, y] != excludeType)
						map[x, y] = type;
		}

		private void doPath(short type, bool tunnel)
		{
			int backUpSize = (int) numericUpDownBackUp.Value,
				thickness = (int) numericUpDownThickness.Value,
				backDownSize = (int) numericUpDownBackDown.Value;

			// Start and end rows leave room for the full thickness, within 0..height−thickness.
			int y1 = rand.Next(height-thickness+1),
				y2 = rand.Next(height-thickness+1);

			if(checkBoxSymmetry.Checked)
				y2 = y1;

			// Starting at x = −1 and ending at width makes the midpoint subdivision reach both
			// column 0 and column width−1.
			pathPart(-1, y1, width, y2, type, tunnel);

		}

		/// <summary>
		/// Recursive midpoint displacement: it places one column of the floor at the middle of (x1,
		/// x2), then recurses on both halves with that point as the new end. The random offset
		/// shrinks as the span shrinks, so larger "Glättung" values give smoother floors.
		/// </summary>
		private void pathPart(int x1, int y1, int x2, int y2, short type, bool tunnel)
		{
			int retries = (int) numericUpDownRetries.Value;

			int backUpSize = (int) numericUpDownBackUp.Value,
				thickness = (int) numericUpDownThickness.Value,
				backDownSize = (int) numericUpDownBackDown.Value;
			
			// Errechne Zielposition
			int path_x = (x1+x2) / 2;
			int path_y = y1;
			// Span divided by the smoothing value, then truncated. For example, x1 = −1, x2 = 100
			// and smoothing 2 give 50, so the offset is −25..24. When the result is 0, rand.Next
			// returns 0 and the row is just the average.
			int randomRange = (int) ((x2 - x1)/numericUpDownHill.Value);

			if(!tunnel)
			{
				// A floor row is accepted only if no solid tile lies within 4 cells above or below
				// the strip in this column. If every try fails, the last row drawn is used, and
				// setTile drops any part outside the array.
				for(int retryCount = 0; retryCount < retries; retryCount++)
				{
					path_y = (y1+y2)/2 + rand.Next(randomRange) - randomRange/2;

					if(path_y < 0 || path_y > (height-thickness))
						continue;

					if(	!tileEquals(path_x, path_y-1, 1) && !tileEquals(path_x, path_y+thickness, 1) &&
						!tileEquals(path_x, path_y-2, 1) && !tileEquals(path_x, path_y+thickness+1, 1) &&
						!tileEquals(path_x, path_y-3, 1) && !tileEquals(path_x, path_y+thickness+2, 1) &&
						!tileEquals(path_x, path_y-4, 1) && !tileEquals(path_x, path_y+thickness+3, 1) )
					{
						break;
					}
				}
			}
			else
				for(int i = 0; i < 100; i++)
				{
					// Tunnels use a fixed 100 tries and need solid tiles on both sides, so they
					// stay inside rock.
					path_y = (y1+y2)/2 + rand.Next(randomRange) - randomRange/2;

					if(path_y < 0 || path_y > (height-thickness))
						continue;
						
					if(	tileEquals(path_x, path_y-1, 1) && tileEquals(path_x, path_y+thickness, 1) &&
						tileEquals(path_x, path_y-2, 1) && tileEquals(path_x, path_y+thickness+1, 1) &&
						tileEquals(path_x, path_y-3, 1) && tileEquals(path_x, path_y+thickness+2, 1) &&
						tileEquals(path_x, path_y-4, 1) && tileEquals(path_x, path_y+thickness+3, 1) )
					{
						break;
					}
				}

			//Zeichne Weg
			for(int i = 0; i < thickness; i++)
				setTile(path_x, path_y+i, type);

			// Zeige Rückwand
			if(!tunnel)
			{
				// Back wall behind a floor: up to backUpSize cells above and backDownSize cells
				// below become background, except where a tile is already solid.
				for(int i = 1; i <= backUpSize; i++)
					if(!tileEquals(path_x, path_y-i, 1))
						setTile(path_x, path_y-i, 0);
				for(int i = 0; i < backDownSize; i++)
					if(!tileEquals(path_x, path_y+thickness+i, 1))
						setTile(path_x, path_y+thickness+i, 0);
			}
			else
			{
				// For a tunnel, the back wall is painted inside the carved strip, from its top and
				// bottom edges, so the empty cells just written become background.
				for(int i = 0; i < backDownSize; i++)
					if(!tileEquals(path_x, path_y+i, 1))
						setTile(path_x, path_y+i, 0);
				for(int i = 1; i <= backUpSize; i++)
					if(!tileEquals(path_x, path_y+thickness-i, 1))
						setTile(path_x, path_y+thickness-i, 0);
			}
			
			// Rekursion
			if(x1 < path_x-1)
				pathPart(x1, y1, path_x, path_y, type, tunnel);
			// Recursion stops once no column lies strictly between the ends. For example, x1 = −1
			// and x2 = 100 give a midpoint of 49, then halves (−1, 49) and (49, 100), and so on.
			if(x2 > path_x+1)
				pathPart(path_x, path_y, x2, y2, type, tunnel);
		}

		/// <summary>
		/// Cuts a walled room: a solid rectangle of thickness wall, then an interior that is empty,
		/// or background when "Rückwand" is checked.
		/// </summary>
		private void doRoom()
		{
			int retries = (int) numericUpDownRetries.Value;
			int wall = (int) numericUpDownWall.Value;
			short t = -1;
			if(checkBoxClose.Checked)
				t = 0;

			int w = (int) numericUpDownRWF.Value;
			// Next's upper bound is exclusive, so the width is From..To−1. The ValueChanged
			// handlers keep To ≥ From, which keeps this argument non-negative.
			w += rand.Next((int) numericUpDownRWT.Value - (int) numericUpDownRWF.Value);
			int h = (int) numericUpDownRHF.Value;
			h += rand.Next((int) numericUpDownRHT.Value - (int) numericUpDownRHF.Value);

			//4er Grid
			if(w % 2 > 0) w++;
			if(h % 2 > 0) h++;
			// Clamped so the room plus a wall on each side fits the map.
			if(w > width-2*wall) w = width-2*wall;
			if(h > height-2*wall) h = height-2*wall;

			int x = 0, y = 0;
			for(int retry = 0; retry < retries; retry++)
			{
				// Random position with a wall margin, then snapped down to even. The snap can
				// leave x or y at wall−1, so the wall can start at −1, which the drawing loop
				// skips.
				x = wall + rand.Next(width-w-2*wall+1);
				y = wall + rand.Next(height-h-2*wall+1);
				
				//4er Grid
				if(x % 2 > 0) x--;
				if(y % 2 > 0) y--;
			
				// Accepted if the room's wall reaches the bottom of the map, or if just outside
				// its left or right wall the column has a floor edge at the room's bottom row
				// (non-solid above, solid below). If no try succeeds, the last position is used.
				if( y+h+wall >= height ||
					x-wall > 0 &&
						map[x-wall-1, y+h-1]!=1 && map[x-wall-1, y+h]==1 ||
					x+w+wall < width &&
						map[x+w+wall,   y+h-1]!=1 && map[x+w+wall,   y+h]==1 )
				{
					break;
				}
			}
				
			// Wand zeichne
			for(int _y = -wall; _y < h+wall; _y++)
			{
				if(y+_y < 0)
					continue;
				for(int _x = -wall; _x < w+wall; _x++)
				{
					if(x+_x < 0)
						continue;
					map[x+_x, y+_y] = 1;
				}
			}

			// Im der Wand Tiefe innere Farbe zeichne
			for(int py = 0; py < h; py++)
				for(int px = 0; px < w; px++)
					map[x+px, y+py] = t;
		}

		/// <summary>
		/// Works on aligned 2×2 blocks at even coordinates. If three cells are solid and the fourth
		/// is not, the fourth becomes solid. A second pass does the same for three background cells
		/// and one empty cell. The else-if chain changes at most one cell per block per pass.
		/// </summary>
		private void doOptimize()
		{
			for(int y = 0; y < height-1; y+=2)
				for(int x = 0; x < width-1; x+=2)
					if(map[x,   y]   < 1 && map[x+1, y]   == 1 && map[x,   y+1] == 1 && map[x+1, y+1] == 1)
						map[x,   y] = 1;
					else if(map[x,   y]   == 1 && map[x+1, y]   < 1 && map[x,   y+1] == 1 && map[x+1, y+1] == 1)
						map[x+1, y] = 1;
					else if(map[x,   y]   == 1 && map[x+1, y]   == 1 && map[x,   y+1] < 1 && map[x+1, y+1] == 1)
						map[x,   y+1] = 1;
					else if(map[x,   y]   == 1 && map[x+1, y]   == 1 && map[x,   y+1] == 1 && map[x+1, y+1] < 1)
						map[x+1, y+1] = 1;


			for(int y = 0; y < height-1; y+=2)
				for(int x = 0; x < width-1; x+=2)
					if(map[x,   y]   < 0 && map[x+1, y]   == 0 && map[x,   y+1] == 0 && map[x+1, y+1] == 0)
						map[x,   y]   = 0;
					else if(map[x,   y]   == 0 && map[x+1, y]   < 0 && map[x,   y+1] == 0 && map[x+1, y+1] == 0)
						map[x+1, y]   = 0;
					else if(map[x,   y]   == 0 && map[x+1, y]   == 0 && map[x,   y+1] < 0   && map[x+1, y+1] == 0)
						map[x,   y+1] = 0;
					else if(map[x,   y]   == 0 && map[x+1, y]   == 0 && map[x,   y+1] == 0 && map[x+1, y+1] < 0 )
						map[x+1, y+1] = 0;
		}

		/// <summary>
		/// Opens an XML level; any exception shows a message and leaves whatever was already
		/// changed, such as the size or a partly filled map.
		/// </summary>
		private void doOpen(string filename)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(filename);

				// These go through the spinners, so sizes outside 32–1000 or 22–1000 throw and end
				// up in the catch.
				width = Convert.ToInt32(doc.DocumentElement.Attributes["width"].Value);
				height = Convert.ToInt32(doc.DocumentElement.Attributes["height"].Value);

				//Bodenmaterial einstellen
				XmlNode node = doc.SelectSingleNode("*/Tile[@l=1]/@s");
				// Restores the tile set names from the s attribute of the first tile of layer 1
				// and of layer 0.
				if(node != null)
					comboBoxSet.SelectedItem = node.Value;
				node = doc.SelectSingleNode("*/Tile[@l=0]/@s");
				if(node != null)
					comboBoxSetBG.SelectedItem = node.Value;

				//Map füllen
				doFill(-1);
				// Tiles with no layer attribute count as layer 0. Layers are applied in the order
				// 0, 2, 1, so a cell listed more than once ends with the value of the last of
				// these.
				foreach(XmlNode tile in doc.SelectNodes("*/Tile[@l=0 or @layer=0 or not(@layer)]"))
					map[Convert.ToInt32(tile.Attributes["x"].Value),
						Convert.ToInt32(tile.Attributes["y"].Value)] = 0;
				foreach(XmlNode tile in doc.SelectNodes("*/Tile[@l=2 or @layer=2]"))
					map[Convert.ToInt32(tile.Attributes["x"].Value),
						Convert.ToInt32(tile.Attributes["y"].Value)] = 2;
				foreach(XmlNode tile in doc.SelectNodes("*/Tile[@l=1 or @layer=1]"))
					map[Convert.ToInt32(tile.Attributes["x"].Value),
						Convert.ToInt32(tile.Attributes["y"].Value)] = 1;

				entities.Clear();
				foreach(XmlNode entity in doc.SelectNodes("*/Entity"))
					entities.Add(entity);
			
			}
			catch
			{
				MessageBox.Show(this, "Dateiformat nicht lesbar!", "Fehler");
			}
		}

		/// <summary>
		/// Converts an image: brightness ≤ 0.1 becomes solid, below 0.9 becomes background, and
		/// brighter pixels stay empty from doFill. Images outside the spinner ranges throw after
		/// the map has already been cleared.
		/// </summary>
		private void doOpenBitmap(string filename)
		{
			try
			{
				float bri;
				using(Bitmap reader = new Bitmap(filename))
				{
					doFill(-1);

					width = reader.Width;
					height = reader.Height;
					for(int y = reader.Height-1; y >= 0; --y)
						for(int x = reader.Width-1; x >= 0; --x)
						{
							bri = reader.GetPixel(x, y).GetBrightness();
							if(bri <= 0.1)
								map[x, y] = 1;
							else if(bri < 0.9)
								map[x, y] = 0;
						}
				}
			}
			catch
			{
				MessageBox.Show(this, "Dateiformat nicht lesbar!", "Fehler");
			}
		}
		
		/// <summary>
		/// Gives each non-empty cell a code in which bits 4 and up pick a block variant and the low
		/// 4 bits give the cell's place in the block. 0 means unassigned, which is safe because
		/// every variant is at least 1. Large blocks are placed first, so later passes only fill
		/// leftovers.
		/// </summary>
		private int[,] getTileMap()
		{
			int[,] tm = new int[width, height];
			int type = 0;
				
			// Setze Bodenmaterial 3x3-Blöcke
			for(int j=0; j <= 3; j+=1)
			{
				for(int k=0; k <= 3; k+=1)
				{
					for(int y=j; y < height-1; y+=2)
					for(int x=k+(y-j)%4; x < width-3; x+=4)
					{
						if(map[x, y] < 0)
							continue;
						
						if(map[x, y] == map[x+1, y] && map[x, y] == map[x+2, y] && map[x, y] == map[x+3, y] &&
						   map[x, y] == map[x, y+1] && map[x, y] == map[x+1, y+1] && map[x, y] == map[x+2, y+1] && map[x, y] == map[x+3, y+1] &&
							
							tm[x, y] == 0 && tm[x+1, y] == 0 && tm[x+2, y] == 0 && tm[x+3, y] == 0 &&
							tm[x, y+1] == 0 && tm[x+1, y+1] == 0 && tm[x+2, y+1] == 0 && tm[x+3, y+1] == 0)
						{
							// (8 + Next(4)) % 10 gives 8, 9, 0 or 1, so these blocks use variants
							// 11, 12, 3 or 4, and positions 0–7 in the low bits.
							type = (3+(8+rand.Next(4))%10)<<4;
							tm[x  , y] =   type;
							tm[x+1, y] = 1+type;
							tm[x+2, y] = 2+type;
							tm[x+3, y] = 3+type;
							tm[x  , y+1] = 4+type;
							tm[x+1, y+1] = 5+type;
							tm[x+2, y+1] = 6+type;
							tm[x+3, y+1] = 7+type;
						}
							
					}
				}
			}
			
			// Setze Bodenmaterial 2x2-Blöcke
			for(int j=0; j <= 3; j+=1)
			{
				for(int k=0; k <= 1; k+=1)
				{
					for(int y=j; y < height-1; y+=2)
					for(int x=k+(y-j>>1)%2; x < width-1; x+=2)
					{
						if(map[x, y] < 0)
							continue;
						
						if(map[x, y] == map[x+1, y] && map[x, y] == map[x, y+1] && map[x, y] == map[x+1, y+1] &&
							
							tm[x, y] == 0 && tm[x+1, y] == 0 && tm[x, y+1] == 0 && tm[x+1, y+1] == 0)
						{
							// Here the variants are 9, 10, 1 or 2, with positions 0–3.
							type = (1+(8+rand.Next(4))%10)<<4;
							tm[x  , y] =   type;
							tm[x+1, y] = 1+type;
							tm[x  , y+1] = 2+type;
							tm[x+1, y+1] = 3+type;
						}
							
					}
				}
			}
			
			// Setze Bodenmaterial 1x1-Blöcke
			for(int y=0; y < height; y++)
				for(int x=0; x < width; x++)
					if(map[x, y] >= 0 && tm[x, y] == 0)
					{
						// Single tiles use variants 15, 16, 7 or 8, with position 0.
						type = 7+((8+rand.Next(4))%10);
						tm[x, y] = type<<4;
					}

			return tm;
		}

		/// <summary>
		/// Writes the level through the config's composite-format templates. The header gets width
		/// and height, and each non-empty cell gets its layer, x, y, set name, the "BG" marker, the
		/// variant (bits 4–8) and the position (low 4 bits). The footer is written as it is.
		/// </summary>
		private void doSave(string filename)
		{
			int[,] tm = getTileMap();

			string foot = "", content = "";
			string[]
				set = new string[3],
				bg = new string[3];
			// Indexed by layer value: layer 0 uses the background set, and layers 1 and 2 use the
			// normal set.
			set[0] = comboBoxSetBG.SelectedItem.ToString();
			set[1] = comboBoxSet.SelectedItem.ToString();
			set[2] = comboBoxSet.SelectedItem.ToString();
			bg[0] = set[0].StartsWith("Platte BG") ? "BG" : "";
			bg[1] = set[1].StartsWith("Platte BG") ? "BG" : "";
			bg[2] = set[2].StartsWith("Platte BG") ? "BG" : "";

			using(StreamWriter writer = File.CreateText(filename))
			{
				writer.Write(cfg.SelectSingleNode("*/Template/Header").InnerText, width, height);
				content = cfg.SelectSingleNode("*/Template/Tile").InnerText;
				foot = cfg.SelectSingleNode("*/Template/Footer").InnerText;
			
				for(int y=0; y < height; y++)
					for(int x=0; x < width; x++)
						if(map[x, y] >= 0)
							writer.Write(content, map[x, y], x, y, set[map[x, y]], bg[map[x, y]], tm[x, y]>>4&31, tm[x, y]&15);

				writer.Write(foot);
			}
		}

		private void buttonClear_Click(object sender, System.EventArgs e)
		{
			doFill(-1);
			entities.Clear();
			pictureBox1.Refresh();
		}

		private void buttonFill_Click(object sender, System.EventArgs e)
		{
			// Fills the bottom share of the map with solid tiles, overwriting everything.
			doFill(1, -2, numericUpDownBack.Value);
			pictureBox1.Refresh();
		}

		private void buttonFillBG_Click(object sender, System.EventArgs e)
		{
			// Same fill with background tiles, but existing solid tiles are kept.
			doFill(0, 1, numericUpDownBack.Value);
			pictureBox1.Refresh();
		}

		private void buttonLine_Click(object sender, System.EventArgs e)
		{
			doPath(1, false);
			pictureBox1.Refresh();
		}

		private void buttonLineInv_Click(object sender, System.EventArgs e)
		{
			// Tunnels carve empty cells into solid areas, and pathPart then lines them with back
			// wall.
			doPath(-1, true);
			pictureBox1.Refresh();
		}

		private void numericUpDownRWF_ValueChanged(object sender, System.EventArgs e)
		{
			// These four handlers tie each From/To pair together: From's value becomes To's
			// minimum and To's value becomes From's maximum.
			numericUpDownRWT.Minimum = ((NumericUpDown) sender).Value;
		}

		private void numericUpDownRWT_ValueChanged(object sender, System.EventArgs e)
		{
			numericUpDownRWF.Maximum = ((NumericUpDown) sender).Value;
		}

		private void numericUpDownRHF_ValueChanged(object sender, System.EventArgs e)
		{
			numericUpDownRHT.Minimum = ((NumericUpDown) sender).Value;
		}

		private void numericUpDownRHT_ValueChanged(object sender, System.EventArgs e)
		{
			numericUpDownRHF.Maximum = ((NumericUpDown) sender).Value;
		}

		private void buttonRoom_Click(object sender, System.EventArgs e)
		{
			doRoom();
			pictureBox1.Refresh();
		}

		private void buttonRandom_Click(object sender, System.EventArgs e)
		{	
			int floors = (int) numericUpDownRndFloors.Value;
			int rooms = (int) numericUpDownRndRooms.Value;
			
			// Above ground starts empty and adds floors; underground starts solid and carves
			// tunnels. Rooms and the cleanup pass follow in both cases, and entities are cleared.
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
			
			doOptimize();
			entities.Clear();
			pictureBox1.Refresh();
		}

		private void buttonOptimize_Click(object sender, System.EventArgs e)
		{
			doOptimize();
			pictureBox1.Refresh();
		}

		private void buttonOpen_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog() != DialogResult.OK)
				return;
			// Only a .xml extension loads a level; any other file is read as an image.
			if(openFileDialog1.FileName.ToLower().EndsWith(".xml"))
			{
				doOpen(openFileDialog1.FileName);
				pictureBox1.Refresh();
				if(doWarning)
				{
					MessageBox.Show(this, "Achtung! Beim Speichern werden alle Klassen und Objekte gelöscht!");
					doWarning = false;
				}
			}
			else
			{
				doOpenBitmap(openFileDialog1.FileName);
				pictureBox1.Refresh();
			}
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// Suggests the opened file's name without its extension, in the folder of the last
			// save when there was one.
			if(openFileDialog1.FileName != "")
				saveFileDialog1.FileName =
						(saveFileDialog1.FileName == "" ? "" : new FileInfo(saveFileDialog1.FileName).DirectoryName+"\\") +
						new FileInfo(openFileDialog1.FileName).Name.Replace(new FileInfo(openFileDialog1.FileName).Extension, "");
			if(saveFileDialog1.ShowDialog() != DialogResult.OK)
				return;

			if(saveFileDialog1.FileName.ToLower().EndsWith(".xml"))
				doSave(saveFileDialog1.FileName);
			else
			{
				// Image export renders the map at the current zoom. The legend, drawn right of the
				// map, falls outside this bitmap. Any extension other than .bmp is saved as PNG.
				using(Bitmap target = new Bitmap(width*zoom, height*zoom, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
				{
					using(Graphics g = Graphics.FromImage(target))
						doPaint(g);
					System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Png;
					if(saveFileDialog1.FileName.ToLower().EndsWith(".bmp"))
						format = System.Drawing.Imaging.ImageFormat.Bmp;
					target.Save(saveFileDialog1.FileName, format);
				}
			}
		}

		/// <summary>
		/// Grows background from existing tiles: the centre is seeded if empty, then 1000 random
		/// cells are sampled. An empty cell becomes background if any of its 8 neighbours is
		/// non-empty, and neighbours wrap around the map edges. Adding w−1 or h−1 before % keeps
		/// the indices non-negative.
		/// </summary>
		private void buttonFractal_Click(object sender, System.EventArgs e)
		{
			int x0, y0;
			int w = width, h = height;
			x0 = w/2;
			y0 = h/2;
			
			if(map[x0, y0] < 0)
				map[x0, y0] = 0;
		
			for(int i = 0; i < 1000; i++)
			{
				x0 = rand.Next(w);
				y0 = rand.Next(h);
				
				if(map[x0, y0] >= 0)
					continue;
					
				int sum = 0;
				sum += map[x0, (y0+h-1)%h]<0 ? 0 : 1;
				sum += map[(x0+1)%w, (y0+h-1)%h]<0 ? 0 : 1;
				sum += map[(x0+1)%w, y0]<0 ? 0 : 1;
				sum += map[(x0+1)%w, (y0+1)%h]<0 ? 0 : 1;
				sum += map[x0, (y0+1)%h]<0 ? 0 : 1;
				sum += map[(x0+w-1)%w, (y0+1)%h]<0 ? 0 : 1;
				sum += map[(x0+w-1)%w, y0]<0 ? 0 : 1;
				sum += map[(x0+w-1)%w, (y0+h-1)%h]<0 ? 0 : 1;
				if(sum >= 1)
					map[x0, y0] = 0;
			}
			pictureBox1.Refresh();
		}

		private void comboBoxScheme_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Reloads the config from disk, so edits to the file show up when the scheme is
			// switched.
			loadConfig();
			pictureBox1.Refresh();
		}

		private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// AutoScrollPosition reads as negative when scrolled, so this stores screen position
			// plus scroll offset. For example, scroll 100 (read −100) and mouse X 500 give 600.
			scrollDelta.X = Control.MousePosition.X - panel1.AutoScrollPosition.X;
			scrollDelta.Y = Control.MousePosition.Y - panel1.AutoScrollPosition.Y;
		}

		private void MapForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button != MouseButtons.Middle)
				return;
			// Setting AutoScrollPosition takes positive values. Continuing the example, moving the
			// mouse to 450 sets 600 − 450 = 150, which scrolls 50 pixels further right.
			panel1.AutoScrollPosition = new Point(
				scrollDelta.X - Control.MousePosition.X,
				scrollDelta.Y - Control.MousePosition.Y
				);
		}

	}
}
