/*
 * Base for obstacle behaviours that sit beside a Rune component; subclasses override the empty
 * Start and Update hooks.
 */
using UnityEngine;

[RequireComponent(typeof(Rune))]
public class BaseObstacleRune : MonoBehaviour
{
	public Rune.KINDTYPE RuneType = Rune.KINDTYPE.OBSTACLERUNE;
	public SkillData.RuneType obstacleRuneType;

	public int runeHp;
	public Rune rune;
	public string Sprt_name;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}
}
