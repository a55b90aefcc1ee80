using UnityEngine;

#if USE_LOG
using UnityEngine;
#else
using UnityEngine.Assertions;
#endif

namespace Ire
{
public abstract class Affect
{
	protected MoveController				creator;
	protected MoveController				target;
	protected SDataAffect					affectData;
	protected int							dotCount;
	protected float							hold_TimePerDot;
	protected float							remainTime;
	protected UnityEngine.GameObject 	effect;
	protected UnityEngine.Transform		effectTransform;
	protected ActionType					actionType = ActionType.None;
	protected Vector3						attackDir = Vector3.zero;

protected Affect()
{
}

public MoveController Creator
{
	get { return creator; }
}

public string Name
{
	get {
		if( affectData != null && affectData.Name != null )
			return affectData.Name;
		return string.Empty;
	}
}

public bool IsDot
{
	get {
		if (affectData.NumDot > 1)
			return true;
		return false;
	}
}

public virtual void Init( MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
{
	this.creator = creator;
	GameCore.Assert( creator!=null, "creator != null");
	this.target = target;
	GameCore.Assert( target!=null, "target != null");
	affectData = affect_data;
	GameCore.Assert( affectData!=null, "affectData != null");
	actionType = action_type;

	if (affectData.HoldTime > 0) {
		dotCount = affectData.NumDot;
		hold_TimePerDot = affectData.HoldTime / dotCount;
	}
	else {
		dotCount = 1;
		hold_TimePerDot = 0f;
	}

	attackDir = attack_dir.normalized;
	attackDir.y = 0;

	GameObject prefab = affectData.GetEffectPrefab();
	if (prefab != null) {
		Transform parent = target.CachedTransform;
		if (affectData.EffectDummyName != string.Empty && target.CharacterAnimation != null) {
			parent = target.CharacterAnimation.GetDummyObject(affectData.EffectDummyName);
			if( parent==null ) {
				parent = target.CachedTransform;
				GameCore.LogError( target.name + " cant find dummy " + affectData.EffectDummyName );
			}
		}

		effect = Pools.SpawnParticle(creator, prefab, parent.position, parent.rotation);
		if (effect != null) {
			effectTransform = effect.transform;
			effectTransform.parent = parent;
			effectTransform.localPosition = Vector3.zero;
			effectTransform.localRotation = Quaternion.identity;
			effect.SetActive(true);
		}
		else {
			GameCore.LogError( "fail to create effect " + affectData.EffectName );
		}
	}
}

public virtual bool Apply()
{
	if (remainTime <= 0) {
		if (dotCount > 0) {
			dotCount--;

			Act();

			remainTime = hold_TimePerDot;
			if (remainTime <= 0 && dotCount <= 0)
				return true;
		}
		else {
			// hold_time이 0으로 한번 실행되고 끝나는 경우 (HP회복)
			return true;
		}
	}
	else {
		remainTime -= Time.deltaTime;
	}

	return false;
}

public virtual void Stop()
{
	dotCount = -1;
	remainTime = 0f;
	hold_TimePerDot = 0f;

	if (effect != null) {
		effectTransform.parent = null;

		ObjectDestructor destructor = effect.GetComponent<ObjectDestructor>();
		if (destructor == null)
			Pools.Despawn(effect);

		effect = null;
	}
}

public AffectType GetAffectType()
{
	if( affectData!=null )
		return affectData.Type;
	return AffectType.None;
}

public ActionType GetActionType()
{
	return actionType;
}

public DestructionType GetDestructionType()
{
	if (affectData != null) {
		return affectData.DestructionType;
	}
	return DestructionType.None;
}

public bool IsFatal()
{
	if (affectData != null) {
		return affectData.Fatal;
	}
	return false;
}

public virtual void Copy(Affect info)
{
	Init(info.creator, info.target, info.actionType, info.affectData, info.attackDir);
	dotCount = info.dotCount;
	hold_TimePerDot = info.hold_TimePerDot;
	remainTime = info.remainTime;
}

protected abstract void Act();
} // Affect

} // Ire
