using UnityEngine;

public class Skill_5206 : Skill_Heal {
    // Use this for initialization 
    public override void Start()
    {
        // Base setup runs first, so the Critical call is applied afterwards.
        base.Start();
        Critical(10, 2);
    }
}
