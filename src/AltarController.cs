/*
 * Runs an altar that unlocks its skill once. On Start it shuts itself off if the player already
 * has the skill. ActivateButton grants the skill, or for OpenMap only shows a message, raises the
 * new-skill event and then shuts the altar off.
 */
using UnityEngine;

public class AltarController : MonoBehaviour 
{
	public SkillsEnum skill;
	public ParticleSystem spiral;
	
	void Start()
    {
		Load();
	}
		
	public void Load() 
	{	
		// OpenMap altars skip this check, so Load leaves them as the scene set them.
		if (skill != SkillsEnum.OpenMap){
			SetActive(!MyPlayer.instance.skills.GetSkillActive(skill));
		}
	}
	
	public void ActivateButton()
    {
		WorldEvents.ShowRateUs();
		if (skill == SkillsEnum.OpenMap)
		{
			WorldEvents.SystemMsg(Localization.GetText("#MapPartOpen"));
		} 
		else 
		{
			MyPlayer.instance.skills.SetSkillActive(skill, true);
			WorldEvents.SystemMsg(Localization.GetText("#NewSkillUnlock"));
			
			MyPlayer.instance.quests.AddProgress(QuestsType.ALTAR, 0, 1);
		}
		WorldEvents.NewSkill(skill);
		
		spiral.Stop();
		
		SetActive(false);
	}
	
	private void SetActive(bool value)
	{
		Collider[] cols = GetComponents<Collider>();
		foreach (Collider col in cols)
		{
			if (col.isTrigger)
			{
				col.enabled = value;
			}
		}
		
		// In Unity this also returns this object's own colliders, so those get the same value
		// twice; non-trigger colliders are never touched.
		cols = GetComponentsInChildren<Collider>();
		foreach (Collider col in cols)
		{
			if (col.isTrigger)
			{
				col.enabled = value;
			}
		}
		
		if (value)
		{
			spiral.Play();
		}
		else
		{
			spiral.Stop();
		}
		
		this.enabled = value;
	}
}
