/*
 * Fills status items in order with splitters between them, using count as the next free slot.
 */
using UnityEngine;
using System.Linq;
using Donuts.Common;

public class StatusBar : MonoBehaviour {
	[SerializeField]
	StatusItem[] items;

	[SerializeField]
	GameObject[] splitters;

	int count;

	public static void CreateInstance( TaskQueue task, System.Action<StatusBar> callback )
	{
		task.EnqueueInstantiatePrefab<StatusBar>( "Bars/StatusBar", callback );
	}

	public void AddItem( StatusItem.Type type, long value1, long value2 = 0 )
	{
		// Splitter count-1 goes before the new item, so the third item enables splitters[1];
		// ResetItems must run before refilling.
		if( 0 < count ) {
			splitters[count - 1].SetActive( true ); }

		items[count].gameObject.SetActive( true );
		items[count].Initialize( type, value2 );
		items[count].ChangeValue( value1 );

		count++;
	}

	public void ChangeValue( StatusItem.Type type, long value1 )
	{
        // First throws InvalidOperationException when no item, hidden or shown, has that type.
        items
            .First( i => i.ItemType == type )
            .ChangeValue( value1 );
    }

	public void ResetItems()
	{
		foreach( var item in items ) {
			item.gameObject.SetActive( false ); }
		foreach( var splitter in splitters ) {
			splitter.SetActive( false ); }
		count = 0;
	}
}
