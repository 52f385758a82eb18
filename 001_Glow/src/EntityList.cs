/*
 * Turns XML map nodes into grid entities. Each node's position is rounded to a cell. Its size then
 * comes from fixed platform rules or from the first matching Class rule in MapForm.cfg. Classes
 * matching an exclude prefix are skipped. Platforms also get an end point from their speed,
 * duration and direction code.
 */
using System;
using System.Xml;

namespace Glow
{
	struct Entity
	{
		public Entity(int x, int y, int width, int height, int toX, int toY, string colorName)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
			ToX = toX;
			ToY = toY;
			ColorName = colorName;
		}

		public int X, Y, Width, Height, ToX, ToY;
		public string ColorName;
	}


	class EntityList : System.Collections.ArrayList
	{
		public EntityList()
		{
		}

		public int Add(XmlNode node)
		{
			String[] position = node.SelectSingleNode("*/Vector3[@name='v3_Position']/@value").Value.Split(",".ToCharArray());
			string className = node.Attributes["class"].Value;
			// A class name matching any excluded prefix is rejected with -1 before anything is
			// added.
			foreach(XmlNode exc in MapForm.cfg.SelectNodes("*/Excludes/Entity/@startsWith"))
				if(className.StartsWith(exc.Value))
					return -1;
			// Rounds half up, then shifts down by one; for example, "3.5" gives floor(4.0) - 1 =
			// 3.
			int x = (int)Math.Floor(Convert.ToDouble(position[0], MapForm.provider) + 0.5) - 1;
			int y = (int)Math.Floor(Convert.ToDouble(position[1], MapForm.provider) + 0.5) - 1;
			int w = 1, h = 1;
			int tox = 0, toy = 0;
			string colorName = null;
			if(className.StartsWith("C_Platform"))
			{
				if(className.EndsWith("1"))
				{
					x -= 1;
					w = 4;
					h = 2;
				}
				else if(className.EndsWith("2"))
				{
					x -= 3;
					w = 8;
					h = 2;
				}
				else
					w = 2;
				// Travel distance is duration times speed, truncated toward zero; for example, 10
				// ticks at 0.25 gives 2.
				int dist = (int)(Convert.ToDouble(node.SelectSingleNode("*/Int32[@name='i_TickDuration']/@value").Value, MapForm.provider) * Convert.ToDouble(node.SelectSingleNode("*/Float32[@name='f_Speed']/@value").Value, MapForm.provider));
				// Codes 0 to 7 turn in steps of eight directions, starting at negative y; a
				// missing node or unknown code leaves the end point equal to the start.
				switch(node.SelectSingleNode("*/Int32[@name='i_Direction']/@value")?.Value)
				{
					case "0":
						toy = -dist;
					break;
					case "1":
						tox = dist;
						toy = -dist;
					break;
					case "2":
						tox = dist;
					break;
					case "3":
						tox = dist;
						toy = dist;
					break;
					case "4":
						toy = dist;
					break;
					case "5":
						tox = -dist;
						toy = dist;
					break;
					case "6":
						tox = -dist;
					break;
					case "7":
						tox = -dist;
						toy = -dist;
					break;
				}
			}
			else
			{
				// Only the first matching prefix applies; with no match the entity stays 1x1 with
				// no color.
				foreach(XmlNode n in MapForm.cfg.SelectNodes("*/Class"))
				{
					if(className.StartsWith(n.Attributes["startsWith"].Value))
					{
						x += Convert.ToInt32(n.Attributes["dx"].Value);
						y += Convert.ToInt32(n.Attributes["dy"].Value);
						w = Convert.ToInt32(n.Attributes["width"].Value);
						h = Convert.ToInt32(n.Attributes["height"].Value);
						if(n.Attributes["color"] != null)
							colorName = n.Attributes["color"].Value;
						break;
					}
				}
			}
			return base.Add(new Entity(x, y, w, h, x + tox, y + toy, colorName));
		}
	}
}
