/*
 * One label and value pair in a status bar. Initialize sets a fixed label and a wide placeholder
 * value for each type, sizes the layout from both, and stores value2 as the denominator.
 * ChangeValue then writes the real value.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusItem : MonoBehaviour {
	public enum Type
	{
		Members,
		TargetMembers,
		PossesedG,
		TotalLessonG,
		LessonG,
		SelectedIdol,
		SelectedSellIdol,
		TotalPresent,
		PossesedCoin,
		TotalSellG,
		CollectedIdol
	}

	public Type ItemType{ get; private set; }

	[SerializeField]
	LayoutElement layout;

	[SerializeField]
	Text label;

	[SerializeField]
	Text value;

	long value2;

	public void Initialize( Type type, long value2 )
	{
		ItemType = type;

		switch( type ) {
			case Type.Members:
				label.text = "ไอดอลในสังกัด:";
				// The placeholder digits only set the width measured below; ChangeValue replaces
				// them.
				value.text = "999/999";
				break;
			case Type.TargetMembers:
				label.text = "ไอดอลเป้าหมาย:";
				value.text = "999";
				break;
			case Type.PossesedG:
				label.text = "G ที่มี:";
				value.text = "999,999,999";
				break;
			case Type.TotalLessonG:
				label.text = "ค่าฝึกทั้งหมด:";
				value.text = "999,999,999";
				break;
			case Type.LessonG:
				label.text = "ค่าฝึก:";
				value.text = "999,999,999";
				break;
			case Type.SelectedIdol:
				label.text = "ไอดอลที่เลือก:";
				value.text = "999/999";
				break;
			case Type.SelectedSellIdol:
				label.text = "ไอดอลที่เลือก:";
				value.text = "999";
				break;
			case Type.TotalPresent:
				label.text = "จำนวนของขวัญ:";
				value.text = "999/999";
				break;
			case Type.PossesedCoin:
				label.text = "เซเว่นคอยน์:";
				value.text = "999,999,999";
				break;
			case Type.TotalSellG:
				label.text = "ราคารวม:";
				value.text = "999,999,999";
				break;
			case Type.CollectedIdol:
				label.text = "ไอดอลที่ได้การ์ดแล้ว:";
				value.text = "99/99";
				break;
			default:
				Debug.LogError( "StatusItemType=" + type  + " is in an incorrect format" );
				break;
		}

		// Width is fixed from the placeholder text, so later values do not resize the item.
		layout.preferredWidth = label.preferredWidth + value.preferredWidth;

		this.value2 = value2;
	}

	public void ChangeValue( long value1 )
	{
		if( value2 == 0 ) {
			// A value2 of 0 shows one number with group separators (1234567 gives 1,234,567 in an
			// English culture); SelectedIdol shows a dash pair instead.
			value.text = ItemType == Type.SelectedIdol ? "ー/ー" : string.Format( "{0:N0}", value1 );
		}
		else {
            if( value1 <= value2 ) {
                value.text = string.Format( "{0:N0}/{1:N0}", value1, value2 );
			} else {
				// A value above its limit is coloured blue with a rich-text tag; for example, 12
				// and 10 give <color=blue>12</color>/10.
				value.text = string.Format( "<color=blue>{0:N0}</color>/{1:N0}", value1, value2 );
			}
		}
	}
}
