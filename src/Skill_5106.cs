/*
 * Skill_Heal variant that calls Critical(10, 2) after the base Start setup.
 */
using UnityEngine;

public class Skill_5106 : Skill_Heal {

    public override void Start()
    {
        base.Start();
        Critical(10, 2);
    }
}
