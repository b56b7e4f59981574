/*
 * Holds one music row. GetByPK returns the first row whose MusicId equals the given id, or null
 * when none match.
 */
using System;
using System.Linq;

/// <summary> LiveMusic.csv </summary>
public class LiveMusicMaster : MasterBase<LiveMusicMaster>
{
  public int MusicId { get; private set; }
  /// <summary> ゲームやポップアップで表示される曲名 </summary>
  public string MusicName { get; private set; }
  /// <summary> APIサーバーに格納されている音声の名前(=楽譜に書かれている英語の曲名) </summary>
  public string ReadName { get; private set; }
  public int Type { get; private set; }
  public int Length { get; private set; }
  public int Lineup { get; private set; }

  public static LiveMusicMaster GetByPK(long musicId)
  {
    return Load().FirstOrDefault(d => d.MusicId == musicId);
  }
}
