// Stand-in for UnityEngine.Handheld (Unity engine): vibration is counted and logged.
namespace UnityEngine
{
    public static class Handheld
    {
        // Stand-in only: how many times Vibrate was called, for tests to read.
        public static int VibrateCount;

        public static void Vibrate()
        {
            VibrateCount++;
            Debug.Log("Vibrate");
        }
    }
}
