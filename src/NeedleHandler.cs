/*
 * Moves needles through the coroutine service. SetNeedle clamps the value to the needle's range,
 * turns it into a target angle, and starts a coroutine that steps the pivot toward that angle each
 * frame. Only the latest turn per needle is kept. A new SetNeedle or a ResetNeedle stops that turn
 * first, so two turns never drive the same pivot.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Turns a needle's pivot toward the angle for a value through a coroutine, one step a frame, at
    /// a speed given in needle spans per second; a needle put back to rest is there at once.
    /// </summary>
    public class NeedleHandler
    {
        private float _speed;

        private ICoroutineService _coroutineService;

        /// <summary>
        /// Latest turn for each needle, kept so that it can be stopped. An entry is replaced, never
        /// removed.
        /// </summary>
        private Dictionary<AbstractHComponentDescriptor.Needle, IEnumerator<float>> _turns = new Dictionary<AbstractHComponentDescriptor.Needle, IEnumerator<float>>();

        public NeedleHandler(float speed, ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            _speed = speed;
            _coroutineService = coroutineService;
        }

        public void SetNeedle(AbstractHComponentDescriptor.Needle needle, float value)
        {
            StopNeedle(needle);

            // Share of the range from 0 to 1. On BarNeedle (0 to 10), a value of 12.5 clamps to
            // 10, giving share 1 and an angle of -90.
            float share = (Math.Clamp(value, needle.MinValue, needle.MaxValue) - needle.MinValue) / (needle.MaxValue - needle.MinValue);

            // StartCoroutine runs TurnNeedle up to its first yield at once, which comes before any
            // step.
            _turns[needle] = _coroutineService.StartCoroutine(this, TurnNeedle(needle, needle.MinAngle + share * (needle.MaxAngle - needle.MinAngle)));
        }

        public void ResetNeedle(AbstractHComponentDescriptor.Needle needle)
        {
            // Stops any running turn first; otherwise it would move the needle back off its rest
            // angle in a later frame.
            StopNeedle(needle);

            Vector3 angles = needle.Pivot.localEulerAngles;

            angles.z = needle.MinAngle;

            needle.Pivot.localEulerAngles = angles;
        }

        private void StopNeedle(AbstractHComponentDescriptor.Needle needle)
        {
            if (_turns.TryGetValue(needle, out IEnumerator<float> turn))
            {
                _coroutineService.StopCoroutine(this, turn);
            }
        }

        /// <summary>
        /// The start angle is copied once. Each pass waits for the next frame, because
        /// WaitForSeconds(0) is the current time and Time.time then advances.
        /// </summary>
        private IEnumerator<float> TurnNeedle(AbstractHComponentDescriptor.Needle needle, float angle)
        {
            Vector3 angles = needle.Pivot.localEulerAngles;

            while (angles.z != angle)
            {
                yield return CoroutineUtils.WaitForSeconds(0f);

                // Degrees per frame, as speed times span times deltaTime. For example, speed 1 on
                // a 180-degree span with 0.05 s frames gives 9 degrees.
                float step = _speed * Math.Abs(needle.MaxAngle - needle.MinAngle) * Time.deltaTime;

                // Within one step the needle lands exactly on the target, so the loop ends.
                // Otherwise it moves one step toward the target.
                angles.z = Math.Abs(angle - angles.z) <= step ? angle : angles.z + Math.Sign(angle - angles.z) * step;

                needle.Pivot.localEulerAngles = angles;
            }
        }
    }
}
