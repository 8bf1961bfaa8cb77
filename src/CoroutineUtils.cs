using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Values for coroutines run by the coroutine service to yield.
    /// </summary>
    public static class CoroutineUtils
    {
        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }
    }
}
