/*
 * Indexes affect records by Name. Initialize stops at the first duplicate name, logs it and
 * returns false, leaving earlier records in place. Clear calls each record's Clear before emptying
 * the map, and Find logs a miss and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
public class SDataAffectMgr
{
	public Dictionary<string, SDataAffect> dataList = new Dictionary<string, SDataAffect>();
	public bool Initialize( SDataAffect [] array )
	{
		for( int i = 0, max = array.Length; i < max; ++i )
		{
			SDataAffect newAffect = array[i];

			if( dataList.ContainsKey(newAffect.Name) )
			{
				GameCore.LogError( " contain same Name " + newAffect.Name );
				return false;
			}
			
			dataList.Add( newAffect.Name, newAffect );
		}
		return true;
	}

	public void Clear()
	{
		foreach( SDataAffect sdata in dataList.Values )
		{
			sdata.Clear();
		}
		dataList.Clear();
	}
	
	public SDataAffect Find( string name )
	{
		SDataAffect data = null;
		if( dataList.TryGetValue( name, out data ) )
			return data;

		GameCore.LogError( "Cant find List SDataAffect " + name );
		return null;
	}
}
}
