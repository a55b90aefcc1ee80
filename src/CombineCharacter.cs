using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	// Dresses a character model with its gear: the weapon goes onto the weapon bones
	// ("Weapon_R", and "Weapon_L" where the model has one), every armour part under the model
	// root, each piece named "Type_Index" after its item. Indices of 0 are empty slots.
	// Despawn removes the pieces it made.
	public class CombineCharacter
	{
		List<GameObject> pieces = new List<GameObject>();

		public GameObject Combine(bool isPlayer, GameObject root, int weapon, params int[] parts)
		{
			GameCore.Assert(root != null, "root != null");

			Transform rootTransform = root.transform;
			SDataItem weaponData = FindItem(weapon);
			if (weaponData != null)
			{
				Transform right = rootTransform.FindRecursively("Weapon_R");
				Transform left = rootTransform.FindRecursively("Weapon_L");
				AddPiece(weaponData, right != null ? right : rootTransform);
				if (left != null)
				{
					AddPiece(weaponData, left);
				}
			}

			for (int i = 0; i < parts.Length; ++i)
			{
				SDataItem part = FindItem(parts[i]);
				if (part != null)
				{
					AddPiece(part, rootTransform);
				}
			}

			GameCore.LogDebug(root, (isPlayer ? "Combine player " : "Combine character ") + weapon + " [" + string.Join(",", parts) + "]");
			return root;
		}

		public void Despawn()
		{
			foreach (GameObject piece in pieces)
			{
				if (piece != null)
				{
					Object.Destroy(piece);
				}
			}
			pieces.Clear();
		}

		SDataItem FindItem(int index)
		{
			if (index == 0)
			{
				return null;
			}
			SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(index, false);
			if (data == null)
			{
				GameCore.LogError("no item data " + index + " to combine");
			}
			return data;
		}

		void AddPiece(SDataItem item, Transform parent)
		{
			GameObject piece = new GameObject(item.Type + "_" + item.Index);
			Transform t = piece.transform;
			t.parent = parent;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			pieces.Add(piece);
		}
	}
}
