// Stand-in for Spine runtime's Spine.Skeleton, SkeletonData, Bone, Slot and Skin (library not available here): the setup
// data read from skeleton JSON and the live skeleton made from it. Bones carry position only (no rotation or scale):
// a bone's world position is its parent's plus its own, mirrored in x when the skeleton is flipped.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class BoneData
    {
        public BoneData(int index, string name, BoneData parent)
        {
            Index = index;
            Name = name;
            Parent = parent;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        public BoneData Parent { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class SlotData
    {
        public SlotData(int index, string name, BoneData boneData)
        {
            Index = index;
            Name = name;
            BoneData = boneData;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        public BoneData BoneData { get; private set; }
        public string AttachmentName { get; set; }
    }

    public class SkeletonData
    {
        public SkeletonData()
        {
            Bones = new List<BoneData>();
            Slots = new List<SlotData>();
            Skins = new List<Skin>();
            Events = new List<EventData>();
            Animations = new List<Animation>();
        }

        public string Name { get; set; }
        public List<BoneData> Bones { get; private set; }
        public List<SlotData> Slots { get; private set; }
        public List<Skin> Skins { get; private set; }
        public Skin DefaultSkin { get; set; }
        public List<EventData> Events { get; private set; }
        public List<Animation> Animations { get; private set; }

        public BoneData FindBone(string boneName) { return Bones.Find(b => b.Name == boneName); }
        public int FindSlotIndex(string slotName) { return Slots.FindIndex(s => s.Name == slotName); }
        public Skin FindSkin(string skinName) { return Skins.Find(s => s.Name == skinName); }
        public EventData FindEvent(string eventName) { return Events.Find(e => e.Name == eventName); }
        public Animation FindAnimation(string animationName) { return Animations.Find(a => a.Name == animationName); }
    }

    public class Bone
    {
        private readonly Skeleton skeleton;

        public Bone(BoneData data, Skeleton skeleton, Bone parent)
        {
            Data = data;
            this.skeleton = skeleton;
            Parent = parent;
            X = data.X;
            Y = data.Y;
        }

        public BoneData Data { get; private set; }
        public Bone Parent { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }

        /// <summary>
        /// Computed on every read from the current X values; in Spine, world positions change only
        /// when Skeleton.UpdateWorldTransform runs.
        /// </summary>
        public float WorldX
        {
            get
            {
                float x = skeleton.FlipX ? -X : X;
                return Parent != null ? Parent.WorldX + x : skeleton.X + x;
            }
        }

        public float WorldY
        {
            // This stub has no FlipY, so world y is never mirrored, unlike Spine.
            get { return Parent != null ? Parent.WorldY + Y : skeleton.Y + Y; }
        }

        public override string ToString() { return Data.Name; }
    }

    public class Slot
    {
        public Slot(SlotData data, Bone bone)
        {
            Data = data;
            Bone = bone;
        }

        public SlotData Data { get; private set; }
        public Bone Bone { get; private set; }
        public Attachment Attachment { get; set; }

        public override string ToString() { return Data.Name; }
    }

    public class Skin
    {
        private readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public Skin(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            Name = name;
        }

        public string Name { get; private set; }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (attachment == null) throw new ArgumentNullException("attachment");
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out attachment);
            return attachment;
        }

        public override string ToString() { return Name; }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            Data = data;
            Bones = new List<Bone>();
            foreach (BoneData boneData in data.Bones)
            {
                Bone parent = boneData.Parent == null ? null : Bones[boneData.Parent.Index];
                Bones.Add(new Bone(boneData, this, parent));
            }
            Slots = new List<Slot>();
            foreach (SlotData slotData in data.Slots)
                Slots.Add(new Slot(slotData, Bones[slotData.BoneData.Index]));
            SetSlotsToSetupPose();
        }

        public SkeletonData Data { get; private set; }
        public List<Bone> Bones { get; private set; }
        public List<Slot> Slots { get; private set; }
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }
        public float X { get; set; }
        public float Y { get; set; }

        public Bone FindBone(string boneName) { return Bones.Find(b => b.Data.Name == boneName); }
        public Slot FindSlot(string slotName) { return Slots.Find(s => s.Data.Name == slotName); }
        public int FindSlotIndex(string slotName) { return Slots.FindIndex(s => s.Data.Name == slotName); }

        public void SetSkin(string skinName)
        {
            Skin skin = Data.FindSkin(skinName);
            if (skin == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
            SetSkin(skin);
        }

        // As Spine does: with no skin set before, each slot takes the new skin's attachment of its setup name.
        public void SetSkin(Skin newSkin)
        {
            // With a skin already set, this stub changes no slot attachments; Spine instead moves
            // each slot from the old skin's attachment to the new skin's one of the same name
            // where present.
            if (newSkin != null && Skin == null)
            {
                for (int i = 0; i < Slots.Count; i++)
                {
                    string name = Slots[i].Data.AttachmentName;
                    if (name == null) continue;
                    Attachment attachment = newSkin.GetAttachment(i, name);
                    if (attachment != null) Slots[i].Attachment = attachment;
                }
            }
            Skin = newSkin;
        }

        public Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (Skin != null)
            {
                Attachment attachment = Skin.GetAttachment(slotIndex, attachmentName);
                if (attachment != null) return attachment;
            }
            return Data.DefaultSkin != null ? Data.DefaultSkin.GetAttachment(slotIndex, attachmentName) : null;
        }

        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < Slots.Count; i++)
            {
                string name = Slots[i].Data.AttachmentName;
                Slots[i].Attachment = name == null ? null : GetAttachment(i, name);
            }
        }
    }
}
