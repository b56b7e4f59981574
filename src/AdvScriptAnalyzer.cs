/*
 * Parses adventure scenario text into AdvPage objects. The constructor substitutes the player name
 * and splits the text into lines. Pages lazily builds pages by moving a shared line cursor:
 * createPage reads lines until a quoted dialogue block closes the page, and parseTag fills that
 * page from two-character tag lines. Pages never rewinds the cursor, so one enumeration consumes
 * the script; PreLoadBackground walks every page and rewinds the cursor in its last queued step.
 */
using System.Collections.Generic;
using Donuts.Common;

public class AdvScriptAnalyzer
{
	private int cursor;
	private AdvPage page;
	private string[] lines;
	private const int FlashFrame = 10;
	private const int DefaultFrame = 20;
	private const int FadeInFrame = 40;
	private const int TagStartIndex = 3;
	private CriAtomExAcb voiceData;

	public AdvScriptAnalyzer( string text, CriAtomExAcb voiceData )
	{
		var _name = string.Empty;
		if( Player.Instance.UserStatus != null ) {
			_name = Player.Instance.UserStatus.userName.ToNonBreakingSpace();
		}

		text = text.Replace( "PLAYER",_name );
		text = text.Replace( "\r", string.Empty );
		cursor = 0;
		lines = text.Split( '\n' );
		this.voiceData = voiceData;
	}

	/// <summary>
	/// 背景となる画像群をあらかじめ読み込んでおくメソッド
	/// </summary>
	/// <param name="queue">Queue.</param>
	public void PreLoadBackground( TaskQueue queue )
	{
		ConnectingManager.Instance.Activate();

		//アドベンチャーシナリオの中で利用するBGをあらかじめ全て読み込んでおく
		foreach( var page in Pages() ) {
			if( page.Background != null ) {
				// Only pages that set a background are preloaded, with .jpg appended to the name;
				// the empty callback discards the loaded texture.
				queue.EnqueueLoadTexture( page.Background + ".jpg", _ => { } );
			}
		}

		//読み込みが終われば次へ
		queue.Enqueue(() => {
			// Enumerating Pages above left the cursor at the end of the script, so it is rewound
			// here, after the loads queued before this step. Enumerating Pages before this step
			// runs yields no pages.
			cursor = 0;
			ConnectingManager.Instance.Deactivate(); queue.Next();
		});
	}

	/// <summary>
	/// Gets the pages.
	/// </summary>
	/// <returns>The pages.</returns>
	public IEnumerable<AdvPage> Pages()
	{
		while( cursor < lines.Length ) {
			if( lines[cursor] == string.Empty ) {
				cursor++;
				continue;
			}
			page = new AdvPage();
			createPage();
			yield return page;
		}
	}

	/// <summary>
	/// 1ページ分を作成する
	/// </summary>
	void createPage()
	{
		while( cursor < lines.Length ) {
			var _line = lines[cursor];
			// [TI 子ども部屋]
			//  のいずれかで始まる行かどうかを判定する
			if( _line.Length > TagStartIndex && _line[2] == ' ' ) {
				parseTag( _line );
			}
			else {
				//「から始まる行かどうかで判定する
				if( _line.StartsWith( "「" ) ) {
					// Dialogue may span several lines. Each line has its brackets trimmed and a
					// newline appended, and the cursor is post-incremented past every line read.
					// The loop stops after the first line ending with 」, and that also ends the
					// page.
					do {
						page.Text += lines[cursor].Trim( '「', '」' ) + "\n";
					} while( !lines[cursor++].EndsWith( "」" ) );
					break;
				}
				page.SpeakerName = _line;
			}

			cursor++;
		}
	}

