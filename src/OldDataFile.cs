/*
 * Reads and writes a string-to-string store kept in a simple binary file, and migrates settings
 * from it into the player options and save keys. The constructor loads the file if it exists, and
 * Save writes the whole dictionary back. TransferFromOldApp reads savedata.dat, copies the known
 * keys, saves the options, then deletes that file and the downloaded .ogg files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Donuts.Common;
using System.Text;
using UnityEngine;

public class OldDataFile : Dictionary<String, String> {

    private OldDataFile() { }

    private string filePath;

    const int IntShift = 8;
    const int IntLength = 4;

    public OldDataFile(string filePath) {
        this.filePath = filePath;
        // A missing file leaves the dictionary empty; Save still writes to this path later.
        if (!File.Exists(filePath)) return;

        try {
            // The format is a 4-byte big-endian entry count, followed by a length-prefixed key and
            // value for each entry. Any read error, such as a truncated file emptying the queue or
            // a repeated key in Add, discards every entry read so far.
            var dataBytes = new Queue<byte>(File.ReadAllBytes(filePath));
            var cnt = getInt(dataBytes);
            for (var i = 0; i < cnt; i++) {
                Add(getString(dataBytes), getString(dataBytes));
            }
        }
        catch (Exception) {
            Clear();
        }
    }

    public void Save() {
        var bytes = new List<byte>();
        setInt(bytes, Count);
        foreach (var item in this) {
            setString(bytes, item.Key);
            setString(bytes, item.Value);
        }
        File.WriteAllBytes(filePath, bytes.ToArray());
    }

    public void Delete() {
        File.Delete(filePath);
    }

    private int getInt(Queue<byte> bytes) {
        var i = 0;
        for (var j = 0; j < IntLength; j++) {
            // Bytes are combined most significant first: 00 00 01 02 gives 258.
            i = (i << IntShift | bytes.Dequeue());
        }
        return i;
    }

    private void setInt(List<byte> bytes, int n) {
        for (var j = IntLength - 1; j >= 0; j--) {
            // Writes the most significant byte first to match getInt, so 258 becomes 00 00 01 02.
            bytes.Add((byte)(n >> (j * IntShift)));
        }
    }

    private string getString(Queue<byte> bytes) {
        var length = getInt(bytes);
        var sb = new StringBuilder();
        for (var i = 0; i < length; i++)
            sb.Append((char)bytes.Dequeue());
        return sb.ToString();
    }

    private void setString(List<byte> bytes, string value) {
        setInt(bytes, value.Length);
        // The length prefix counts chars, and each char is written as its low byte, so only chars
        // 0 to 255 read back unchanged.
        foreach (var c in value)
            bytes.Add((byte)c);
    }

    public static void TransferFromOldApp() {
        var oldDataPath = Application.persistentDataPath + "/savedata.dat";
        var oldDownloadDir = Application.persistentDataPath + "/download/";
        var oldStreamingFilter = "*.ogg";
        // When the save file is absent nothing happens, not even the cleanup of the download
        // folder.
        if (!File.Exists(oldDataPath)) return;

        var data = new OldDataFile(oldDataPath);
        var option = Donuts.Common.SingletonBase<Player>.Instance.Option;
        foreach (KeyValuePair<string, string> pair in data) {
            switch (pair.Key) {
                case "TextSpeed":
                    option.Game.TextSpeed = int.Parse(pair.Value);
                    break;
                case "BgmVolume":
                    // Stored volumes run from 0 to 100 while options use 0 to 1, so "80" becomes
                    // 0.8.
                    option.Sound.BgmVolume = float.Parse(pair.Value) / 100;
                    break;
                case "SeVolume":
                    option.Sound.SEVolume = float.Parse(pair.Value) / 100;
                    break;
                case "VoiceVolume":
                    option.Sound.VoiceVolume = float.Parse(pair.Value) / 100;
                    break;
                case "StageBgmVolume":
                    option.LiveStage.Volume = float.Parse(pair.Value) / 100;
                    break;
                case "LivePlayInGameTapSe":
                    // Only the exact string "true" enables the tap sound; anything else sets 0,
                    // although the value is forced to 1 again after the loop.
                    option.LiveStage.TapSEVolume = pair.Value == "true" ? 1 : 0;
                    break;
                case "LiveCalibrateValue":
                    option.LiveStage.Calibration = int.Parse(pair.Value);
                    break;
                case "rev":
                    SaveManager.SetInt(SaveKey.rev, int.Parse(pair.Value));
                    break;
                case "tutorial_rev":
                    SaveManager.SetInt(SaveKey.tutorialrev, int.Parse(pair.Value));
                    break;
                case "LiveMyPageBackground":
                    SaveManager.SetInt(SaveKey.BackgroundID, int.Parse(pair.Value));
                    break;
                default:
                    if (pair.Key.StartsWith("__FirstDisplay_")) {
                        // Removes every underscore, then renames Display, so
                        // "__FirstDisplay_Title" becomes "FirstViewFlagTitle".
                        var key = pair.Key.Replace("_", string.Empty).Replace("Display", "ViewFlag");
                        SaveManager.SetInt(key, 1);
                    }
                    break;
            }
        }

        // 新しい端末でSEをミュートにしていると全くAndroidでは音が鳴らない(iOSは大丈夫)ので。。
        option.LiveStage.TapSEVolume = 1;

        // Options are saved first and the source file is deleted only afterwards, so the transfer
        // runs again for as long as savedata.dat remains.
        option.Save();
        data.Delete();

        // v1の音声ファイルも削除する
        var files = Directory.GetFiles(oldDownloadDir, oldStreamingFilter);
        foreach (var filePath in files) {
            File.Delete(filePath);
        }
    }
}
