using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public class Affect_Damage : Affect
{
	protected int							tryGuard;
	protected int							guardLevel;
	protected float							physicalDamage;
	protected float							groggyDamage;
	protected float[]						abnormalDamage = new float[4];
	protected float							stabilityDamage;
	protected bool							isCritical;
	protected bool							isSuperCombo;
	protected bool							isEvaded;

public Affect_Damage()
{
}

public override void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	tryGuard = 0;
	guardLevel = 0;
	physicalDamage = 0f;
	groggyDamage = 0f;
	for (int i = 0; i < abnormalDamage.Length; ++i)
		abnormalDamage[i] = 0f;
	stabilityDamage = 0f;
	isCritical = false;
	isSuperCombo = false;
	isEvaded = false;

	base.Init(creator, target, action_type, affect_data, attack_dir);

	GameCore.Assert( target.HP!=null, "target.HP != null");
}

// Dot일때는 parry/invincible을 신경쓰지 않는다.
protected virtual void CalculateDamage()
{
	if (IsDot == false) {
		// 일반 공격일 때만 parry를 체크한다.
		if (affectData.NumDot == 1 && affectData.Parryable && target.TryParry( attackDir )) {
			target.OnSuccessParry( creator );
			return;
		}

		if (target.HP.IsInvincible) {
			isEvaded = true;
			return;
		}
	}


	isSuperCombo = creator.IsSuperCombo();

	// physical
	float attack_power = creator.GetAttackPower() * (affectData.AttackRate * 0.0001f);
	float defense_rate = 0.0f;
	if (creator.Level < 400) {
		defense_rate = target.GetDefensePower() * (1.15f - creator.Level * 0.001f) / (((125f - creator.Level * 0.25f) * creator.Level) + target.GetDefensePower() + (400 - creator.Level));
	}
	else {
		defense_rate = target.GetDefensePower() * 0.75f / (25 * creator.Level + target.GetDefensePower());
	}

	float real_defense_rate = Mathf.Clamp(defense_rate, 0.1f, 0.95f);
	float physical = attack_power * (1f - real_defense_rate);

	// element
	float element_power = creator.GetElementPower() * (affectData.ElementRate * 0.0001f);
	float element_resist = 0.0f;
	if (creator.Level < 400) {
		element_resist = target.GetElementResist(creator.ElementType) * (1.15f - creator.Level * 0.001f) / (((125f - creator.Level * 0.25f) * creator.Level) + target.GetElementResist(creator.ElementType) + (400 - creator.Level));
	}
	else {
		element_resist = target.GetElementResist(creator.ElementType) * 0.75f / (25 * creator.Level + target.GetElementResist(creator.ElementType));
	}

	float real_element_resist = Mathf.Clamp(element_resist, 0.1f, 0.95f);
	float element = element_power * (1f - real_element_resist);

	// guard
	tryGuard = 0;
	if (affectData.Defensible) {
		tryGuard = target.TryGuard( attackDir );
		if (tryGuard > 0) {
			guardLevel = affectData.GuardAttackLevel - tryGuard;
			physicalDamage = (physical + element) * GetIntensity(guardLevel);
		}
	}
	if (tryGuard <= 0)
		physicalDamage = physical + element;

	// critical attack
	if (Util.CheckProbability( creator.GetCriticalRate() )) {
		physicalDamage = physicalDamage + physicalDamage * 0.3f;
		isCritical = true;
	}

	// superCombo attack
	if (isSuperCombo)
		physicalDamage = physicalDamage + physicalDamage * 0.5f;

	ApplyOptimalDistance( affectData.OptimalDistance );

	// berserker attack
	physicalDamage = physicalDamage + physicalDamage * creator.GetBerserkerPower();
	if (target.Status != null) {
		// weak
		Abnormal weak = target.Status.GetAbnormal( AbnormalType.Weak );
		if (weak != null && weak.IsActivate == true) {
			SDataAffect weak_data = weak.GetAffectData();
			if (weak_data != null)
				physicalDamage = physicalDamage + physicalDamage * (weak_data.WeakRate * 0.0001f);
		}
	}

	physicalDamage = Mathf.Floor(physicalDamage);

	if (IsGuarded())
		return;

	// abnormal: 가드하면 abnormal 데미지는 안들어간다.
	float abnormal_immune = 1f - target.GetAbnormalImmune(creator.AbnormalType);
	abnormal_immune = Mathf.Max(0f, abnormal_immune);
	float abnormal = creator.GetAbnormalPower() * abnormal_immune * (affectData.AbnormalRate * 0.0001f);
	switch (creator.AbnormalType) {
	case AbnormalType.Stun:
	case AbnormalType.Weak:
	case AbnormalType.Poison:
	case AbnormalType.Explosion:
		abnormalDamage[(int)creator.AbnormalType] = abnormal;
		break;
	default:
		break;
	}

	// stability
	if (affectData.Force > 0) {
		stabilityDamage = creator.GetForce() + affectData.Force;
		if (isSuperCombo)
			stabilityDamage = stabilityDamage + stabilityDamage * 2f;
	}

	// groggy
	CalculateGroggy( physicalDamage );
}

