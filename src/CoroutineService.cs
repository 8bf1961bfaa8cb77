using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs a started coroutine to its first yield at once, as Unity does, then resumes it in Update
    /// once Time.time reaches the time it yielded; a stopped coroutine is dropped.
    /// </summary>
    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        private readonly List<(object Owner, IEnumerator<float> Coroutine)> _coroutines = new List<(object Owner, IEnumerator<float> Coroutine)>();

        public IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> coroutine)
        {
            if (coroutine.MoveNext())
            {
                _coroutines.Add((owner, coroutine));
            }

            return coroutine;
        }

        public void StopCoroutine(object owner, IEnumerator<float> coroutine)
        {
            _coroutines.Remove((owner, coroutine));
        }

        private void Update()
        {
            foreach (var running in _coroutines.ToArray())
            {
                if (Time.time >= running.Coroutine.Current && !running.Coroutine.MoveNext())
                {
                    _coroutines.Remove(running);
                }
            }
        }
    }
}
