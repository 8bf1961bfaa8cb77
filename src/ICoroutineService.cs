using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs coroutines for plain classes; each one yields the time at which it resumes.
    /// </summary>
    public interface ICoroutineService
    {
        IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> coroutine);

        void StopCoroutine(object owner, IEnumerator<float> coroutine);
    }
}
