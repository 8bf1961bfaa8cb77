/*
 * Base of both panels. Each frame it compares the ignition key and engine readings with its last
 * known state and calls the handlers only on a change. It keeps a map from telemetry id to light,
 * filled by InitDict overrides. Key -1 with the engine stopped forces every light out and makes
 * ApplyOnPanel ignore readings. Any other key state, with the engine stopped, redraws every light
 * from its current reading. SetActive is the shared way to show or hide any graphic, through
 * alpha.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the HUD panels: follows the ignition key and engine readings every frame, and keeps
    /// the registered lights in step with their readings; with the key off and the engine stopped
    /// the panel is dark.
    /// </summary>
    public abstract class GenericPanelHandlerPI : MonoBehaviour
    {
        /// <summary>
        /// Set by the container's Inject, which must run before InitializeComponent reads through
        /// it.
        /// </summary>
        [Inject]
        protected ITelemetryService _telemetryService;

        [Inject]
        protected ICoroutineService coroutineService;

        /// <summary>
        /// Dictionary.Add throws if the same id is registered twice.
        /// </summary>
        private readonly Dictionary<TelemetryId, Image> _sprites = new Dictionary<TelemetryId, Image>();

        protected bool Initialized { get; set; }

        protected bool IsEngineRunning { get; set; }

        /// <summary>
        /// -1 with the key off, 0 at ignition.
        /// </summary>
        protected int KeyState { get; set; }

        /// <summary>
        /// InitDict runs first, so the lights exist when SetInitialValues lights them or puts them
        /// out.
        /// </summary>
        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            InitDict();

            SetInitialValues();
        }

        protected virtual void InitDict()
        {
        }

        protected virtual void SetInitialValues()
        {
            // With no key reading yet, -1 is used, so a new panel counts as key off. With no
            // engine reading, the engine counts as stopped.
            OnIgnitionKey((int)GetValue(TelemetryId.IgnitionKey, -1f));

            OnEngineRunning(GetValue(TelemetryId.EngineRunning, 0f) == 1);
        }

        /// <summary>
        /// A missing reading leaves the last state unchanged. A changed reading calls its handler
        /// exactly once, because the handler stores the new state.
        /// </summary>
        protected virtual void Update()
        {
            if (_telemetryService.TryGetValue(TelemetryId.IgnitionKey, out float keyState))
            {
                // The float is truncated toward zero, so 0.7 compares as key state 0.
                if (KeyState != (int)keyState)
                {
                    OnIgnitionKey((int)keyState);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.EngineRunning, out float engineRunning))
            {
                // Only exactly 1 counts as running; 0.5 is treated as stopped.
                if (IsEngineRunning != (engineRunning == 1))
                {
                    OnEngineRunning(engineRunning == 1);
                }
            }
        }

        protected abstract void OnEngineRunning(bool isEngineRunning);

        /// <summary>
        /// While the engine runs, a key change only stores the key state and leaves the lights as
        /// they are.
        /// </summary>
        protected virtual void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;

            if (!IsEngineRunning)
            {
                if (KeyState == -1)
                {
                    ForceDisplayIndicators(false);
                }
                else
                {
                    DisplayIndicators(false);
                }
            }
        }

        protected void AddSprite(TelemetryId id, Image sprite)
        {
            _sprites.Add(id, sprite);
        }

        /// <summary>
        /// Lights a registered light at 1 and puts it out otherwise; a dark panel stays dark.
        /// </summary>
        protected void ApplyOnPanel(TelemetryId id, float value)
        {
            // An unregistered id is ignored. A dark panel, with key -1 and the engine stopped,
            // ignores every reading.
            if (_sprites.TryGetValue(id, out Image sprite) && (KeyState != -1 || IsEngineRunning))
            {
                SetActive(sprite, value == 1);
            }
        }

        /// <summary>
        /// Each registered light is redrawn from its current reading; a light with no reading goes
        /// out.
        /// </summary>
        protected virtual void DisplayIndicators(bool state)
        {
            foreach (KeyValuePair<TelemetryId, Image> sprite in _sprites)
            {
                SetActive(sprite.Value, GetValue(sprite.Key, 0f) == 1);
            }
        }

        /// <summary>
        /// Every registered light is set to the given state, whatever its reading.
        /// </summary>
        protected virtual void ForceDisplayIndicators(bool state)
        {
            foreach (Image sprite in _sprites.Values)
            {
                SetActive(sprite, state);
            }
        }

        protected float GetValue(TelemetryId id, float fallback)
        {
            return _telemetryService.TryGetValue(id, out float value) ? value : fallback;
        }

        protected float NeedleValueFor(TelemetryId id)
        {
            return GetValue(id, 0f);
        }

        /// <summary>
        /// Visibility is done through alpha only, as in OnBoardTechnology.
        /// </summary>
        public static void SetActive(Graphic graphic, bool set)
        {
            // Color is a struct read through a property, so a copy is changed and then assigned
            // back; assigning to the alpha through the property alone would not compile.
            Color c = graphic.color;

            c.a = set ? 1.0f : 0.0f;

            graphic.color = c;
        }
    }
}
