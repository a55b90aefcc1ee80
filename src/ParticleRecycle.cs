using UnityEngine;

namespace Ire
{
	/// <summary>
	/// On a pooled particle: restarts its particle systems every time the pool hands it out again.
	/// </summary>
	public class ParticleRecycle : MonoBehaviour
	{
		public void SetParticleOptions(MoveController owner)
		{
		}

		void OnEnable()
		{
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < systems.Length; ++i)
			{
				systems[i].Play();
			}
		}

		void OnDisable()
		{
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < systems.Length; ++i)
			{
				systems[i].Stop();
			}
		}
	}
}
