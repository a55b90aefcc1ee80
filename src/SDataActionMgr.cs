/*
 * Indexes action records by Key, each key holding a list. Initialize rejects a record whose Name
 * already exists under the same Key, logs it and returns false. Clear calls each record's Clear
 * before emptying the map, and Find logs and returns null for an unknown key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
public class SDataActionMgr
{
	public Dictionary<string, List<SDataAction>> dataList = new Dictionary<string, List<SDataAction>>();
	public bool Initialize( SDataAction [] array )
	{
		for( int i = 0, max = array.Length; i < max; ++i )
		{
			SDataAction newAction = array[i];
			List<SDataAction> newList = null;

			if( dataList.ContainsKey(newAction.Key) )
			{
				newList = dataList[ newAction.Key ];

				for( int j = 0, maxSub = newList.Count; j < maxSub; ++j )
				{
					SDataAction subAction = newList[j];

					if( subAction.Name == newAction.Name )
					{
						GameCore.LogError( " contain same Action " + newAction.Name );
						// Names may repeat under different keys. Records added before the
						// duplicate stay in dataList.
						return false;
					}
				}

				newList.Add( newAction );
			}
			else
			{
				newList = new List<SDataAction>();
				newList.Add( newAction );

				dataList.Add( newAction.Key, newList );
			}
		}
		return true;
	}

	public void Clear()
	{
		foreach( List<SDataAction> list in dataList.Values )
		{
			foreach( SDataAction sdata in list )
			{
				sdata.Clear();
			}
		}
		dataList.Clear();
	}
	
	public List<SDataAction> Find( string key )
	{
		List<SDataAction> data = null;
		if( dataList.TryGetValue( key, out data ) )
			return data;

		GameCore.LogError( "Cant find List SDataAction " + key );
		return null;
	}
}
}
