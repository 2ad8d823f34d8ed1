/*
 * Plays particle effects on this object in response to skill events. A charge effect plays when a
 * new skill arrives and is active, and a use effect plays when a skill is cast. Each effect is
 * picked by the skill's numeric enum value.
 */
using UnityEngine;

public class PlayerSkillsEnable : MonoBehaviour {

    public ParticleSystem[] charge;
    public ParticleSystem[] particles;

    void Start() {
        Events.instance.AddListener<EventNewSkill>(ActionNewSkill);
        Events.instance.AddListener<EventUseSkill>(ActionUseSkill);
    }

    void OnDestroy() {
        Events.instance.RemoveListener<EventNewSkill>(ActionNewSkill);
        Events.instance.RemoveListener<EventUseSkill>(ActionUseSkill);
    }

    private void ActionNewSkill(EventNewSkill res) {
        // OpenMap is returned early, before the enum value is used as an index into charge.
        if (res.skill == SkillsEnum.OpenMap)
            return;

        var index = (int)res.skill;
        var active = MyPlayer.instance.skills.GetSkillActive(res.skill);

        if (active) {
            charge[index].Play();
        }
    }

    private void ActionUseSkill(EventUseSkill res) {
        var index = (int)res.skill;

        if (index < charge.Length)
            particles[index].Play();
    }
}
