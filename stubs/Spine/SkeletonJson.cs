// Stand-in for Spine runtime's Spine.SkeletonJson (library not available here): reads the parts of a Spine skeleton JSON
// that the stand-in keeps: bones (name, parent, x, y), slots (name, bone, attachment), skins (slot -> attachment; region
// attachments with their size), events, and animations (length = last keyframe "time", keyed events).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
    public class SkeletonJson
    {
        public SkeletonJson() { Scale = 1f; }

        public float Scale { get; set; }

        public SkeletonData ReadSkeletonData(string json)
        {
            if (json == null) throw new ArgumentNullException("json");
            var data = new SkeletonData();
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement root = document.RootElement;
                JsonElement section;

                if (TryGet(root, "bones", JsonValueKind.Array, out section))
                {
                    foreach (JsonElement boneMap in section.EnumerateArray())
                    {
                        string parentName = GetString(boneMap, "parent", null);
                        BoneData parent = parentName == null ? null : data.FindBone(parentName);
                        if (parentName != null && parent == null) throw new Exception("Parent bone not found: " + parentName);
                        var bone = new BoneData(data.Bones.Count, GetString(boneMap, "name", string.Empty), parent);
                        bone.X = GetFloat(boneMap, "x", 0f) * Scale;
                        bone.Y = GetFloat(boneMap, "y", 0f) * Scale;
                        data.Bones.Add(bone);
                    }
                }

                if (TryGet(root, "slots", JsonValueKind.Array, out section))
                {
                    foreach (JsonElement slotMap in section.EnumerateArray())
                    {
                        string boneName = GetString(slotMap, "bone", null);
                        BoneData bone = data.FindBone(boneName);
                        if (bone == null) throw new Exception("Slot bone not found: " + boneName);
                        var slot = new SlotData(data.Slots.Count, GetString(slotMap, "name", string.Empty), bone);
                        slot.AttachmentName = GetString(slotMap, "attachment", null);
                        data.Slots.Add(slot);
                    }
                }

                if (TryGet(root, "skins", JsonValueKind.Object, out section))
                {
                    foreach (JsonProperty skinEntry in section.EnumerateObject())
                    {
                        var skin = new Skin(skinEntry.Name);
                        if (skinEntry.Value.ValueKind == JsonValueKind.Object)
                        {
                            foreach (JsonProperty slotEntry in skinEntry.Value.EnumerateObject())
                            {
                                int slotIndex = data.FindSlotIndex(slotEntry.Name);
                                if (slotIndex < 0 || slotEntry.Value.ValueKind != JsonValueKind.Object) continue;
                                foreach (JsonProperty attachmentEntry in slotEntry.Value.EnumerateObject())
                                    skin.AddAttachment(slotIndex, attachmentEntry.Name, ReadAttachment(attachmentEntry.Name, attachmentEntry.Value));
                            }
                        }
                        data.Skins.Add(skin);
                        if (skin.Name == "default") data.DefaultSkin = skin;
                    }
                }

                if (TryGet(root, "events", JsonValueKind.Object, out section))
                {
                    foreach (JsonProperty eventEntry in section.EnumerateObject())
                    {
                        var eventData = new EventData(eventEntry.Name);
                        eventData.Int = (int)GetFloat(eventEntry.Value, "int", 0f);
                        eventData.String = GetString(eventEntry.Value, "string", null);
                        data.Events.Add(eventData);
                    }
                }

                if (TryGet(root, "animations", JsonValueKind.Object, out section))
                {
                    foreach (JsonProperty animationEntry in section.EnumerateObject())
                        data.Animations.Add(ReadAnimation(animationEntry.Name, animationEntry.Value, data));
                }
            }
            return data;
        }

        private Attachment ReadAttachment(string key, JsonElement map)
        {
            string name = GetString(map, "name", key);
            string type = GetString(map, "type", "region");
            // Spine builds a typed attachment (bounding box, mesh and so on) for other types; this
            // stub keeps only a bare Attachment with the name.
            if (type != "region") return new Attachment(name);
            // Spine's SkeletonJson creates region attachments through an attachment loader,
            // usually backed by an Atlas, and fails on a missing region; this stub builds them
            // with no atlas, so region sizes stay 0 and UpdateOffset falls back to Width and
            // Height.
            var region = new RegionAttachment(name);
            region.Path = GetString(map, "path", name);
            region.X = GetFloat(map, "x", 0f) * Scale;
            region.Y = GetFloat(map, "y", 0f) * Scale;
            region.ScaleX = GetFloat(map, "scaleX", 1f);
            region.ScaleY = GetFloat(map, "scaleY", 1f);
            region.Rotation = GetFloat(map, "rotation", 0f);
            // The attachment's "color" key is not read here, so R, G, B and A stay 1; Spine parses
            // it.
            region.Width = GetFloat(map, "width", 32f) * Scale;
            region.Height = GetFloat(map, "height", 32f) * Scale;
            region.UpdateOffset();
            return region;
        }

        private static Animation ReadAnimation(string name, JsonElement map, SkeletonData data)
        {
            var events = new List<TimedEvent>();
            JsonElement eventsMap;
            if (TryGet(map, "events", JsonValueKind.Array, out eventsMap))
            {
                foreach (JsonElement eventMap in eventsMap.EnumerateArray())
                {
                    string eventName = GetString(eventMap, "name", null);
                    EventData eventData = data.FindEvent(eventName);
                    if (eventData == null) throw new Exception("Event not found: " + eventName);
                    var e = new Event(eventData);
                    e.Int = (int)GetFloat(eventMap, "int", eventData.Int);
                    e.String = GetString(eventMap, "string", eventData.String);
                    events.Add(new TimedEvent(GetFloat(eventMap, "time", 0f), e));
                }
            }
            events.Sort((a, b) => a.Time.CompareTo(b.Time));
            return new Animation(name, LastTime(map), events);
        }

        // The largest "time" value anywhere in the animation's timelines.
        private static float LastTime(JsonElement element)
        {
            float max = 0f;
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    if (property.Name == "time" && property.Value.ValueKind == JsonValueKind.Number)
                        max = Math.Max(max, (float)property.Value.GetDouble());
                    else
                        max = Math.Max(max, LastTime(property.Value));
                }
            }
            else if (element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in element.EnumerateArray()) max = Math.Max(max, LastTime(item));
            }
            return max;
        }

        private static bool TryGet(JsonElement map, string name, JsonValueKind kind, out JsonElement value)
        {
            if (map.ValueKind == JsonValueKind.Object && map.TryGetProperty(name, out value) && value.ValueKind == kind) return true;
            value = default(JsonElement);
            return false;
        }

        private static string GetString(JsonElement map, string name, string defaultValue)
        {
            JsonElement value;
            return TryGet(map, name, JsonValueKind.String, out value) ? value.GetString() : defaultValue;
        }

        private static float GetFloat(JsonElement map, string name, float defaultValue)
        {
            JsonElement value;
            return TryGet(map, name, JsonValueKind.Number, out value) ? (float)value.GetDouble() : defaultValue;
        }
    }
}