private void ApplyOptimalDistance(float optimal_distance)
{
	if (optimal_distance <= 0f)
		return;

	// caster랑 target의 거리 반지름을 뺀 차이로 한다.
	float distance = Util.GetDistanceBetweenController(creator, target);
	distance -= creator.GetComponent<Collider>().bounds.extents.x;
	distance -= target.GetComponent<Collider>().bounds.extents.x;
	distance = Mathf.Max(distance, 0f);

	float diff = Mathf.Abs(distance - optimal_distance);
	if (diff < 0.5f) { }
	else if (diff < 1f) { physicalDamage *= 0.9f; }
	else if (diff < 1.5f) { physicalDamage *= 0.8f; }
	else if (diff < 2f) { physicalDamage *= 0.7f; }
	else if (diff < 2.5f) { physicalDamage *= 0.6f; }
	else { physicalDamage *= 0.5f; }
}

protected void CalculateGroggy(float physical_damage)
{
	float groggy = physical_damage;

	// 스킬에 의한 groggy 상승치
	groggy *= 1f + creator.Ability.GetSkillValue(SkillType.AddGroggyPower) * 0.0001f;

	groggyDamage = groggy;
}

protected float GetIntensity(int level)
{
	if (level <= 0) { return 0f; }
	if (level == 1) { return 0.05f; }
	if (level == 2) { return 0.1f; }
	if (3<=level && level<=9) { return 0.2f; }
	return 0.5f;
}

public bool IsGuarded()
{
	return (tryGuard > 0) ? true : false;
}

public int GetHitStep()
{
	if( affectData!=null )
		return affectData.Hitanistep;
	return 0;
}
public int GetRage()
{
	if( affectData!=null )
		return affectData.Rage;
	return 0;
}

public int GetGuardLevel()
{
	return guardLevel;
}

public float GetPhysicalDamage()
{
	return physicalDamage;
}

public bool IsCritical()
{
	return isCritical;
}

public bool IsSuperCombo()
{
	return isSuperCombo;
}

public bool IsEvaded()
{
	return isEvaded;
}

public float GetStabilityDamage()
{
	return stabilityDamage;
}

// 그로기 계수 곱하면 실제 적용 그로기
public float GetGroggyDamage()
{
	return groggyDamage;
}

public float GetAbnormalDamage(AbnormalType type)
{
	return abnormalDamage[(int)type];
}

public Vector3 GetHitDirection()
{
	Vector3 hit_direction = creator.CachedTransform.position - target.CachedTransform.position;
	hit_direction.y = 0f;
	if (hit_direction == Vector3.zero)
		hit_direction = Vector3.up;
	return hit_direction.normalized;
}

protected override void Act()
{
	if (target != null) {
		CalculateDamage();
		target.OnDamage( this );
	}
}

public override void Copy(Affect info)
{
	Affect_Damage copy = info as Affect_Damage;
	if (copy != null) {
		base.Copy(copy);
		tryGuard = copy.tryGuard;
		guardLevel = copy.guardLevel;
		stabilityDamage = copy.stabilityDamage;
		isCritical = copy.isCritical;
		isSuperCombo = copy.isSuperCombo;
		isEvaded = copy.isEvaded;
		physicalDamage = copy.physicalDamage;
		groggyDamage = copy.groggyDamage;
		for (int i = 0; i < abnormalDamage.Length; ++i)
			abnormalDamage[i] = copy.abnormalDamage[i];
	}
	else {
		GameCore.LogError( "fail to cast affect_damage" );
	}
}

public void DecreaseDamage( int percent )
{
	GameCore.Assert( dotCount < affectData.NumDot, "dotCount < affectData.NumDot" );
	physicalDamage = physicalDamage * percent * 0.0001f;
	groggyDamage = groggyDamage * percent * 0.0001f;
	for (int i = 0; i < abnormalDamage.Length; ++i)
		abnormalDamage[i] = abnormalDamage[i] * percent * 0.0001f;
}

public bool IsBigDamage()
{
	bool big_damage = false;
	if( target != null && target.HP != null ) {
		float rate = GetPhysicalDamage() / target.HP.maxHealth;
		if( rate > 0.05f )
			big_damage = true;
	}
	return big_damage;
}

} // Affect_Damage

} // Ire
