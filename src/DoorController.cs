/*
 * Opens a door by disabling its collider so it can be passed, and closes it by enabling the
 * collider, with optional particles for each change. Start applies start_state, OnOpen and OnClose
 * act only when the state actually changes, and Reset puts the door back to start_state.
 */
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// 이건 problem room 전용.
	/// 특정 방에서 문을 열타 닫았다 할 수 있게 만들어줌.
	/// </summary>
	public class DoorController : MonoBehaviour
	{
		public enum State
		{
			None,
			Open,
			Close
		}

		public State start_state;

		public ParticleSystem open_particle;
		public ParticleSystem close_particle;

		private State cur_state;

		private void Start()
		{
			if(start_state == State.Open)
			{
				Open();
			}
			else if(start_state == State.Close)
			{
				Close();
			}
		}

		public void Reset()
		{
			// A door whose start_state is None, or that is already in its start state, is left
			// unchanged.
			if(start_state == State.Open)
			{
				if(cur_state == State.Close)
				{
					OnOpen();
				}
			}
			else if(start_state == State.Close)
			{
				if(cur_state == State.Open)
				{
					OnClose();
				}
			}
		}

		private void Open()
		{
			GetComponent<Collider>().enabled = false;
			cur_state = State.Open;
		}

		private void Close()
		{
			GetComponent<Collider>().enabled = true;
			cur_state = State.Close;

			if(close_particle != null)
			{
				close_particle.Play(true);
			}
		}

		public void OnClose()
		{
			if(cur_state == State.Close)
			{
				return;
			}

			if(open_particle != null)
			{
				open_particle.Stop(true);
			}

			Close();
		}

		public void OnOpen()
		{
			if(cur_state == State.Open)
			{
				return;
			}

			if(close_particle != null)
			{
				close_particle.Stop(true);
			}

			if(open_particle != null)
			{
				open_particle.Play(true);
			}

			Open();
		}

		private void OnEnable()
		{
			// This runs on every enable, so the layer is always forced back to wall.
			gameObject.layer = LayerMask.NameToLayer("wall");
		}
	}
}