	/// <summary>
	/// Parses the tag.
	/// </summary>
	/// <returns>The tag.</returns>
	/// <param name="line">Line.</param>
	void parseTag( string line )
	{
		var _header = line.Substring( 0, 2 );
		switch( _header ) {
			case "AC":
				string pos = getTagBody();
				// A body of a single space (AC followed by two spaces) records -1.
				if( pos == " " ) {
					page.Active.Add( -1 );
				}
				else {
					page.Active.Add( int.Parse( pos ) );
				}

				break;
			case "BG":
				page.Background = getTagBody();
				break;
			case "BC":
				var _parts   = getCommaSeparatedTags();
				// Parts 1 to 3 lose their first two characters before parsing, and part 0 is
				// parsed whole. Every value is divided by 255, so 255 gives 1.0 and 128 gives
				// about 0.502.
				var _red     = float.Parse( _parts[1].Substring( 2 ) ) / 255f;
				var _green   = float.Parse( _parts[2].Substring( 2 ) ) / 255f;
				var _blue    = float.Parse( _parts[3].Substring( 2 ) ) / 255f;
				var _alpha   = float.Parse( _parts[0] ) / 255f;
				page.BackColor = new UnityEngine.Color( _red, _green, _blue, _alpha );
				break;
			case "CO":
				var _body = getCommaSeparatedTags();
				var _menu   = new KeyValuePair<string, string>( _body[0], _body[1] );
				page.Choice.Add( _menu );

				// A choice takes two lines: this moves the cursor onto the next comma-separated
				// line for the second pair, and createPage's increment then steps past it.
				cursor++;
				var _body2 = lines[cursor].Split( ',' );
				var _buttonItem = new KeyValuePair<string, string>( _body2[0], _body2[1] );
				page.Choice.Add( _buttonItem );
				break;
			case "#S":
				page.Start = "#" + getTagBody();
				break;
			case "#E":
				page.End = "#" + getTagBody();
				break;
			case "EF":
				var _effcts = getCommaSeparatedTags();
				var _num   = _effcts[0].Split( ' ' )[0];
				var _type  = (AdvPage.EffectType)int.Parse( _num );
				var _frame = 0;
				// With a single part the wait is 0 frames; with more parts it is 40 for FadeIn, 10
				// for the three flash types and 20 otherwise.
				if( 1 < _effcts.Length ) {
					_frame = DefaultFrame;
					var _isFlash = _type == AdvPage.EffectType.FlashRed
                                 || _type == AdvPage.EffectType.FlashWhite
                                 || _type == AdvPage.EffectType.FlashYellow;
					if( _type == AdvPage.EffectType.FadeIn ) {
						_frame = FadeInFrame;
					}
					else if( _isFlash ) {
						_frame = FlashFrame;
					}
				}

				if( _type == AdvPage.EffectType.CrossFade ) {
					page.EffectFileName = _effcts[0].Substring( 2 );
				}
				page.Effect = _type;
				page.SetWaitFrame( _frame );
				break;
			case "FR":
				page.Frame = getTagBody().ToEnum<AdvPage.TextFrame>();
				break;
			case "IT":
				var _items = getCommaSeparatedTags();

				AdvPage.ItemPosition _stockPosition;

				if( _items[0].IsNullOrWhiteSpace() ) {
					_stockPosition = AdvPage.ItemPosition.None;
				}
				else {
					switch( _items[1] ) {
						case "ip00":
							_stockPosition = AdvPage.ItemPosition.Left;
							break;
						case "ip01":
							_stockPosition = AdvPage.ItemPosition.Center;
							break;
						case "ip02":
							_stockPosition = AdvPage.ItemPosition.Right;
							break;
						default:
							_stockPosition = AdvPage.ItemPosition.None;
							break;
					}
				}

				page.Item = new KeyValuePair<string, AdvPage.ItemPosition>( _items[0], _stockPosition );
				break;
			case "LI":
				//"スポットライト"タグ
				var _spotLights = getCommaSeparatedTags();
				page.Spotlight        = new AdvPage.SpotlightRect();
				page.Spotlight.Left   = float.Parse( _spotLights[0] );
				page.Spotlight.Right  = float.Parse( _spotLights[1] );
				page.Spotlight.Bottom = float.Parse( _spotLights[2] );
				page.Spotlight.Top    = float.Parse( _spotLights[3] );
				break;
			case "MA":
				var _dict = new Dictionary<string, string>();
				_dict["fileName"] = getTagBody();
				page.Position.Add( _dict );
				break;
			case "MV":
				page.Movie = getTagBody();
				break;
			case "MU":
				page.Music = getTagBody();
				break;
			case "SE":
				var _soundEffect = getCommaSeparatedTags();
				page.SoundEffect = new KeyValuePair<string, string>( _soundEffect[0], _soundEffect[1] );
				if( 2 < _soundEffect.Length ) {
					page.SetWaitFrame( int.Parse( _soundEffect[2].Substring( 1 ) ) );
				}
				break;
			case "ST":
				var _subtitle = getCommaSeparatedTags();
				page.SubTitle.Add( _subtitle[0] );
				if( 1 < _subtitle.Length ) {
					page.SubTitle.Add( _subtitle[1] );
				}
				break;
			case "TI":
				var _title = getCommaSeparatedTags();
				page.Title.Add( _title[0] );
				if( 1 < _title.Length ) {
					page.Title.Add( _title[1] );
				}
				break;
			case "VO":
				var _voice = getTagBody();
				// The voice is set only when voice data was given and it contains that name;
				// otherwise Voice keeps its earlier value.
				if( voiceData != null && voiceData.Exists( _voice ) ) {
					page.Voice = _voice;
					break;
				}
				break;
			default:
				//立ち絵管理する
				var _stockDict = new Dictionary<string, string>();
				// Any other header is a standing-picture line, and the line's second character is
				// stored as the position. Each comma part is classified by its first letter: i for
				// fade in, o for fade out, n for wait frames, otherwise a file name. A repeated
				// kind overwrites the earlier value.
				_stockDict["position"] = line.Substring( 1, 1 );
				var _arr = getCommaSeparatedTags();
				foreach( var _s in _arr ) {
					var _key = string.Empty;
					var _value = string.Empty;
					if( _s.StartsWith( "i" ) ) {
						_key   = "fadeIn";
						_value = _s.Substring( 1 );
					}
					else if( _s.StartsWith( "o" ) ) {
						_key   = "fadeOut";
						_value = _s.Substring( 1 );
					}
					else if( _s.StartsWith( "n" ) ) {
						page.SetWaitFrame( int.Parse( _s.Substring( 1 ) ) );
					}
					else {
						_key = "fileName"; 
						_value = _s;
					}
					_stockDict[_key] = _value;
				}

				page.Position.Add( _stockDict );
				break;
		}
	}

	string getTagBody()
	{
		var _body = string.Empty;
		// Reads the line at the cursor, not the line passed to parseTag, so the cursor must still
		// be on the tag line. Lines of three characters or fewer give an empty body.
		if( 3 < lines[cursor].Length ) {
			_body = lines[cursor].Substring( 3 );
		}
		return _body;
	}
 
	string[] getCommaSeparatedTags()
	{
		return getTagBody().Split( ',' );
	}
}
