/*
 * Groups box-drop records by BoxIndex and picks one record for a box by a random roll against each
 * record's probability range. Initialize accepts duplicates and always returns true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
public class SDataBoxDropMgr
{
	public Dictionary<int, List<SDataBoxDrop>> dataList = new Dictionary<int, List<SDataBoxDrop>>();
	public bool Initialize( SDataBoxDrop [] array )
	{
		for( int i = 0, max = array.Length; i < max; ++i )
		{
			SDataBoxDrop newDrop = array[i];
			List<SDataBoxDrop> newList = null;

			if( dataList.ContainsKey(newDrop.BoxIndex) )
			{
				newList = dataList[ newDrop.BoxIndex ];
				newList.Add( newDrop );
			}
			else
			{
				newList = new List<SDataBoxDrop>();
				newList.Add( newDrop );

				dataList.Add( newDrop.BoxIndex, newList );
			}
		}
		return true;
	}

	public void Clear()
	{
		foreach( List<SDataBoxDrop> list in dataList.Values )
		{
			foreach( SDataBoxDrop sdata in list )
			{
				sdata.Clear();
			}
		}
		dataList.Clear();
	}
	
	public List<SDataBoxDrop> Find( int index )
	{
		List<SDataBoxDrop> data = null;
		if( dataList.TryGetValue( index, out data ) )
			return data;

		GameCore.LogError( "Cant find List SDataBoxDrop " + index );
		return null;
	}
	/// <summary>
	/// 박스는 확률 100%이니 각각의 범위로 보고 계산(데이터 자체적으로 오차가 있으므로, 0~10000의 값을 범위로 본다
	/// </summary>
	/// <returns>The drop.</returns>
	/// <param name="index">Index.</param>
	public SDataBoxDrop Drop( int index )
	{
		List<SDataBoxDrop> datas = Find(index);
		if(datas != null)
		{
			// Random.Range with ints excludes the upper bound, so the dice falls in 1..9999.
			// Ranges are inclusive and the first match in list order wins: with 1–3000 and
			// 3001–10000, a roll of 4500 picks the second. No matching range returns null.
			int dice = Random.Range(1,10000);
			for(int i=0; i<datas.Count; i++)
			{
				if(dice>=datas[i].ProbabilityStart && dice<=datas[i].ProbabilityEnd) {
					return datas[i];
				}
			}
		}
		return null;
	}
}
}
