/*
 * Exercises the MapForm of each of the two assemblies bound by the extern aliases Glow001 and
 * Glow002 through the same theories. Each test creates and shows the form with Start, sets its
 * controls by name, reads its private fields through reflection and renders its picture box to a
 * bitmap to check colours. File and message dialogs are modal, so Answer runs the action while a
 * timer fills in file names and closes message boxes. Every test shares one temp folder, the
 * settings file, the cursor and Application.OpenForms, which is why the assembly attribute runs
 * tests one at a time.
 */
extern alias Glow001;
extern alias Glow002;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives a MapForm as Main creates it, in both programs.
public class MapFormTests
{
	/// <summary>
	/// Each theory using MemberData(nameof(Programs)) runs once with each assembly's form type.
	/// </summary>
	public static TheoryData<Type> Programs = new TheoryData<Type> { typeof(Glow001::Glow.MapForm), typeof(Glow002::Glow.MapForm) };

	/// <summary>
	/// Expected pixel colours of the Standard scheme: empty background, a tile of type 1, and the
	/// player entity.
	/// </summary>
	static readonly Color Background = Color.FromArgb(170, 210, 255), Normal = Color.FromArgb(60, 160, 60), Player = Color.FromArgb(255, 200, 0);
	/// <summary>
	/// NonPublic also matches protected members, which lets the drag test call Control's protected
	/// OnMouseDown and OnMouseMove.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	// The file dialogs open in this folder, since the one they used last may be gone.
	static readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "glow-tests")).FullName;

	/// <summary>
	/// xUnit builds a new instance for each test, so this empties the shared folder before every
	/// test and no file written by an earlier test can be reopened.
	/// </summary>
	public MapFormTests()
	{
		foreach(string file in Directory.GetFiles(dir))
			File.Delete(file);
	}

	static Form Start(Type program)
	{
		// The parameterless constructor is how the form is created; Show makes its controls live
		// so layout, painting and PerformClick work.
		Form form = (Form)Activator.CreateInstance(program);
		form.Show();
		foreach(string name in new[] { "openFileDialog1", "saveFileDialog1" })
			((FileDialog)Field(form, name)).InitialDirectory = dir;
		return form;
	}

	static T Find<T>(Form form, string name) where T : Control
	{
		// Searches nested containers too; indexing [0] throws if no control has the name.
		return (T)form.Controls.Find(name, true)[0];
	}

	static void Set(Form form, string name, decimal value)
	{
		Find<NumericUpDown>(form, name).Value = value;
	}

	static void Check(Form form, string name, bool value)
	{
		Find<CheckBox>(form, name).Checked = value;
	}

	static void Click(Form form, string name)
	{
		Find<Button>(form, name).PerformClick();
	}

	static object Field(Form form, string name)
	{
		// A name that is not a private instance field makes GetField return null, and GetValue
		// then throws.
		return form.GetType().GetField(name, Private).GetValue(form);
	}

	static short[,] Map(Form form)
	{
		// Indexed [x, y]. The array is the form's own, so writes into it change the form, and a
		// kept reference sees later edits only while the form keeps the same array instance.
		return (short[,])Field(form, "map");
	}

	// Puts one entity on the map, as opening a level does, and returns the form's entity list.
	static IList WithEntity(Form form)
	{
		IList entities = (IList)Field(form, "entities");
		// Looks up Glow.Entity in the form's own assembly and calls its seven-argument
		// constructor.
		entities.Add(Activator.CreateInstance(form.GetType().Assembly.GetType("Glow.Entity"), 1, 1, 1, 1, 1, 1, null));
		return entities;
	}

	static object Get(object entity, string name)
	{
		// No binding flags, so only public fields of the entity are found.
		return entity.GetType().GetField(name).GetValue(entity);
	}

	static Bitmap Paint(Form form)
	{
		PictureBox box = Find<PictureBox>(form, "pictureBox1");
		Bitmap bmp = new Bitmap(box.Width, box.Height);
		// Renders what the box paints, so pixels reflect the current map, zoom and scheme.
		box.DrawToBitmap(bmp, new Rectangle(0, 0, box.Width, box.Height));
		return bmp;
	}

	// Runs the action while a timer answers each file dialog with the next of the given paths
	// and closes every message box; returns the messages shown.
	static List<string> Answer(Action action, params string[] files)
	{
		List<string> messages = new List<string>();
		Queue<string> paths = new Queue<string>(files);
		// A Windows Forms timer ticks on the UI thread; a modal dialog pumps its own message loop,
		// so ticks still fire while the action blocks in ShowDialog.
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			// Every open form except the map window is treated as a dialog; ToArray copies the
			// list because closing a form changes OpenForms during the loop.
			foreach(Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Name != "MapForm").ToArray())
			{
				// A file dialog is recognised by its editable file-name combo box. When the queue
				// is empty, a file dialog falls through and is recorded and closed like a message
				// box.
				ComboBox fileName = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
				if(fileName != null && paths.Count > 0)
				{
					fileName.Text = paths.Dequeue();
					// BeginInvoke defers the click until this tick handler has returned. The
					// button is found by its English caption.
					dialog.BeginInvoke((Action)dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick);
					continue;
				}
				// Records the box's title and every private string field of the dialog, so tests
				// can search for the message text.
				messages.Add(dialog.Text + ": " + string.Join(" ", dialog.GetType().GetFields(Private).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(dialog))));
				dialog.Close();
			}
		};
		timer.Start();
		// The timer is disposed even when the action throws, so it cannot answer dialogs of a
		// later test.
		try { action(); }
		finally { timer.Dispose(); }
		return messages;
	}

	static string Write(string name, string text)
	{
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, text);
		return path;
	}

	static string Entity(string cls, string position, string more = "")
	{
		// Builds one level entity with its position vector, plus any extra Data elements given in
		// more.
		return "<Entity class=\"" + cls + "\"><Data><Vector3 name=\"v3_Position\" value=\"" + position + "\"/>" + more + "</Data></Entity>";
	}

	[Theory, MemberData(nameof(Programs))]
	public void StartListsSchemesAndPaintsBackground(Type program)
	{
		using(Form form = Start(program))
		{
			ComboBox schemes = Find<ComboBox>(form, "comboBoxScheme");
			// Both schemes are expected in this order, with Standard selected at start.
			Assert.Equal(new object[] { "Standard", "Graustufen" }, schemes.Items.Cast<object>());
			Assert.Equal("Standard", schemes.SelectedItem);
			Assert.Equal(Background, Paint(form).GetPixel(5, 5));
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void ViewFollowsSizeZoomAndScheme(Type program)
	{
		using(Form form = Start(program))
		{
			Set(form, "numericUpDownWidth", 40);
			Set(form, "numericUpDownHeight", 30);
			Set(form, "numericUpDownZoom", 200);
			Bitmap bmp = Paint(form);
			// At zoom 200 each cell is 2 pixels: 30 rows give a height of 60, and the width is 42
			// cells times 2 plus 105.
			Assert.Equal(new Size(42 * 2 + 105, 60), Find<PictureBox>(form, "pictureBox1").Size);
			// Pixel (79, 59) is the last pixel of cell (39, 29), still inside the 40 by 30 map; x
			// 90 lies past the map and must be black.
			Assert.Equal(Background, bmp.GetPixel(79, 59));
			Assert.Equal(Color.FromArgb(0, 0, 0), bmp.GetPixel(90, 10));
			Find<ComboBox>(form, "comboBoxScheme").SelectedItem = "Graustufen";
			Assert.Equal(Color.FromArgb(255, 255, 255), Paint(form).GetPixel(79, 59));
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void MissingSettingsAreReportedAndTheWindowStillOpens(Type program)
	{
		// The settings file is renamed away and put back in finally, so later tests find it again.
		string file = Path.Combine(Application.StartupPath, "Map-Tool.xml");
		File.Move(file, file + ".weg");
		try
		{
			Form form = null;
			List<string> messages = Answer(() => form = Start(program));
			// If Start threw, form stays null; using accepts null and only the assertions are
			// skipped.
			using(form)
			{
				Assert.Contains("Map-Tool.xml\r\nnicht gefunden!", Assert.Single(messages));
				Assert.True(form.Visible);
			}
		}
		finally { File.Move(file + ".weg", file); }
	}

	[Theory, MemberData(nameof(Programs))]
	public void FillStartsAtEvenRowAndClearEmptiesAll(Type program)
	{
		using(Form form = Start(program))
		{
			short[,] map = Map(form);
			IList entities = WithEntity(form);
			Set(form, "numericUpDownBack", 30);
			Click(form, "buttonFill");
			// With Back at 30, Fill leaves row 35 empty and fills rows 36 to 49, starting on an
			// even row, in both the first and last columns.
			Assert.Equal(-1, map[0, 35]);
			Assert.True(Enumerable.Range(36, 14).All(y => map[0, y] == 1 && map[99, y] == 1));
			Set(form, "numericUpDownBack", 50);
			Click(form, "buttonFillBG");
			// With Back at 50, FillBG writes background 0 into rows 26 to 35, leaves row 25 empty
			// and keeps the solid rows from row 36 down.
			Assert.Equal(-1, map[5, 25]);
			Assert.True(Enumerable.Range(26, 10).All(y => map[5, y] == 0));
			Assert.Equal(1, map[5, 36]);
			Click(form, "buttonClear");
			// Clear resets every cell of the whole array to -1, not just the visible part, and
			// empties the entity list.
			Assert.True(map.Cast<short>().All(t => t == -1));
			Assert.Empty(entities);
		}
	}

	// Glättung 100 on a 40 wide map leaves no jitter, so a symmetric floor or tunnel is flat.
	static Form Flat(Type program)
	{
		Form form = Start(program);
		Set(form, "numericUpDownWidth", 40);
		Set(form, "numericUpDownHeight", 30);
		Set(form, "numericUpDownHill", 100);
		Check(form, "checkBoxSymmetry", true);
		return form;
	}

	static int[] Column(short[,] map, int x, short type)
	{
		// Returns, in rising order, the rows 0 to 29 of column x holding the given tile type.
		return Enumerable.Range(0, 30).Where(y => map[x, y] == type).ToArray();
	}

	[Theory, MemberData(nameof(Programs))]
	public void FloorAndTunnelCrossEveryColumn(Type program)
	{
		using(Form form = Flat(program))
		{
			short[,] map = Map(form);
			Set(form, "numericUpDownBackUp", 2);
			Set(form, "numericUpDownBackDown", 1);
			Click(form, "buttonAddLine");
			int top = Column(map, 0, 1)[0];
			for(int x = 0; x < 40; x++)
			{
				// Every column holds 4 solid rows from top, with BackUp 2 background rows above
				// and BackDown 1 below, clipped to the map. Example: top 10 gives solid rows 10 to
				// 13 and background rows 8, 9 and 14.
				Assert.Equal(Enumerable.Range(top, 4), Column(map, x, 1));
				Assert.Equal(new[] { top - 2, top - 1, top + 4 }.Where(y => y >= 0 && y < 30), Column(map, x, 0));
			}
			// Column 40 lies past the 40-column map and must stay untouched.
			Assert.Equal(-1, map[40, top]);

			Set(form, "numericUpDownBack", 100);
			// Back 100 fills every row solid, so the inverted line can carve a 4-row tunnel of -1
			// through it; column 40 stays solid.
			Click(form, "buttonFill");
			Set(form, "numericUpDownBackUp", 0);
			Set(form, "numericUpDownBackDown", 0);
			Click(form, "buttonAddLineInv");
			top = Column(map, 0, -1)[0];
			for(int x = 0; x < 40; x++)
				Assert.Equal(Enumerable.Range(top, 4), Column(map, x, -1));
			Assert.Equal(1, map[40, top]);
		}
	}

	static void RoomSize(Form form)
	{
		Set(form, "numericUpDownWall", 2);
		Set(form, "numericUpDownRWT", 10);
		Set(form, "numericUpDownRWF", 10);
		Set(form, "numericUpDownRHT", 6);
	}

	// Checks that the map holds one 10x6 room: a ring two walls thick around an even-placed interior.
	static void AssertRoom(short[,] map, short inside)
	{
		List<Point> walls = new List<Point>();
		for(int y = 0; y < 30; y++)
			for(int x = 0; x < 40; x++)
				if(map[x, y] == 1)
					walls.Add(new Point(x, y));
		// A 10 by 6 interior inside a wall 2 cells thick makes a 14 by 10 block, so 140 minus 60
		// gives 80 wall cells.
		Assert.Equal(14 * 10 - 10 * 6, walls.Count);
		// The interior begins 2 cells past the wall's leftmost column and top row, and both must
		// be even.
		int left = walls.Min(p => p.X) + 2, top = walls.Min(p => p.Y) + 2;
		Assert.Equal(0, left % 2);
		Assert.Equal(0, top % 2);
		for(int y = 0; y < 6; y++)
			for(int x = 0; x < 10; x++)
				Assert.Equal(inside, map[left + x, top + y]);
	}

	[Theory, MemberData(nameof(Programs))]
	public void RoomIsAWallRingAroundAnEvenInterior(Type program)
	{
		using(Form form = Flat(program))
		{
			RoomSize(form);
			// The paired up-downs are expected to bound each other: once RWT and RWF are both 10,
			// RWF's Maximum and RWT's Minimum are 10, and RHF's Maximum is 6.
			Assert.Equal(10, Find<NumericUpDown>(form, "numericUpDownRWF").Maximum);
			Assert.Equal(10, Find<NumericUpDown>(form, "numericUpDownRWT").Minimum);
			Assert.Equal(6, Find<NumericUpDown>(form, "numericUpDownRHF").Maximum);
			Click(form, "buttonAddRoom");
			AssertRoom(Map(form), -1);
			Click(form, "buttonClear");
			// With checkBoxClose checked, the interior is filled with background 0 instead of
			// being left empty.
			Check(form, "checkBoxClose", true);
			Click(form, "buttonAddRoom");
			AssertRoom(Map(form), 0);

			// A room as wide as the widest map has its right wall in the last column.
			Click(form, "buttonClear");
			Set(form, "numericUpDownWidth", 1000);
			Set(form, "numericUpDownHeight", 33);
			Set(form, "numericUpDownRWT", 1000);
			Set(form, "numericUpDownRWF", 1000);
			Click(form, "buttonAddRoom");
			// A height-6 interior plus two 2-cell walls gives 10 wall cells in column 999, the
			// last column of a 1000-wide map.
			Assert.Equal(10, Enumerable.Range(0, 33).Count(y => Map(form)[999, y] == 1));
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void RandomLevelBuildsOnEmptyOrSolidGroundAndDropsEntities(Type program)
	{
		using(Form form = Flat(program))
		{
			short[,] map = Map(form);
			IList entities = WithEntity(form);
			Set(form, "numericUpDownBackUp", 0);
			Set(form, "numericUpDownRndFloors", 1);
			Set(form, "numericUpDownRndRooms", 0);
			Check(form, "checkBoxInv", true);
			Click(form, "buttonRandom");
			// A random level clears the entity list first.
			Assert.Empty(entities);
			int top = Column(map, 0, -1)[0];
			// One floor with checkBoxInv on is carved as a 4-row tunnel of -1 across every column;
			// no rooms are added.
			for(int x = 0; x < 40; x++)
				Assert.Equal(Enumerable.Range(top, 4), Column(map, x, -1));

			RoomSize(form);
			Set(form, "numericUpDownRndFloors", 0);
			Set(form, "numericUpDownRndRooms", 1);
			Check(form, "checkBoxInv", false);
			Click(form, "buttonRandom");
			AssertRoom(map, -1);
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void NoiseGrowsBackgroundFromTheCentre(Type program)
	{
		using(Form form = Flat(program))
		{
			short[,] map = Map(form);
			Click(form, "buttonFractal");
			// Growth starts at the centre of the 40 by 30 map, and column 40 past the map stays
			// -1.
			Assert.Equal(0, map[20, 15]);
			Assert.Equal(-1, map[40, 15]);
			for(int y = 0; y < 30; y++)
				for(int x = 0; x < 40; x++)
				{
					Assert.InRange(map[x, y], -1, 0);
					if(map[x, y] == 0)
						Assert.Contains(new[] { -1, 0, 1 }.SelectMany(dx => new[] { -1, 0, 1 }.Select(dy => new Point(dx, dy))),
							d => d != Point.Empty && map[(x + d.X + 40) % 40, (y + d.Y + 30) % 30] == 0);
				}
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void SmoothingFillsTheOddCellOfAlignedBlocks(Type program)
	{
		using(Form form = Flat(program))
		{
			short[,] map = Map(form);
			// Four 2 by 2 blocks, each with three cells set: at columns 0, 2 and 8, which are
			// even, and at column 5, which is odd.
			map[0, 0] = map[1, 0] = map[0, 1] = 1;
			map[2, 0] = map[3, 0] = map[3, 1] = 0;
			map[5, 0] = map[6, 0] = map[5, 1] = 1;
			map[8, 0] = map[9, 0] = map[8, 1] = 1;
			map[9, 1] = 0;
			Click(form, "buttonOptimize");
			// The aligned blocks get their fourth cell set to the type of the other three, even
			// where it held 0, as at (9, 1). The block starting at odd column 5 is left alone.
			Assert.Equal(1, map[1, 1]);
			Assert.Equal(0, map[2, 1]);
			Assert.Equal(-1, map[6, 1]);
			Assert.Equal(1, map[9, 1]);
		}
	}

	// 001 reads a tile's set from s or set, 002 from s alone.
	[Theory]
	[InlineData(typeof(Glow001::Glow.MapForm), "set")]
	[InlineData(typeof(Glow002::Glow.MapForm), "s")]
	public void OpenLevelReadsSizeTilesSetsAndEntities(Type program, string set)
	{
		string level = Write("level.xml", "<Level width=\"60\" height=\"40\">"
			+ "<Tile l=\"1\" x=\"2\" y=\"3\" s=\"Platte Set 3\"/><Tile layer=\"2\" x=\"4\" y=\"5\"/>"
			+ "<Tile l=\"0\" x=\"6\" y=\"7\" " + set + "=\"BlutPlatte Set 2\"/><Tile x=\"8\" y=\"9\"/>"
			+ Entity("C_Platform1", "10.5,20,0", "<Int32 name=\"i_TickDuration\" value=\"40\"/><Float32 name=\"f_Speed\" value=\"0.25\"/><Int32 name=\"i_Direction\" value=\"2\"/>")
			+ Entity("C_Player", "30,30,0") + Entity("C_SoundLoop", "40,10,0")
			+ Entity("C_Platform", "40,30,0", "<Int32 name=\"i_TickDuration\" value=\"40\"/><Float32 name=\"f_Speed\" value=\"0.25\"/>")
			+ Entity("C_Ghost", "50,30,0") + "</Level>");
		string broken = Write("broken.xml", "<Kein/>");
		using(Form form = Start(program))
		{
			// A class whose colour the scheme lacks is drawn in the scheme's entity colour.
			XmlDocument cfg = (XmlDocument)program.GetField("cfg").GetValue(null);
			cfg.DocumentElement.InnerXml += "<Class startsWith=\"C_Ghost\" dx=\"0\" dy=\"0\" width=\"1\" height=\"1\" color=\"Geist\"/>";
			// The level file is opened first and then the broken one; the first open shows a
			// warning and the second an error, both recorded by Answer.
			List<string> messages = Answer(() => { Click(form, "buttonOpen"); Click(form, "buttonOpen"); }, level, broken);
			Assert.Equal(2, messages.Count);
			Assert.Contains("Achtung! Beim Speichern werden alle Klassen und Objekte gelöscht!", messages[0]);
			Assert.StartsWith("Fehler: Dateiformat nicht lesbar!", messages[1]);

			short[,] map = Map(form);
			Assert.Equal(60, Find<NumericUpDown>(form, "numericUpDownWidth").Value);
			Assert.Equal(40, Find<NumericUpDown>(form, "numericUpDownHeight").Value);
			// l or layer gives the tile type, l="0" and a missing layer both give 0, and a cell
			// not in the file stays -1.
			Assert.Equal(new short[] { 1, 2, 0, 0, -1 }, new[] { map[2, 3], map[4, 5], map[6, 7], map[8, 9], map[0, 0] });
			Assert.Equal("Platte Set 3", Find<ComboBox>(form, "comboBoxSet").SelectedItem);
			Assert.Equal("BlutPlatte Set 2", Find<ComboBox>(form, "comboBoxSetBG").SelectedItem);
			string[] fields = { "X", "Y", "Width", "Height", "ToX", "ToY", "ColorName" };
			// The four strings match the two platforms, the player and the ghost in file order;
			// C_SoundLoop gets no entity.
			Assert.Equal(new[] { "9 19 4 2 19 19 ", "29 26 2 4 29 26 Spieler", "39 29 2 1 39 29 ", "49 29 1 1 49 29 Geist" },
				((IList)Field(form, "entities")).Cast<object>().Select(e => string.Join(" ", fields.Select(f => Get(e, f)))));

			Bitmap bmp = Paint(form);
			// The player's colour is expected at pixel (90, 84), inside the player entity's drawn
			// area.
			Assert.Equal(Player, bmp.GetPixel(30 * 3, 28 * 3));
			Assert.NotEqual(Background, bmp.GetPixel(50, 60));
			Assert.NotEqual(Background, bmp.GetPixel(57, 58));
			// These two pixels must be drawn in the same colour.
			Assert.Equal(bmp.GetPixel(28, 58), bmp.GetPixel(148, 88));
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void OpenBitmapMapsBrightnessToTiles(Type program)
	{
		Bitmap image = new Bitmap(40, 30);
		using(Graphics g = Graphics.FromImage(image))
			g.Clear(Color.White);
		image.SetPixel(1, 2, Color.FromArgb(20, 20, 20));
		image.SetPixel(3, 4, Color.FromArgb(128, 128, 128));
		image.SetPixel(5, 6, Color.FromArgb(240, 240, 240));
		string file = Path.Combine(dir, "map.bmp");
		image.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
		using(Form form = Start(program))
		{
			short[,] map = Map(form);
			// Set before opening to show that opening an image replaces the whole map.
			map[10, 10] = 1;
			Answer(() => Click(form, "buttonOpen"), file);
			Assert.Equal(40, Find<NumericUpDown>(form, "numericUpDownWidth").Value);
			Assert.Equal(30, Find<NumericUpDown>(form, "numericUpDownHeight").Value);
			// The dark grey becomes solid 1, the mid grey background 0, and the light grey and
			// white stay empty -1.
			Assert.Equal(new short[] { 1, 0, -1, -1 }, new[] { map[1, 2], map[3, 4], map[5, 6], map[10, 10] });
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void SaveLevelWritesTemplatesAndReopensTheSameTiles(Type program)
	{
		string file = Path.Combine(dir, "saved.xml");
		using(Form form = Flat(program))
		{
			short[,] map = Map(form);
			for(int x = 0; x < 4; x++)
				map[x, 0] = map[x, 1] = 1;
			map[10, 10] = map[11, 10] = map[10, 11] = map[11, 11] = 0;
			map[20, 20] = 1;
			map[30, 20] = 2;
			Find<ComboBox>(form, "comboBoxSet").SelectedItem = "Platte BG Set 2";
			Find<ComboBox>(form, "comboBoxSetBG").SelectedItem = "Platte Set 4";
			short[,] before = (short[,])map.Clone();
			Answer(() => Click(form, "buttonSave"), file);

			XmlDocument xml = new XmlDocument();
			xml.Load(file);
			Assert.Equal("40 30", xml.DocumentElement.GetAttribute("width") + " " + xml.DocumentElement.GetAttribute("height"));
			Dictionary<Point, XmlElement> tiles = xml.DocumentElement.ChildNodes.OfType<XmlElement>()
				.ToDictionary(t => new Point(int.Parse(t.GetAttribute("x")), int.Parse(t.GetAttribute("y"))));
			// The 4 by 2 block, the 2 by 2 background block and two single tiles give 8 + 4 + 1 +
			// 1 = 14 tile elements; empty cells are not written.
			Assert.Equal(14, tiles.Count);
			Func<int, int, string> tile = (x, y) => string.Join(" ", new[] { "l", "s", "bg", "p" }.Select(a => tiles[new Point(x, y)].GetAttribute(a)));
			Func<int, int, int> variant = (x, y) => int.Parse(tiles[new Point(x, y)].GetAttribute("v"));
			for(int x = 0; x < 4; x++)
			{
				// Solid tiles take the comboBoxSet set with bg "BG", and p counts cells row by row
				// through the block, 0 to 3 on the top row and 4 to 7 below.
				Assert.Equal("1 Platte BG Set 2 BG " + x, tile(x, 0));
				Assert.Equal("1 Platte BG Set 2 BG " + (x + 4), tile(x, 1));
				Assert.Equal(variant(0, 0), variant(x, 1));
			}
			Assert.Contains(variant(0, 0), new[] { 3, 4, 11, 12 });
			// Background tiles take the comboBoxSetBG set with no bg value; cell (11, 11) is the
			// bottom-right of its 2 by 2 block, so p is 3.
			Assert.Equal("0 Platte Set 4  3", tile(11, 11));
			Assert.Contains(variant(11, 11), new[] { 1, 2, 9, 10 });
			Assert.Equal("1 Platte BG Set 2 BG 0", tile(20, 20));
			Assert.Contains(variant(20, 20), new[] { 7, 8, 15, 16 });
			Assert.Equal("2 Platte BG Set 2 BG 0", tile(30, 20));

			Click(form, "buttonClear");
			Answer(() => Click(form, "buttonOpen"), file);
			// Reopening the saved file must give back exactly the tiles copied before saving and
			// restore the background set.
			Assert.Equal(before, map);
			Assert.Equal("Platte Set 4", Find<ComboBox>(form, "comboBoxSetBG").SelectedItem);
		}
	}

	[Theory, MemberData(nameof(Programs))]
	public void ExportWritesTheMapAtZoomInSchemeColours(Type program)
	{
		string level = Write("level.xml", "<Level width=\"40\" height=\"30\"><Tile l=\"1\" x=\"1\" y=\"1\" s=\"Platte Set 1\"/></Level>");
		string png = Path.Combine(dir, "level.png"), bmp = Path.Combine(dir, "level.bmp");
		using(Form form = Start(program))
		{
			Set(form, "numericUpDownZoom", 200);
			// One dialog answer per click: open the level, then save it as PNG and again as BMP.
			Answer(() => { Click(form, "buttonOpen"); Click(form, "buttonSave"); Click(form, "buttonSave"); }, level, png, bmp);
			foreach(string file in new[] { png, bmp })
				using(Bitmap image = new Bitmap(file))
				{
					// At zoom 200 the 40 by 30 map exports as 80 by 60, and tile (1, 1) covers
					// pixels 2 to 3, so (3, 3) has the tile colour.
					Assert.Equal(new Size(80, 60), image.Size);
					Assert.Equal(Normal, image.GetPixel(3, 3));
					Assert.Equal(Background, image.GetPixel(50, 50));
				}
			// A BMP file starts with the two bytes "BM".
			Assert.Equal("BM", File.ReadAllText(bmp).Substring(0, 2));
		}
	}

	[Theory]
	[InlineData(typeof(Glow001::Glow.MapForm), MouseButtons.Left, MouseButtons.Middle)]
	[InlineData(typeof(Glow002::Glow.MapForm), MouseButtons.Middle, MouseButtons.Left)]
	public void DraggingTheMapScrollsThePanel(Type program, MouseButtons drag, MouseButtons other)
	{
		using(Form form = Start(program))
		{
			Set(form, "numericUpDownZoom", 1000);
			PictureBox box = Find<PictureBox>(form, "pictureBox1");
			Panel panel = Find<Panel>(form, "panel1");
			Action<string, MouseButtons, int> mouse = (name, button, x) =>
			{
				// The event args carry zero coordinates, so only the cursor's screen position
				// changes between calls.
				Cursor.Position = new Point(x, 300);
				Application.DoEvents();
				typeof(Control).GetMethod(name, Private).Invoke(box, new object[] { new MouseEventArgs(button, 1, 0, 0, 0) });
			};
			mouse("OnMouseDown", drag, 600);
			mouse("OnMouseMove", other, 500);
			// Moving with the other button must not scroll.
			Assert.Equal(Point.Empty, panel.AutoScrollPosition);
			mouse("OnMouseMove", drag, 500);
			// Moving the drag button 100 pixels left scrolls 100 pixels; AutoScrollPosition
			// reports the scroll offset as a negative value.
			Assert.Equal(new Point(-100, 0), panel.AutoScrollPosition);
		}
	}
}

