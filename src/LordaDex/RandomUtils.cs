using UnityEngine;
using System.Collections.Generic;

namespace LordaDex
{
    public class RandomUtils
    {
		#region Public methods
		
		public static Vector3 Vector3( float min = 0.0f, float max = 1.0f )
		{	
			return new Vector3 { x = Float( min, max ), y = Float( min, max ), z = Float( min, max ) };
		}
		
		// Return a float between the min and max value.
		public static float Float( float min = 0.0f, float max = 1.0f )
		{
			// Random.value can be 1, so max itself may be returned.
			return min + ( max - min ) * Random.value;
		}
		
		/// <summary>
		/// Return a list of nb different elements from the list.
		/// </summary>
		public static List<T> GetRandomIn<T>( List<T> list, int nb) where T : class
		{
			// This only logs. The result is capped at the number of distinct items in the list.
			if( list.Count < nb )
			{
				Debug.LogError( "Can not get that much object." );
			}

			List<T> result = new List<T>();
			int distinctCount = new HashSet<T>( list ).Count;

			// Picks are distinct by equality, so no element appears twice in the result.
			while( result.Count < nb && result.Count < distinctCount )
			{
				// Pick a random element in the list.
				int position = UnityEngine.Random.Range( 0, list.Count );

				// If it is not already in the return list add it.
				if( !result.Contains( list[ position ] ) )
				{
					result.Add( list[ position ] );
				}
			}

			return result;
		}
		
		#endregion
	}
}
