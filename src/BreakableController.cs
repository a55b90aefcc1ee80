using UnityEngine;

namespace Ire
{
	/// <summary>
	/// An object that actions can break. When its HP runs out its own renderer is hidden and the
	/// broken pieces (newGameObjects) shown; endTime seconds later OnEnd runs and the spawner takes
	/// it back.
	/// </summary>
	public class BreakableController : MoveController
	{
		public float endTime = 1.0f;
		[SerializeField]
		protected GameObject[] newGameObjects = new GameObject[0];

		protected override void Reset()
		{
			base.Reset();
			Renderer r = GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = true;
			}
			ShowPieces(false);
		}

		protected override void OnDeathEnd()
		{
			Renderer r = GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = false;
			}
			ShowPieces(true);
			Invoke("End", endTime);
		}

		private void End()
		{
			OnEnd();
			if (Spawner != null)
			{
				Spawner.OnSpawnedEnd();
			}
		}

		protected virtual void OnEnd()
		{
			gameObject.SetActive(false);
		}

		private void ShowPieces(bool show)
		{
			for (int i = 0; i < newGameObjects.Length; ++i)
			{
				if (newGameObjects[i] != null)
				{
					newGameObjects[i].SetActive(show);
				}
			}
		}
	}
}
