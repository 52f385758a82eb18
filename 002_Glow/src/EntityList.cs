/*
 * Turns XML entity nodes into grid rectangles and stores them in this ArrayList as Entity values.
 * Add reads a node's position and skips classes whose prefix is listed under the config's
 * Excludes. It rounds the position to whole cells, then sizes and shifts the rectangle. Platforms
 * get their size from the class suffix and a movement target from direction, tick duration and
 * speed. Other classes take offset, size and colour from the first matching config Class entry.
 * MapForm.cfg and MapForm.provider must be ready before Add is called.
 */
namespace Glow {
    
    using System;
    using System.Xml;
    
    struct Entity
    {
        /// <summary>
        /// ToX and ToY are the end point of a move; they equal X and Y unless a platform moves.
        /// </summary>
        public int X, Y, Width, Height, ToX, ToY;
        public String ColorName;
        
        public Entity(int x, int y, int width, int height, int toX, int toY, String colorName)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            ToX = toX;
            ToY = toY;
            ColorName = colorName;
        }
        
    }
    
    class EntityList : System.Collections.ArrayList
    {
        
        // The class we pass will be of type XmlNode and must have an @class attribute
        public int Add(XmlNode node) {
            // Only the first two comma-separated components are used.
            String[] pos = node.SelectSingleNode("*/Vector3[@name='v3_Position']/@value").Value.Split(",".ToCharArray());
            String cls = node.Attributes["class"].Value;
            
            // An excluded class returns -1 and adds nothing, so -1 is not a list index.
            foreach (XmlNode ex in MapForm.cfg.SelectNodes("*/Excludes/Entity/@startsWith")) {
                if (cls.StartsWith(ex.Value)) return -1;
            }
            
            // Rounds half up, then subtracts one: "3.5" gives floor(4.0) - 1 = 3.
            int x = (int) Math.Floor( Convert.ToDouble(pos[0], MapForm.provider) + 0.5) - 1;
            int y = (int) Math.Floor( Convert.ToDouble(pos[1], MapForm.provider) + 0.5) - 1;
            int width = 1;
            int height = 1;
            int toX = 0;
            int toY = 0;
            string colorName = null;
            
            if (cls.StartsWith("C_Platform")) {
                // Suffix "1" gives 4x2 shifted left one cell, "2" gives 8x2 shifted left three,
                // any other suffix 2x1.
                if (cls.EndsWith("1")) {
                    x--;
                    width = 4;
                    height = 2;
                }
                else if (cls.EndsWith("2")) {
                    x -= 3;
                    width = 8;
                    height = 2;
                }
                else {
                    width = 2;
                }
                
                // The product is truncated toward zero: 10 ticks at speed 1.5 gives 15.
                int magnitude = (int) (Convert.ToDouble(node.SelectSingleNode("*/Int32[@name='i_TickDuration']/@value").Value, MapForm.provider)
                    * Convert.ToDouble(node.SelectSingleNode("*/Float32[@name='f_Speed']/@value").Value, MapForm.provider));
                // 0 is -Y, 2 is +X, 4 is +Y, 6 is -X, and odd values are the diagonals between
                // them; a missing or other value leaves the platform still.
                switch (node.SelectSingleNode("*/Int32[@name='i_Direction']/@value")?.Value) {
                    case "0":
                        toY = -magnitude;
                        break;
                    case "1":
                        toX = magnitude;
                        toY = -magnitude;
                        break;
                    case "2":
                        toX = magnitude;
                        break;
                    case "3":
                        toX = magnitude;
                        toY = magnitude;
                        break;
                    case "4":
                        toY = magnitude;
                        break;
                    case "5":
                        toX = -magnitude;
                        toY = magnitude;
                        break;
                    case "6":
                        toX = -magnitude;
                        break;
                    case "7":
                        toX = -magnitude;
                        toY = -magnitude;
                        break;
                }
            }
            else {
                // The first matching prefix wins, so config order matters; with no match the
                // entity stays 1x1 with a null colour.
                foreach (XmlNode cn in MapForm.cfg.SelectNodes("*/Class")) {
                    if (cls.StartsWith(cn.Attributes["startsWith"].Value)) {
                        x += Convert.ToInt32(cn.Attributes["dx"].Value);
                        y += Convert.ToInt32(cn.Attributes["dy"].Value);
                        width = Convert.ToInt32(cn.Attributes["width"].Value);
                        height = Convert.ToInt32(cn.Attributes["height"].Value);
                        if (cn.Attributes["color"] != null) colorName = cn.Attributes["color"].Value;
                        break;
                    }
                }
            }
            
            return base.Add(new Entity(x, y, width, height, x + toX, y + toY, colorName));
        }
        
    }
}
