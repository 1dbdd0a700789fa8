/*
 * Skill_Damage variant that calls Critical(10, 2) after the base Start setup.
 */
using UnityEngine;

public class Skill_5308 : Skill_Damage {
    public override void Start()
    {
        base.Start();
        Critical(10, 2);
    }
}
