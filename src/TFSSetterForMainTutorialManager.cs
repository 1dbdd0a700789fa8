/*
 * Fills the TypesToRegister list, which base.Set prepares, with the state classes of the main
 * tutorial's finite state machine. After the base call and a null check, the empty state is added,
 * then one group per tutorial: 1001 to 1014, then 1501 to 1507, each in step order. This override
 * adds 138 types in all: the empty state plus 137 tutorial states. It only fills the list; what is
 * done with it after Set returns is up to the base class.
 */
using UnityEngine;

// ReSharper disable CheckNamespace

// ReSharper restore CheckNamespace
#pragma warning disable 219
public class TFSSetterForMainTutorialManager : TypedFiniteStateSetter
{
    /// <summary>
    /// Registers every state type the main tutorial machine may enter. A state type left out of
    /// this list cannot be registered from here, so each new tutorial step class must be added.
    /// </summary>
    public override void Set ()
    {
        base.Set ();

        // Base.Set is expected to prepare TypesToRegister; if it leaves the list null, nothing is
        // registered and the machine gets no tutorial states.
        if (TypesToRegister == null)
        {
            return;
        }

        // The empty state goes in first so the machine has a neutral state to sit in between
        // tutorials.
        TypesToRegister.Add(typeof(FiniteStateMachine.EmptyState));

        // Each tutorial contributes a Start state, its numbered steps and an End state, grouped by
        // tutorial number. Keep the steps in sequence within a group so the list stays easy to
        // check against the step classes.
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_Start));
        // Tutorial 1001 adds eight types: its Start, steps 01 through 06, and its End. Each full
        // group adds its step count plus two.
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_01));
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_02));
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_03));
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_04));
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_05));
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_06));
        TypesToRegister.Add(typeof(Tutorial_1001.Tutorial_1001_End));

        // Step suffixes restart at 01 in every group. Tutorial_1002_01 is a separate class from
        // Tutorial_1001_01, reached through its own Tutorial_1002 type.
        TypesToRegister.Add(typeof(Tutorial_1002.Tutorial_1002_Start));
        TypesToRegister.Add(typeof(Tutorial_1002.Tutorial_1002_01));
        TypesToRegister.Add(typeof(Tutorial_1002.Tutorial_1002_02));
        TypesToRegister.Add(typeof(Tutorial_1002.Tutorial_1002_03));
        TypesToRegister.Add(typeof(Tutorial_1002.Tutorial_1002_04));
        TypesToRegister.Add(typeof(Tutorial_1002.Tutorial_1002_05));
        TypesToRegister.Add(typeof(Tutorial_1002.Tutorial_1002_End));
        
        TypesToRegister.Add(typeof(Tutorial_1003.Tutorial_1003_Start));
        TypesToRegister.Add(typeof(Tutorial_1003.Tutorial_1003_01));
        TypesToRegister.Add(typeof(Tutorial_1003.Tutorial_1003_02));
        TypesToRegister.Add(typeof(Tutorial_1003.Tutorial_1003_03));
        TypesToRegister.Add(typeof(Tutorial_1003.Tutorial_1003_04));
        TypesToRegister.Add(typeof(Tutorial_1003.Tutorial_1003_End));

        // Tutorial 1004 runs to step 09 and so adds eleven types. Step numbers use two digits, so
        // single-digit steps are written 01 to 09.
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_Start));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_01));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_02));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_03));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_04));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_05));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_06));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_07));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_08));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_09));
        TypesToRegister.Add(typeof(Tutorial_1004.Tutorial_1004_End));

        // Tutorials 1005, 1007, 1010 and 1013 register only a Start state, so any step beyond
        // Start must have its class added here as well.
        TypesToRegister.Add(typeof(Tutorial_1005.Tutorial_1005_Start));

        // Tutorial 1006 has three steps and adds five types.
        TypesToRegister.Add(typeof(Tutorial_1006.Tutorial_1006_Start));
        TypesToRegister.Add(typeof(Tutorial_1006.Tutorial_1006_01));
        TypesToRegister.Add(typeof(Tutorial_1006.Tutorial_1006_02));
        TypesToRegister.Add(typeof(Tutorial_1006.Tutorial_1006_03));
        TypesToRegister.Add(typeof(Tutorial_1006.Tutorial_1006_End));
        
        TypesToRegister.Add(typeof(Tutorial_1007.Tutorial_1007_Start));

        TypesToRegister.Add(typeof(Tutorial_1008.Tutorial_1008_Start));
        TypesToRegister.Add(typeof(Tutorial_1008.Tutorial_1008_01));
        TypesToRegister.Add(typeof(Tutorial_1008.Tutorial_1008_02));
        TypesToRegister.Add(typeof(Tutorial_1008.Tutorial_1008_03));
        TypesToRegister.Add(typeof(Tutorial_1008.Tutorial_1008_04));
        TypesToRegister.Add(typeof(Tutorial_1008.Tutorial_1008_End));

        // Tutorial 1009 is the longest group, with steps 01 to 11 and thirteen types in all. Past
        // 09 the suffix carries on as 10 and 11.
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_Start));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_01));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_02));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_03));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_04));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_05));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_06));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_07));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_08));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_09));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_10));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_11));
        TypesToRegister.Add(typeof(Tutorial_1009.Tutorial_1009_End));

        TypesToRegister.Add(typeof(Tutorial_1010.Tutorial_1010_Start));

        // Tutorial 1011 adds ten types: Start, steps 01 to 08, and End.
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_Start));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_01));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_02));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_03));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_04));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_05));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_06));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_07));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_08));
        TypesToRegister.Add(typeof(Tutorial_1011.Tutorial_1011_End));

        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_Start));
        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_01));
        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_02));
        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_03));
        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_04));
        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_05));
        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_06));
        TypesToRegister.Add(typeof(Tutorial_1012.Tutorial_1012_End));

        TypesToRegister.Add(typeof(Tutorial_1013.Tutorial_1013_Start));

        // Tutorial 1014 is the last of the 10xx groups. Nine steps plus Start and End make eleven
        // types, which brings the 10xx block to 89 types.
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_Start));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_01));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_02));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_03));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_04));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_05));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_06));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_07));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_08));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_09));
        TypesToRegister.Add(typeof(Tutorial_1014.Tutorial_1014_End));

        // The 15xx tutorials follow the same pattern of Start, numbered steps and End as the 10xx
        // tutorials above.
        TypesToRegister.Add(typeof(Tutorial_1501.Tutorial_1501_Start));
        // Tutorial 1501 is the smallest 15xx group that has numbered steps. Its two steps plus
        // Start and End make four types.
        TypesToRegister.Add(typeof(Tutorial_1501.Tutorial_1501_01));
        TypesToRegister.Add(typeof(Tutorial_1501.Tutorial_1501_02));
        TypesToRegister.Add(typeof(Tutorial_1501.Tutorial_1501_End));

        TypesToRegister.Add(typeof(Tutorial_1502.Tutorial_1502_Start));
        TypesToRegister.Add(typeof(Tutorial_1502.Tutorial_1502_01));
        TypesToRegister.Add(typeof(Tutorial_1502.Tutorial_1502_02));
        TypesToRegister.Add(typeof(Tutorial_1502.Tutorial_1502_03));
        TypesToRegister.Add(typeof(Tutorial_1502.Tutorial_1502_End));

        // Tutorial 1503 has steps 01 to 09 and adds eleven types, the same shape as tutorials 1004
        // and 1014.
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_Start));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_01));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_02));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_03));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_04));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_05));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_06));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_07));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_08));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_09));
        TypesToRegister.Add(typeof(Tutorial_1503.Tutorial_1503_End));

        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_Start));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_01));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_02));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_03));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_04));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_05));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_06));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_07));
        TypesToRegister.Add(typeof(Tutorial_1504.Tutorial_1504_End));

        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_Start));
        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_01));
        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_02));
        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_03));
        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_04));
        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_05));
        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_06));
        TypesToRegister.Add(typeof(Tutorial_1505.Tutorial_1505_End));

        // Tutorial 1506 adds nine types: Start, steps 01 to 07, and End.
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_Start));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_01));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_02));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_03));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_04));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_05));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_06));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_07));
        TypesToRegister.Add(typeof(Tutorial_1506.Tutorial_1506_End));

        // Tutorial 1507 has only Start and End, with no numbered step between them.
        TypesToRegister.Add(typeof(Tutorial_1507.Tutorial_1507_Start));
        // This End is the last type added, so the 15xx block totals 48 types. A step class of any
        // tutorial that is not added somewhere in this method is not registered by this setter.
        TypesToRegister.Add(typeof(Tutorial_1507.Tutorial_1507_End));
    }
}
#pragma warning restore 219
