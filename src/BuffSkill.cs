/*
 * A plain data record for a buff, separate from the MonoBehaviour skills. Duration starts equal to
 * Count, and the fields the base constructor already set are assigned again here.
 */
using UnityEngine;

public class BuffSkill : Skill
{
	public BuffSkill(string name, int id, SKILLTYPE type, SkillData.RuneType runeType, int runeCost, string note,
					 string target, BUFFTYPE buffType, int count) : 
				base(name, id, type, runeType, runeCost, note, target)
	{
		this.Name = name;
		this.Id = id;
		this.Type = type;
		this.RuneType = runeType;
		this.RuneCost = runeCost;
		this.Note = note;
		this.Target = target;
		this.BuffType = buffType;
		this.Count = count;
		this.Duration = count;
	}
	
	public BUFFTYPE BuffType { get; set; }
	public int Count { get; set; }
	public int Duration { get; set; }
}
