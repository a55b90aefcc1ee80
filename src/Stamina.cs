/*
 * Keeps a stamina pool that Resume spends and Update refills. Each spend halts recovery and
 * schedules StartRecover after recoverDelay, so refilling resumes 0.1 s after the latest spend at
 * maxRecoverPerSec scaled by the animation's relax factor. Spending below zero marks the owner
 * exhausted until stamina climbs back to half of maxStamina.
 */
using UnityEngine;

namespace Ire{
public class Stamina : MonoBehaviour{
	
	public float maxStamina = 1000.0f;
	public float maxRecoverPerSec = 1000.0f;
	public float stamina;
	private float recoverDelay = 0.1f;
    private float recoverPerSec;

    private bool exhausted = false;

	private MoveController owner;

	public float NormalizedST
	{
		get{
			if ( stamina <= 0 )
				return 0;
			return stamina / maxStamina;
		}
	}
	
	void Awake () {
		owner = GetComponent<MoveController>();
		GameCore.Assert (this, owner != null, "owner!=null");
	}
	
	void Update () {
		if( owner.CharacterAnimation==null )
			return;
		
		float relax = owner.CharacterAnimation.GetRelax();
        if (stamina < maxStamina) {
			stamina += recoverPerSec * relax * Time.deltaTime;
            if ( stamina >= maxStamina * 0.5f )
                exhausted = false;
			if (stamina >= maxStamina) {
				stamina = maxStamina;
				StopRecover();
			}
		}
	}

	public void Reset()
	{
		stamina = maxStamina;
		StopRecover();

        exhausted = false;
	}	

	/// <summary>
	/// The comparison is strict: stamina exactly equal to min fails, and the owner is notified.
	/// </summary>
	public bool IsEnough( float min ){
		if ( stamina > min )
			return true;
		
		owner.NotEnoughStamina();
		return false;
	}
	
	public bool Resume(float resume){
		if ( stamina <= 0 )
			return false;
		
		// Stamina may go negative; for example, 200 minus 300 gives -100, and recovery must refill
		// that deficit as well.
		stamina -= resume;
        if ( stamina < 0 )
            exhausted = true;

        StopRecover();

		Invoke( "StartRecover", recoverDelay);
		return true;
	}

    public bool IsExhausted()
    {
        return exhausted;
    }

    private void StopRecover()
    {
        if (IsInvoking("StartRecover") == true) {
            CancelInvoke( "StartRecover" );
        }

        recoverPerSec = 0;
    }

    private void StartRecover()
    {
        if (stamina >= maxStamina) {
            recoverPerSec = 0;
        } else {
            recoverPerSec = maxRecoverPerSec;
        }
    }


}


}
