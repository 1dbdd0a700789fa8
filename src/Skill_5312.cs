/// <summary>
/// Sets byRuneType to NATURE so that it is NATURE when the base ApplySkill runs.
/// </summary>
public class Skill_5312 : Buff_IncreaseDamage
{
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.NATURE;
        base.ApplySkill();
    }
}
