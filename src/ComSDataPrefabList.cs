/*
 * A MonoBehaviour holding inspector-assigned references to the system-data assets: player,
 * actions, skills, affects, NPCs, monsters, items, lookup, popups, quests, combo attacks, box
 * drops and localization. Other code can read them all from one component.
 */
using UnityEngine;

namespace Ire
{
public class ComSDataPrefabList : MonoBehaviour 
{
	public SystemData_Player player;
	public SystemData_PlayerAction playerAction;
	public SystemData_Skill	playerSkill;
	public SystemData_PlayerAffect playerAffect;
	public SystemData_NPC npc;
	public SystemData_Monster monster;
	public SystemData_MonsterAction monsterAction;
	public SystemData_MonsterAffect monsterAffect;
	public SystemData_Item item;
	public SystemData_ItemLookup lookup;
	public SystemData_Popup popup;
	public SystemData_Quest quest;
	public SystemData_ComboAttack comboattack;
	public SystemData_BoxDrop boxdrop;
    public SystemData_Localize localize;
}
}
