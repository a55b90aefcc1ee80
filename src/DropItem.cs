/*
 * Keeps a static pool of trigger-sphere objects that carry dropped rewards. CreateObject reuses an
 * inactive pooled object or builds a new one at the given position. Init then attaches the items.
 * The player's trigger hands the items over and deactivates the object, which returns it to the
 * pool. ClearPool destroys every pooled object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	// Dropped rewards lying on the ground; the player walking over them picks them up
	// (GameMgr.PickUp) and the object goes back to the pool.
	public class DropItem : MonoBehaviour
	{
		static List<DropItem> pool = new List<DropItem>();

		DropData[] items;

		public static DropItem CreateObject(Vector3 pos)
		{
			DropItem di = null;
			// The walk runs backwards so RemoveAt does not skip entries. Entries whose objects
			// were destroyed compare equal to null under Unity's equality and are pruned.
			for (int i = pool.Count - 1; i >= 0; --i)
			{
				if (pool[i] == null)
				{
					pool.RemoveAt(i);
				}
				else if (!pool[i].gameObject.activeSelf)
				{
					di = pool[i];
					break;
				}
			}

			if (di == null)
			{
				GameObject go = new GameObject("DropItem");
				SphereCollider col = go.AddComponent<SphereCollider>();
				// The collider is a trigger, so OnTriggerEnter fires without any physical
				// collision.
				col.isTrigger = true;
				col.radius = 1.0f;
				di = go.AddComponent<DropItem>();
				pool.Add(di);
			}

			di.transform.position = pos;
			di.gameObject.SetActive(true);
			return di;
		}

		public static void ClearPool()
		{
			foreach (DropItem di in pool)
			{
				if (di != null)
				{
					Destroy(di.gameObject);
				}
			}
			pool.Clear();
		}

		/// <summary>
		/// Init is meant to be called after CreateObject, since the log uses the position that
		/// CreateObject set.
		/// </summary>
		public void Init(DropData[] items)
		{
			this.items = items;
			string text = string.Empty;
			for (int i = 0; i < items.Length; ++i)
			{
				text += " " + items[i].index + " x" + items[i].count;
			}
			GameCore.LogDebug(this, "dropped at " + transform.position + ":" + text);
		}

		void OnTriggerEnter(Collider other)
		{
			if (items == null || !other.CompareTag("Player"))
			{
				return;
			}

			GameMgr gm = Util.GetGameManager();
			if (gm != null)
			{
				gm.PickUp(items);
			}
			// items is cleared before deactivation, so a trigger that fires again cannot hand the
			// same rewards over twice.
			items = null;
			gameObject.SetActive(false);
		}
	}
}
