// Stand-in for Spine runtime's Spine.Atlas (library not available here): reads the page and region lines of a libGDX-style
// .atlas text (page name after a blank line, "key: value" lines, region names on lines of their own).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Spine
{
    public class AtlasPage
    {
        public string name;
        public int width, height;
        /// <summary>
        /// Nothing in this stub sets rendererObject, so it stays null; Spine's Atlas has its
        /// texture loader fill it for each page.
        /// </summary>
        public object rendererObject;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public string name;
        public int x, y, width, height;
        public float offsetX, offsetY;
        public int originalWidth, originalHeight;
        public int index;
        public bool rotate;
    }

    public class Atlas
    {
        private readonly List<AtlasPage> pages = new List<AtlasPage>();
        private readonly List<AtlasRegion> regions = new List<AtlasRegion>();

        public Atlas(string atlasText)
        {
            if (atlasText == null) throw new ArgumentNullException("atlasText");
            string[] lines = atlasText.Replace("\r", string.Empty).Split('\n');
            AtlasPage page = null;
            AtlasRegion region = null;
            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (line.Length == 0)
                {
                    page = null;
                    region = null;
                    continue;
                }
                int colon = line.IndexOf(':');
                if (page == null)
                {
                    page = new AtlasPage { name = line };
                    pages.Add(page);
                }
                else if (colon < 0)
                {
                    region = new AtlasRegion { page = page, name = line, index = -1 };
                    regions.Add(region);
                }
                else
                {
                    string key = line.Substring(0, colon).Trim();
                    int[] values = ReadInts(line.Substring(colon + 1));
                    string text = line.Substring(colon + 1).Trim();
                    if (region == null)
                    {
                        // Only size is read for a page; Spine's Atlas also reads format, filter
                        // and repeat, which this stub skips.
                        if (key == "size" && values.Length >= 2) { page.width = values[0]; page.height = values[1]; }
                        continue;
                    }
                    switch (key)
                    {
                        case "rotate": region.rotate = text == "true" || text == "90"; break;
                        case "xy": if (values.Length >= 2) { region.x = values[0]; region.y = values[1]; } break;
                        case "size": if (values.Length >= 2) { region.width = values[0]; region.height = values[1]; } break;
                        case "orig": if (values.Length >= 2) { region.originalWidth = values[0]; region.originalHeight = values[1]; } break;
                        case "offset": if (values.Length >= 2) { region.offsetX = values[0]; region.offsetY = values[1]; } break;
                        case "index": if (values.Length >= 1) region.index = values[0]; break;
                    }
                }
            }
            foreach (AtlasRegion r in regions)
            {
                if (r.originalWidth == 0 && r.originalHeight == 0)
                {
                    r.originalWidth = r.width;
                    r.originalHeight = r.height;
                }
            }
        }

        public List<AtlasPage> Pages { get { return pages; } }
        public List<AtlasRegion> Regions { get { return regions; } }

        public AtlasRegion FindRegion(string name)
        {
            return regions.Find(r => r.name == name);
        }

        private static int[] ReadInts(string text)
        {
            var result = new List<int>();
            foreach (string part in text.Split(','))
            {
                int value;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) result.Add(value);
            }
            return result.ToArray();
        }
    }
}
