/*
 * Tests the coroutine service against the shared Time clock. Each test records steps from a
 * two-step coroutine and advances time by hand before each Update.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Xunit;

// Time is the engine's one clock, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TellaDor.Tests
{
    /// <summary>
    /// The coroutine service: the first step at once, the wait, the stop.
    /// </summary>
    public class CoroutineServiceTests
    {
        private readonly List<string> _steps = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own service and step
        /// list.
        /// </summary>
        private readonly CoroutineService _service = new CoroutineService();

        private IEnumerator<float> Steps()
        {
            _steps.Add("first");

            yield return CoroutineUtils.WaitForSeconds(0.5f);

            _steps.Add("second");
        }

        private void Frame(float seconds)
        {
            // Time.time is static and never reset, so waits are only ever checked relative to it.
            Time.time += seconds;

            _service.SendMessage("Update");
        }

        [Fact]
        public void RunsToItsFirstYieldAtOnceAndResumesWhenItsWaitEnds()
        {
            // The coroutine yields Time.time + 0.5. After +0.4 it has not been reached; after a
            // further +0.2 (0.6 in total) it resumes.
            _service.StartCoroutine(this, Steps());

            Assert.Equal(new[] { "first" }, _steps);

            Frame(0.4f);

            Assert.Equal(new[] { "first" }, _steps);

            Frame(0.2f);

            Assert.Equal(new[] { "first", "second" }, _steps);
        }

        [Fact]
        public void StoppedCoroutineIsNotResumed()
        {
            IEnumerator<float> coroutine = _service.StartCoroutine(this, Steps());

            // The coroutine is removed before any Update, so the second step never runs.
            _service.StopCoroutine(this, coroutine);

            Frame(1f);

            Assert.Equal(new[] { "first" }, _steps);
        }
    }
}
