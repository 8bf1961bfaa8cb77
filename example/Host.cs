/*
 * Builds both descriptors with their own images, texts and needle pivots. It binds the telemetry,
 * coroutine and vehicle services into a container, injects them into the two panels, and lets a
 * screen start each panel with the descriptor at the same index. Wait then plays fixed frames: it
 * moves the shared Time clock first, then updates the coroutine service, then each panel. Show
 * turns a descriptor's public fields into one line of text for printing and checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;
using Zenject;

namespace TellaDor.Example
{
    /// <summary>
    /// Does the engine's part: builds the scene's objects, binds the services, injects the panels,
    /// starts the screen and runs frames of 50 ms.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Length of one played frame. Wait sets deltaTime to it and adds it to Time.time each
        /// frame, so a duration becomes a whole number of these frames.
        /// </summary>
        private const float FRAME_TIME = 0.05f;

        /// <summary>
        /// Public so that readings can be set from outside. The same instance is bound as
        /// ITelemetryService, so the panels read exactly what is set here.
        /// </summary>
        public TelemetryService Telemetry = new TelemetryService();

        public VehicleService Vehicles = new VehicleService();

        /// <summary>
        /// Every display field is filled, so a panel finds no null field here. Each speed display
        /// starts with its own texts through Units.
        /// </summary>
        public HDES_TP_OnboardTechnology OnboardTechnology = new HDES_TP_OnboardTechnology
        {
            LimiterSpeed = Units(),
            CruiseControlSpeed = Units(),
            LimiterImage = new Image(),
            CruiseControlImage = new Image(),
            TempomatArtImage = new Image()
        };

        /// <summary>
        /// Needle ranges as traced through NeedleHandler: a heat value of 90 gives share (90 - 40)
        /// / 100 = 0.5, and so an angle of 90 + 0.5 * (-180) = 0 degrees.
        /// </summary>
        public HDES_TP_PressionHeatBatteryOthers PressionHeatBatteryOthers = new HDES_TP_PressionHeatBatteryOthers
        {
            FuelFailure = new Image(),
            LowCooling = new Image(),
            MotorPreheating = new Image(),
            MotorOilPressure = new Image(),
            BrokenWheel = new Image(),
            BrokenRearview = new Image(),
            OverHeatedMotor = new Image(),
            MotorFailure = new Image(),
            HeatNeedle = new AbstractHComponentDescriptor.Needle { Pivot = new Transform(), MinValue = 40, MaxValue = 140, MinAngle = 90, MaxAngle = -90 },
            BarNeedle = new AbstractHComponentDescriptor.Needle { Pivot = new Transform(), MinValue = 0, MaxValue = 10, MinAngle = 90, MaxAngle = -90 },
            OilLevel = Segments(),
            BatteryLevel = Segments()
        };

        /// <summary>
        /// Bound for injection and also updated first in each frame of Wait, so coroutines step
        /// before the panels read telemetry.
        /// </summary>
        private CoroutineService _coroutines = new CoroutineService();

        /// <summary>
        /// Order matters: HScreen pairs Panels[i] with Descriptors[i], so this order must match the
        /// descriptor array built in Start.
        /// </summary>
        private GenericPanelHandlerPI[] _panels = { new HCOM_PI_OnBoardTechnology(), new HCOM_PI_PressionHeatBatteryOthers() };

        public void Start()
        {
            var container = new DiContainer();

            // DiContainer.Inject looks an instance up by the field's declared type. Binding under
            // the interface is what matches the [Inject] fields, and a field whose type is not
            // bound makes the dictionary lookup throw.
            container.BindInstance<ITelemetryService>(Telemetry);

            container.BindInstance<ICoroutineService>(_coroutines);

            container.BindInstance<IVehicleService>(Vehicles);

            // Injection must come before the screen starts, because InitializeComponent already
            // reads telemetry through the injected service.
            foreach (GenericPanelHandlerPI panel in _panels)
            {
                container.Inject(panel);
            }

            var screen = new HScreen { Panels = _panels, Descriptors = new AbstractHComponentDescriptor[] { OnboardTechnology, PressionHeatBatteryOthers } };

            // SendMessage finds Start by reflection even though it is private, which is what lets
            // the screen initialize the panels.
            screen.SendMessage("Start");
        }

        public void Wait(float seconds)
        {
            // Frame count is the duration divided by the frame length, rounded: Wait(0.1f) plays 2
            // frames and Wait(0.4f) plays 8.
            for (int frame = 0; frame < Math.Round(seconds / FRAME_TIME); frame++)
            {
                Time.deltaTime = FRAME_TIME;

                Time.time += FRAME_TIME;

                // Coroutines run before the panels in each frame. A coroutine a panel starts in
                // its Update takes its first step in the next frame.
                _coroutines.SendMessage("Update");

                foreach (GenericPanelHandlerPI panel in _panels)
                {
                    panel.SendMessage("Update");
                }
            }
        }

        /// <summary>
        /// What a descriptor shows: each light on, red or off, each shown speed text, the lit
        /// segments of each bar and each needle's angle.
        /// </summary>
        public static string Show(AbstractHComponentDescriptor descriptor)
        {
            var shown = new List<string>();

            foreach (var field in descriptor.GetType().GetFields())
            {
                object value = field.GetValue(descriptor);

                if (value is Image image)
                {
                    // Visibility is tested before colour, so a hidden red light reads "off". A
                    // shown light whose green channel is 0, such as Color.red, reads "red";
                    // otherwise it reads "on".
                    shown.Add(field.Name + (!IsShown(image) ? " off" : image.color.g == 0 ? " red" : " on"));
                }
                else if (value is AbstractHComponentDescriptor.UnitsDisplay units)
                {
                    // Shows "-" when the value text's alpha is not 1.
                    shown.Add(field.Name + " " + (IsShown(units.ValueText) ? units.ValueText.text : "-"));
                }
                else if (value is Image[] segments)
                {
                    // Lit segments over all segments, for example "OilLevel 3/6".
                    shown.Add(field.Name + " " + segments.Count(IsShown) + "/" + segments.Length);
                }
                else if (value is AbstractHComponentDescriptor.Needle needle)
                {
                    shown.Add(field.Name + " " + needle.Pivot.localEulerAngles.z + "deg");
                }
            }

            return descriptor.GetType().Name + ": " + string.Join(", ", shown);
        }

        public static bool IsShown(Graphic graphic)
        {
            // Exact comparison is enough, because SetActive only ever writes an alpha of 1 or 0.
            return graphic.color.a == 1;
        }

        private static AbstractHComponentDescriptor.UnitsDisplay Units()
        {
            // Returns new Text objects on each call, so the two speed displays never share a text.
            return new AbstractHComponentDescriptor.UnitsDisplay { ValueText = new Text { text = "<mspace=0.6em>0</mspace>" }, UnitsText = new Text() };
        }

        private static Image[] Segments()
        {
            // Six separate images, matching the six segments of each level bar.
            return Enumerable.Range(0, 6).Select(i => new Image()).ToArray();
        }
    }
}
