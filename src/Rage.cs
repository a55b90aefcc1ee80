/*
 * Tracks a rage gauge that fills while idle and drains once rage mode starts. Filling is capped at
 * maxRage and refused while raging. StartRage expects a full gauge, and Update then drains
 * decRagePerSec per second through ResumeRage. Reaching zero ends rage and notifies the owning
 * MoveController.
 */
using UnityEngine;

namespace Ire{
public class Rage : MonoBehaviour{

	
	public float maxRage = 1000.0f;
	public float decRagePerSec = 100.0f;
	public float rage;
	private MoveController owner;

	private bool raging = false;

	public float NormalizedRage
	{
		get{ 
			if(rage<=0)
				return 0;
			return rage/maxRage; 
		}
	}
	
	// Use this for initialization
	void Awake () {
		owner = GetComponent<MoveController>();
		GameCore.Assert (this, owner != null, "owner!=null");
	}
	
	void Update () {
		if( raging == false )
			return;

		if ( rage > 0 ) {
			float dec = decRagePerSec * Time.deltaTime;	
			ResumeRage( dec );			
		}
	}

	public void Reset()
	{
		rage = 0;
		raging = false;
	}

	public void FillRage()
	{
		AddRage (maxRage);
	}

	/// <summary>
	/// Ignored while raging, so the gauge can only drain during rage.
	/// </summary>
	public void AddRage( float value )
	{
		if (raging == true)
			return;

		rage += value;
		if ( rage > maxRage )
			rage = maxRage;
	}

	/// <summary>
	/// Returns false when already empty. Otherwise it subtracts, and on reaching zero it stops rage
	/// before clamping to 0.
	/// </summary>
	public bool ResumeRage( float value )
	{
		if ( rage <= 0 )
			return false;

		rage -= value;
		if ( rage <= 0 )
		{
			StopRage();
			rage = 0;
		}
	
		return true;
	}

	public void StartRage()
	{
		GameCore.Assert (this, rage == maxRage, "rage == maxRage");
		raging = true;
	}

	public void StopRage()
	{
		raging = false;	


		owner.StopRage (); 
	}

	public bool IsFull()
	{
		if ( raging==true ) 
			return false;
		return rage == maxRage; 
	}
	public bool IsRaging()
	{
		return raging;
	}

}

}
