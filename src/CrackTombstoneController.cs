/*
 * Makes a breakable object reusable. Reset turns the object and its renderer back on before the
 * base reset runs, OnEnd hides the object and every entry in newGameObjects, and Useable rearms it
 * by calling Reset.
 */
using UnityEngine;

namespace Ire
{
	public class CrackTombstoneController : BreakableController
	{
		protected override void Reset()
		{
			gameObject.SetActive(true);
			GetComponent<Renderer>().enabled = true;

			base.Reset();

			if(hp != null)
			{
				hp.Invincible(0f);
			}
		}

		protected override void OnEnd()
		{
			for(int i=0, imax=newGameObjects.Length; i<imax; ++i)
			{
				newGameObjects[i].SetActive(false);
			}

			gameObject.SetActive(false);
		}

		public void Useable()
		{
			Reset();
		}
	}
}
