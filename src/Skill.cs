/*
 * A plain data description of a skill. CanUse is true once the held rune count reaches the cost,
 * e.g. 5 runes against a cost of 5.
 */
using UnityEngine;

public class Skill
{
	public Skill()
	{
		
	}

	public Skill(string name, int id, SKILLTYPE type, SkillData.RuneType runeType, int runeCost, string note, string target)
	{
		this.Name = name;
		this.Id = id;
		this.Type = type;
		this.RuneType = runeType;
		this.RuneCost = runeCost;
		this.Note = note;
		this.Target = target;
	}
	
	public string Name { get; set; }
	public string Target { get; set; } 
	public int Id { get; set; }
	/// <summary>
	/// Neither constructor sets Power, so it stays 0 until something assigns it.
	/// </summary>
	public int Power { get; set; }
	public SKILLTYPE Type { get; set; }
	public SkillData.RuneType RuneType { get; set; }
	public int RuneCost { get; set; }
	public string Note { get; set; }
	
	/// <summary>
	/// 스킬 사용
	/// </summary>
	/// <param name="rune">현재 보유하고 있는 Rune 갯수</param>
	/// <returns></returns>
	public bool CanUse (int rune)
	{
		if (rune >= RuneCost)
			return true;
		
		else
			return false;
	}
}
