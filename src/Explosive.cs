/*
 * Configures an attached ExploderObject and triggers its radius explosion, picking force, fragment
 * count and fragment velocity settings from one of three destruction presets. Awake caches the
 * component and clamps each preset's fragment count to the exploder's pool size, so Explode relies
 * on Awake having run. Explode moves this object to the hit point, sets the force direction,
 * applies the preset and then explodes, passing the callback through.
 */
using UnityEngine;

namespace Ire{
public class Explosive : MonoBehaviour{
	
	public float cutForce = 5.0f;
	public float blastForce = 5.0f;
	public float slashForce;
	public int cutFragments = 5;
	public int blastFragments = 10;
	public int slashFragments = 4;

	public float cutMaxVelocity = 100.0f;
	public float blastMaxVelocity = 100.0f;
	public float slashMaxVelocity = 100.0f;

	private Exploder.ExploderObject exploder;

	/// <summary>
	/// Reports the exploder's deactivate timeout only when it deactivates by timeout; with no
	/// exploder or any other deactivate option it returns 0.
	/// </summary>
	public float DeactivateTimeout
	{
		get{
			if ( exploder != null && exploder.DeactivateOptions == Exploder.DeactivateOptions.Timeout )
				return exploder.DeactivateTimeout;
			return 0;
		}
	}
	
	// Use this for initialization
	void Awake () {
		exploder = GetComponent<Exploder.ExploderObject>();
		if ( exploder != null )
		{
			// Each preset is clamped so it never asks for more fragments than the pool holds; for
			// example, blastFragments 10 with a pool of 8 becomes 8.
			if( cutFragments > exploder.FragmentPoolSize )
				cutFragments = exploder.FragmentPoolSize;
			if( blastFragments > exploder.FragmentPoolSize )
				blastFragments = exploder.FragmentPoolSize;
			if( slashFragments > exploder.FragmentPoolSize )
				slashFragments = exploder.FragmentPoolSize;
		}
		else
			GameCore.LogError(this, "exploder is null");
	}


    public void Explode( DestructionType type, Vector3 pos, Vector3 force_vector, Exploder.ExploderObject.OnExplosion callback )
    {
		if ( exploder != null ) 
		{
			transform.position = pos;
            exploder.UseForceVector = true;
            // Only the direction of force_vector is kept, because normalizing discards its length.
            exploder.ForceVector = force_vector.normalized;
			// Cut has almost no spin (max angular velocity 1, none added). Blast spins fragments
			// around random axes. Slash adds angular velocity 1 without a random vector. Because
			// there is no default case, any other type keeps whatever settings the previous call
			// left and still explodes.
			switch(type)
			{
			case DestructionType.Cut:
				exploder.Force = cutForce;
				exploder.TargetFragments = cutFragments;
				exploder.FragmentOptions.MaxVelocity = cutMaxVelocity;
				exploder.FragmentOptions.MaxAngularVelocity = 1;
				exploder.FragmentOptions.AngularVelocity = 0;
				exploder.FragmentOptions.RandomAngularVelocityVector = false;
				break;
			case DestructionType.Blast:
				exploder.Force = blastForce;
				exploder.TargetFragments = blastFragments;
				exploder.FragmentOptions.MaxVelocity = blastMaxVelocity;
				exploder.FragmentOptions.MaxAngularVelocity = 100;
				exploder.FragmentOptions.AngularVelocity = 10;
                exploder.FragmentOptions.RandomAngularVelocityVector = true;
				break;
			case DestructionType.Slash:
				exploder.Force = slashForce;
				exploder.TargetFragments = slashFragments;	
				exploder.FragmentOptions.MaxVelocity = slashMaxVelocity;
				exploder.FragmentOptions.MaxAngularVelocity = 100;
				exploder.FragmentOptions.AngularVelocity = 1;
				exploder.FragmentOptions.RandomAngularVelocityVector = false;
				break;
			}
			exploder.ExplodeRadius( callback );

		}
		else
			GameCore.LogError("exploder is null");
    }

}


}
