// Stand-in for Spine runtime's Spine.Attachment, RegionAttachment and AtlasAttachmentLoader (library not available here):
// attachments hold their size, offset and colour; the loader takes region sizes from an Atlas.
using System;

namespace Spine
{
    public class Attachment
    {
        public Attachment(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString() { return Name; }
    }

    public class RegionAttachment : Attachment
    {
        public RegionAttachment(string name) : base(name)
        {
            ScaleX = 1f;
            ScaleY = 1f;
            R = G = B = A = 1f;
            Offset = new float[8];
        }

        public string Path { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }
        public float RegionOffsetX { get; set; }
        public float RegionOffsetY { get; set; }
        public float RegionWidth { get; set; }
        public float RegionHeight { get; set; }
        public float RegionOriginalWidth { get; set; }
        public float RegionOriginalHeight { get; set; }
        public AtlasRegion RendererObject { get; set; }

        // Corner positions (bottom-left, top-left, top-right, bottom-right) relative to the bone.
        public float[] Offset { get; private set; }

        public void UpdateOffset()
        {
            // Where a region size is 0, as for attachments read without an atlas, this stub falls
            // back to the attachment's own size; Spine divides by the region's original size
            // unchecked.
            float originalWidth = RegionOriginalWidth > 0 ? RegionOriginalWidth : Width;
            float originalHeight = RegionOriginalHeight > 0 ? RegionOriginalHeight : Height;
            float regionWidth = RegionWidth > 0 ? RegionWidth : originalWidth;
            float regionHeight = RegionHeight > 0 ? RegionHeight : originalHeight;
            float regionScaleX = originalWidth > 0 ? Width / originalWidth * ScaleX : ScaleX;
            float regionScaleY = originalHeight > 0 ? Height / originalHeight * ScaleY : ScaleY;
            float localX = -Width / 2 * ScaleX + RegionOffsetX * regionScaleX;
            float localY = -Height / 2 * ScaleY + RegionOffsetY * regionScaleY;
            float localX2 = localX + regionWidth * regionScaleX;
            float localY2 = localY + regionHeight * regionScaleY;
            double radians = Rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            float localXCos = localX * cos + X, localXSin = localX * sin;
            float localYCos = localY * cos + Y, localYSin = localY * sin;
            float localX2Cos = localX2 * cos + X, localX2Sin = localX2 * sin;
            float localY2Cos = localY2 * cos + Y, localY2Sin = localY2 * sin;
            Offset[0] = localXCos - localYSin;
            Offset[1] = localYCos + localXSin;
            Offset[2] = localXCos - localY2Sin;
            Offset[3] = localY2Cos + localXSin;
            Offset[4] = localX2Cos - localY2Sin;
            Offset[5] = localY2Cos + localX2Sin;
            Offset[6] = localX2Cos - localYSin;
            Offset[7] = localYCos + localX2Sin;
        }
    }

    public class AtlasAttachmentLoader
    {
        private readonly Atlas[] atlasArray;

        public AtlasAttachmentLoader(params Atlas[] atlasArray)
        {
            if (atlasArray == null) throw new ArgumentNullException("atlasArray");
            this.atlasArray = atlasArray;
        }

        public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
        {
            AtlasRegion region = null;
            foreach (Atlas atlas in atlasArray)
            {
                if (atlas == null) continue;
                region = atlas.FindRegion(path);
                if (region != null) break;
            }
            if (region == null)
                throw new ArgumentException(string.Format("Region not found in atlas: {0} (region attachment: {1})", path, name));
            // Spine's loader also sets the attachment's UVs from the region; this stub sets only
            // the region sizes and offsets.
            var attachment = new RegionAttachment(name);
            attachment.Path = path;
            attachment.RendererObject = region;
            attachment.RegionOffsetX = region.offsetX;
            attachment.RegionOffsetY = region.offsetY;
            attachment.RegionWidth = region.width;
            attachment.RegionHeight = region.height;
            attachment.RegionOriginalWidth = region.originalWidth;
            attachment.RegionOriginalHeight = region.originalHeight;
            return attachment;
        }
    }
}
