using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Health of a character or breakable object. Zero health is death; invincibility lasts for a
	/// given number of seconds.
	/// </summary>
	public class HP : MonoBehaviour
	{
		public float maxHealth = 1000.0f;
		public float health;

		private float invincibleTime;
		private MoveController owner;

		public bool IsAlive
		{
			get { return health > 0.0f; }
		}

		public bool IsInvincible
		{
			get { return invincibleTime > 0.0f; }
		}

		public float NormalizedHP
		{
			get { return (maxHealth > 0.0f) ? health / maxHealth : 0.0f; }
		}

		void Awake()
		{
			owner = GetComponent<MoveController>();
			health = maxHealth;
		}

		void Update()
		{
			if (invincibleTime > 0.0f)
			{
				invincibleTime -= Time.deltaTime;
			}
		}

		public void Reset()
		{
			health = maxHealth;
			invincibleTime = 0.0f;
		}

		/// <summary>
		/// Returns the health left; health never goes below zero.
		/// </summary>
		public float Damage(float damage)
		{
			if (IsAlive == false)
			{
				return 0.0f;
			}
			health -= damage;
			if (health < 0.0f)
			{
				health = 0.0f;
			}
			return health;
		}

		public void Recover(float amount)
		{
			if (IsAlive == false)
			{
				return;
			}
			health = Mathf.Min(maxHealth, health + amount);
		}

		public void KillMySelf(DestructionType type)
		{
			if (IsAlive == false)
			{
				return;
			}
			health = 0.0f;
			if (owner != null)
			{
				owner.OnKilled(type);
			}
		}

		/// <summary>
		/// Zero or a negative time ends the invincibility at once.
		/// </summary>
		public void Invincible(float time)
		{
			invincibleTime = time;
		}
	}
}
