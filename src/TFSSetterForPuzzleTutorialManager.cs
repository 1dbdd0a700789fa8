/*
 * Extends the base state setter by adding the puzzle tutorial state types to TypesToRegister. It
 * adds an empty state, then the start and step states for tutorials 00001, 10101, 10102 and 10103.
 */
using UnityEngine;


#pragma warning disable 219
public class TFSSetterForPuzzleTutorialManager : TypedFiniteStateSetter
{
    public override void Set()
    {
        // The base Set runs first. If TypesToRegister is still null after it, nothing is added.
        base.Set();

        if (TypesToRegister == null)
        {
            return;
        }
        
        // Types go in the order listed, and each tutorial's Start state comes before its numbered
        // steps.
        TypesToRegister.Add(typeof(FiniteStateMachine.EmptyState));
        TypesToRegister.Add(typeof(Tutorial_00001.Tutorial_00001_Start));
        TypesToRegister.Add(typeof(Tutorial_00001.Tutorial_00001_01));
        TypesToRegister.Add(typeof(Tutorial_00001.Tutorial_00001_02));

        TypesToRegister.Add(typeof(Tutorial_10101.Tutorial_10101_Start));
        TypesToRegister.Add(typeof(Tutorial_10101.Tutorial_10101_01));
        TypesToRegister.Add(typeof(Tutorial_10101.Tutorial_10101_02));
        TypesToRegister.Add(typeof(Tutorial_10101.Tutorial_10101_03));
        TypesToRegister.Add(typeof(Tutorial_10101.Tutorial_10101_04));

        TypesToRegister.Add(typeof(Tutorial_10102.Tutorial_10102_Start));
        TypesToRegister.Add(typeof(Tutorial_10102.Tutorial_10102_01));

        TypesToRegister.Add(typeof(Tutorial_10103.Tutorial_10103_Start));
        TypesToRegister.Add(typeof(Tutorial_10103.Tutorial_10103_01));
        TypesToRegister.Add(typeof(Tutorial_10103.Tutorial_10103_02));
        TypesToRegister.Add(typeof(Tutorial_10103.Tutorial_10103_03));
    }
}
#pragma warning restore 219
