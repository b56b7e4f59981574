/*
 * Static helpers over UnityEngine.Random: SetAutoSeed seeds Unity's shared generator from the
 * clock, and GetFloat and GetInt read from that generator.
 */
using UnityEngine;

namespace Donuts.Common
{
	public class Random  {

		public Random()
		{
		}

		/// <summary>
		/// 自動シードセット
		/// </summary>
		public static void SetAutoSeed ()
		{
			System.DateTime dt = System.DateTime.Now;
			// Digits are joined as text, for example 5 ms, hour 13, second 7 and minute 42 give
			// "513742".
			string text = string.Empty + dt.Millisecond +dt.Hour+ dt.Second + dt.Minute;
			int seed;
			if ( !int.TryParse ( text, out seed ) )
			{
				seed = 301301321;
			}
			UnityEngine.Random.seed = seed;
		}

		/// <summary>
		/// ランダム値取得(0～1)
		/// </summary>
		public static float GetFloat()
		{
			return ( UnityEngine.Random.value );
		}

		/// <summary>
		/// ランダム値取得
		/// </summary>
		public static int GetInt( int num )
		{
			if ( num <= 0 ) return ( 0 );

			// The int overload excludes the upper bound, so this returns 0 to num - 1.
			return ( UnityEngine.Random.Range ( 0, num ) );
		}
	}
}
