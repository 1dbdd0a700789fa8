// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredCheatingDetector, written from the game's
// calls. Nothing can tamper with the stand-in's obscured values, so it keeps the callback it is
// given and never calls it by itself.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class ObscuredCheatingDetector
    {
        private static Action myOnDetection;

        public static void StartDetection(Action onDetection)
        {
            myOnDetection = onDetection;
        }
    }
}
