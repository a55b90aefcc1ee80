using UnityEngine;

namespace Ire
{
	/// <summary>
	/// On a pooled particle: binds it to the character that spawned it and restarts its particle
	/// systems every time the pool hands it out again.
	/// </summary>
	public class ParticleRecycle : MonoBehaviour
	{
		private MoveController owner;

		public MoveController Owner { get { return owner; } }

		public void SetParticleOptions(MoveController owner)
		{
			this.owner = owner;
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
