/*
 * Holds a character's combat gauges: groggy build-up, stability that turns hits into hit steps, a
 * super combo gauge, super armor, and abnormal states built from the inspector array. Damage
 * arrives through OnDamage, which feeds the super combo gauge, groggy and each abnormal, and
 * through GetHitStep, which feeds stability. Update drains stability after a delay and slowly
 * fills the super combo gauge. The passive gain stays zero until Reset runs, since add_SuperCombo
 * is set only there.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire{
public class Status : MonoBehaviour{
    [System.Serializable]
    public class AbnormalStatus{
        public AbnormalType Type = AbnormalType.None;
        public float maxValue = 1000.0f;
    }
    /// <summary>
    /// Each entry defines one abnormal state. Awake turns the entries into Abnormal objects keyed
    /// by type, logging and skipping any duplicate type.
    /// </summary>
    public AbnormalStatus[] abnormalStatus = new AbnormalStatus[4];
    private Dictionary<AbnormalType, Abnormal> abnormals = new Dictionary<AbnormalType,Abnormal>();

    private float maxGroggy;
    public float MaxGroggy { get{ return maxGroggy; } set { maxGroggy = value; } }
	private SDataAffect groggyAffectData;
	private float groggy;
	public float NormalizeGroggy 
	{ 
		get{ return groggy / maxGroggy; } 
	}
    private Affect affectGroggy;
    /// <summary>
    /// The character is groggy exactly while affectGroggy holds the affect created by StartGroggy;
    /// EndGroggy clears it.
    /// </summary>
    public bool IsGroggy
    {
        get {
            return ( affectGroggy != null )? true : false;
        }
    }
	


    private float maxStability;
    public float MaxStability { get { return maxStability; } set { maxStability = value; } }
    public float stability;

    public float NormalizeStability 
    { 
		get{ 
			return stability / maxStability; 
		} 
	}

    /// <summary>
    /// Seconds after the latest counted hit before stability starts to drain.
    /// </summary>
    private float decStabilityDelay = 2.0f;

    private float maxDecStabilityPerSec;
    public float MaxDecStabilityPerSec { set { maxDecStabilityPerSec = value; } }
    private float decStabilityPerSec;

    private bool superArmor;






	
	public float NormalizeSuperCombo 
	{
		get{
			return superCombo / maxSuperCombo;
		}
	}

	private float maxSuperCombo=100.0f;
    private float add_SuperCombo;
    private float superCombo;

    protected HP hp;
    protected MoveController owner;
	
	// Use this for initialization
	void Awake () {
        hp = GetComponent<HP>();
        GameCore.Assert(this, hp != null, "hp!=null");

        owner = GetComponent<MoveController>();
        GameCore.Assert(this, owner != null, "owner!=null");

		ClearSuperComboGauge();

        
        for( int i=0, max=abnormalStatus.Length; i<max; i++ )
        {
            AbnormalStatus data = abnormalStatus[i];
            AbnormalType type = data.Type;
            if ( !abnormals.ContainsKey( type ) ) 
            {
                Abnormal abnormal = new Abnormal();
                if( abnormal != null )
                {
                    abnormal.Init(owner, type, data.maxValue);
                    abnormals.Add( type, abnormal );
                }
                else
                    GameCore.LogError("fail to create abnormal type "+type);
            }
            else
                GameCore.LogError(this, "already exist abnormal type "+type);
        }
	}
	
	// Update is called once per frame
	void Update () {
		if( owner == null || owner.CharacterAnimation==null )
			return;
		
		if ( owner.HP.IsAlive == false )
			return;


        if (owner.IsSuperCombo())
            return;

		// This passive gain runs even during knockdown or groggy, because those checks come after
		// it. It stops only while dead, without animation, or in a super combo.
		AddSuperComboGauge ( add_SuperCombo * Time.deltaTime, false );
		
        if (owner.CharacterAnimation.IsKnockdown()
            || owner.CharacterAnimation.IsUntouchable() )
            return;

        if (IsGroggy == true)
            return;

        if (IsAbnormalActivate(AbnormalType.Explosion))
            return;

        // The drain rate stays zero until StartStabilityDec fires, so stability holds for
        // decStabilityDelay after each hit.
        if ( stability > 0 )
        {
            stability -= decStabilityPerSec * Time.deltaTime;
            if (stability <= 0)
            {
                stability = 0;
                StopStabilityDec();
            }
        }

	}

    public void Reset()
    {
        EndGroggy();

        stability = 0;
        // Passive super combo gain per second: with maxSuperCombo 100 this is about 3.33, which
        // fills an empty gauge in 30 seconds.
        add_SuperCombo = maxSuperCombo / 30.0f;
        StopStabilityDec();

        foreach(Abnormal abnormal in abnormals.Values)
            abnormal.Reset();

        superArmor = false;
    }

    public void SetGroggyAffect( SDataAffect affect )
    {
        groggyAffectData = affect;
        GameCore.Assert(this, groggyAffectData != null, "groggyAffect != null");
    }

    public Abnormal GetAbnormal( AbnormalType type )
    {
        Abnormal abnomal = null;
        abnormals.TryGetValue( type, out abnomal );
        return abnomal;
    }

    public bool IsAbnormalActivate( AbnormalType type )
    {
        Abnormal abnormal = GetAbnormal( type );
        if ( abnormal != null && abnormal.IsActivate )
            return true;
        return false;
    }

    /// <summary>
    /// Each part is shown with a flag that is true unless the owner's team is Blue.
    /// </summary>
    public void ShowAllBreakablePart()
    {   
        GameCore.Assert(this, IsGroggy == true, "IsGroggy == true");
        if (IsGroggy == false)
            return;

		BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
		for (int i=0, max=parts.Length; i<max; ++i) {
            parts[i].On( owner.TeamType != TeamType.Blue );
		}
        
    }

    public void ShowBreakablePart( BodyParts part_type )
    {
        if (IsGroggy == false)
            return;

		BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
		for (int i=0, max=parts.Length; i<max; ++i) {
			BreakablePart part = parts[i];
			if( part.part == part_type  ) {
                part.On( owner.TeamType != TeamType.Blue );
			} else {
				part.Off();
			}
		}
    }

	public void StartGroggy()
	{
		if ( IsGroggy == true )
			return;

        // The affect carries the data set by SetGroggyAffect. Storing it in affectGroggy is what
        // makes IsGroggy true.
        Affect groggy = new Affect_Groggy();
		if( groggy != null ) {
			groggy.Init(owner,owner,ActionType.None,groggyAffectData,Vector3.zero);
			owner.AddAffect(groggy);
            affectGroggy = groggy;
            this.groggy = 0;
		} else {
			GameCore.LogError(this,"fail to crete affect "+groggyAffectData.Name);
		}
	}
	
	public void EndGroggy()
	{
        this.groggy = 0;
        affectGroggy = null;
        BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
        for (int i = 0, max = parts.Length; i < max; ++i) {
            parts[i].Off();
        }
	}
	
	public void OnDamage(Affect_Damage affect, bool is_suspend)
    {
		if( owner == null || owner.CharacterAnimation==null )
			return;
		
		if ( owner.HP.IsAlive == false )
			return;

		if (IsGroggy == true)
			return;

		// An evade earns 20 only when the hit was evaded and the animation is evading at the same
		// time.
		if (affect.IsEvaded () == true && owner.CharacterAnimation.IsEvading () == true) {
			AddSuperComboGauge (20.0f, true);
		}
		if (affect.IsGuarded () == true)
		{
			// Guard level maps to gauge gain as follows: 0 or less gives 3, 1 gives 5, 2 gives 7,
			// 3 to 9 give 10, and 10 or more give 15.
			int level = affect.GetGuardLevel ();
			if (level <= 0) {
				AddSuperComboGauge (3.0f, true);
			} else if (level == 1) {
				AddSuperComboGauge (5.0f, true);
			} else if (level == 2) {
				AddSuperComboGauge (7.0f, true);
			} else if (3 <= level && level <= 9) {
				AddSuperComboGauge (10.0f, true);
			} else {
				AddSuperComboGauge (15.0f, true);
			}
		}

        // Suspended hits and characters with no groggy capacity add nothing, but the overflow
        // check still runs. For example, with maxGroggy 100 and groggy 95, a groggy damage of 10
        // gives 105, which resets groggy to 0 and starts groggy.
        if (maxGroggy > 0 && is_suspend==false)
        {
            groggy += affect.GetGroggyDamage();
        }
        if (groggy > maxGroggy)
        {
            groggy = 0;
            StartGroggy();
        }
        else
        {
            // Abnormal states receive damage only when groggy did not trigger, the owner is in
            // neither a super combo nor knockdown, and the hit is not suspended.
            if (owner.IsSuperCombo())
                return;

            if (owner.CharacterAnimation.IsKnockdown())
                return;

            if (is_suspend == false)
            {
                foreach (Abnormal ab in abnormals.Values)
                    ab.OnDamage(affect);
            }
        }
	}

    // return hitstep
    public int GetHitStep( Affect_Damage affect )
    {
        // Each early return yields 0 without touching stability. Hits during super combo,
        // knockdown, untouchable, groggy, an active Explosion or Stun abnormal, or super armor
        // therefore never build stability.
        if (owner == null || owner.CharacterAnimation == null)
            return 0;

        if (owner.IsSuperCombo())
            return 0;

        if (owner.CharacterAnimation.IsKnockdown()
            || owner.CharacterAnimation.IsUntouchable() )
            return 0;

        if (IsGroggy == true )
            return 0;

        if (IsAbnormalActivate(AbnormalType.Explosion)
            || IsAbnormalActivate(AbnormalType.Stun) )
            return 0;

        // 슈퍼아머
        if (superArmor == true)
			return 0;

        if ( maxStability>0 )
            stability += affect.GetStabilityDamage();
        // Every counted hit restarts the decay delay, even when maxStability is 0.
        StopStabilityDec();
        Invoke("StartStabilityDec", decStabilityDelay);
        // Overflow returns the affect's hit step and lowers stability according to that step. With
        // maxStability 100, stability 90 and 20 stability damage, the total of 110 exceeds 100.
        // Hit step 1 then leaves 40, step 2 leaves 20, step 3 leaves 0, and any other step keeps
        // 110.
        if ( stability > maxStability )
        {
            int hitstep = affect.GetHitStep();
            switch (hitstep)
            {
                case 1:
                    stability = maxStability * 0.4f;
                    break;
                case 2:
                    stability = maxStability * 0.2f;
                    break;
                case 3:
                    stability = 0;
                    break;
            }
            return hitstep;
        }
        return 0;
    }

    /// <summary>
    /// Cancels any pending delayed start and halts draining at once.
    /// </summary>
    private void StopStabilityDec()
    {
        if (IsInvoking("StartStabilityDec") == true)
        {
            CancelInvoke("StartStabilityDec");
        }
        decStabilityPerSec = 0;
    }

    /// <summary>
    /// Invoked by name after decStabilityDelay; draining starts only if some stability remains.
    /// </summary>
    private void StartStabilityDec()
    {
        if (stability <= 0)
        {
            decStabilityPerSec = 0;
        }
        else
        {
            decStabilityPerSec = maxDecStabilityPerSec;
        }
    }

    public void OnDie()
    {
        foreach (Abnormal ab in abnormals.Values)
            ab.OnDie();
    }


	/// <summary>
	/// Once the gauge is full, further gains return early without notifying the owner. Otherwise
	/// the sum is capped at maxSuperCombo, and the owner receives the normalized value along with
	/// is_add.
	/// </summary>
	private void AddSuperComboGauge( float add, bool is_add ){
		if ( superCombo >= maxSuperCombo )
			return;
		
		superCombo += add;
		if( superCombo>=maxSuperCombo )
			superCombo = maxSuperCombo;
		
		owner.SetSuperComboGauge( NormalizeSuperCombo, is_add );
	}
	
	/// <summary>
	/// Sets the gauge from a fraction of the maximum, capping anything above 1 at full, and reports
	/// it with is_add false.
	/// </summary>
	public void SetSuperComboGauge( float normalize )
	{
		superCombo = maxSuperCombo * normalize;
		if( superCombo >= maxSuperCombo )
			superCombo = maxSuperCombo;
		
		owner.SetSuperComboGauge( NormalizeSuperCombo, false );
	}
	
	public void ClearSuperComboGauge()
	{
		superCombo = 0;
		owner.SetSuperComboGauge( NormalizeSuperCombo, false );
	}

    public void StartSuperArmor()
    {
        superArmor = true;
    }

    public void EndSuperArmor()
    {
        superArmor = false;
    }
	    
}


}
