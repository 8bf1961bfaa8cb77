/*
 * Drives a dashboard panel's warning lights and two needle gauges, oil temperature and brake
 * pressure, from telemetry. Construction is held back until the vehicle service provides static
 * vehicle info. Only then are the needle handler and the panel handler built, the base initialized
 * and Initialized set. Each Update polls four groups in a fixed order, each read compared with a
 * cached float so only changes act. Plain warnings go to ApplyOnPanel, the two needle values go to
 * the handler's needles, and breakdown flags go to the handler's update methods. Engine and key
 * state gate the last two groups: needles move only with the engine running and key state at least
 * 0, and breakdowns pass with the engine running or the key at 0.
 */
using DG.Tweening;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;
using VehicleDatabase;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_PressionHeatBatteryOthers : GenericPanelHandlerPI
    {
        /// <summary>
        /// Filled by Zenject injection; InitializeComponent reads it directly.
        /// </summary>
        [Inject]
        private IVehicleService _vehicleService;

        /// <summary>
        /// Kept so VehicleServiceOnServiceReady can re-run InitializeComponent with the same
        /// arguments.
        /// </summary>
        private IHScreen _screen;

        private HDES_TP_PressionHeatBatteryOthers _descriptor;
        
        /// <summary>
        /// Shared with the panel handler, which receives it in its constructor.
        /// </summary>
        protected NeedleHandler _needleHandler;
        
        private PressionHeatBatteryOthersHandler _pressionHeatBatteryOthersHandler;

        private UserVehicleHelper _userVehicleHelper;

        /// <summary>
        /// Cached telemetry readings, all starting at 0, so a first reading of 0 triggers nothing.
        /// </summary>
        private float _batteryFailure;

        private float _oilFailure;
        
        private float _fuelFailure;
        
        private float _lowCooling;

        private float _motorPreheating;

        private float _brokenWheel;

        private float _brokenRearview;

        private float _motorOilPressure;

        private float _motorOilTem;

        private float _brakePressure;

        /// <summary>
        /// These three breakdown flags count as set only when exactly 1.
        /// </summary>
        private float _isEngineFailure;

        private float _isOverheating;

        private float _isNoFuel;

        /// <summary>
        /// Initialization completes once the vehicle info is available: at once if it already is,
        /// otherwise when it arrives through OnServiceReady, with the screen and descriptor given
        /// here. Until then Initialized stays false and Update does nothing.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_PressionHeatBatteryOthers) descriptor;

            _screen = screen;

            if (_vehicleService.IsServiceReady)
            {
                _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            }
            else
            {
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            if (_userVehicleHelper != null)
            {
                _needleHandler = new NeedleHandler(5f, _telemetryService, coroutineService);

                _pressionHeatBatteryOthersHandler = new PressionHeatBatteryOthersHandler(_descriptor,
                    coroutineService, _userVehicleHelper, _needleHandler);

                base.InitializeComponent(screen, descriptor);

                Initialized = true;
            }
        }

        /// <summary>
        /// Unsubscribes first so the handler runs once. Re-entering InitializeComponent then
        /// completes construction, provided RemoteStaticInfo is non-null.
        /// </summary>
        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;

            _userVehicleHelper = _vehicleService.RemoteStaticInfo;

            InitializeComponent(_screen, _descriptor);
        }

        protected override void SetInitialValues()
        {
            // Base values are applied before the handler resets its own.
            base.SetInitialValues();

            _pressionHeatBatteryOthersHandler.SetInitialValues();
        }

        protected override void InitDict()
        {
            // Fuel, cooling and preheating are always registered. The others only when the
            // descriptor assigns their image, so panels without those widgets skip them.
            AddSprite(TelemetryId.FuelFailure, _descriptor.FuelFailure);
            
            AddSprite(TelemetryId.LowCooling, _descriptor.LowCooling);

            AddSprite(TelemetryId.MotorPreheating, _descriptor.MotorPreheating);

            if (_descriptor.MotorOilPressure.IsNotNull())
            {
                AddSprite(TelemetryId.MotorOilPressure, _descriptor.MotorOilPressure);
            }

            if (_descriptor.BrokenWheel.IsNotNull())
            {
                AddSprite(TelemetryId.BrokenWheel, _descriptor.BrokenWheel);
            }

            if (_descriptor.BrokenRearview.IsNotNull())
            {
                AddSprite(TelemetryId.BrokenRearview, _descriptor.BrokenRearview);
            }

            if (_descriptor.OverHeatedMotor.IsNotNull())
            {
                // Overheating telemetry maps to the OverHeatedMotor image and engine failure to
                // MotorFailure.
                AddSprite(TelemetryId.Overheating, _descriptor.OverHeatedMotor);
            }

            if (_descriptor.MotorFailure.IsNotNull())
            {
                AddSprite(TelemetryId.EngineFailure, _descriptor.MotorFailure);
            }
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            
            // After the base pass, the fuel image follows the no-fuel flag. The motor image lights
            // for either engine failure or overheating, e.g. engine failure 0 with overheating 1
            // shows it.
            SetActive(_descriptor.FuelFailure, _isNoFuel == 1);
            
            SetActive(_descriptor.MotorFailure, _isEngineFailure == 1 || _isOverheating == 1);
            
            // Oil and battery levels are fixed at 4 and 5 here, and at 6 or 0 when forced.
            _pressionHeatBatteryOthersHandler.OnOilLevel(4);
            
            _pressionHeatBatteryOthersHandler.OnBatteryLevel(5);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);

            // Forcing on passes 6 to both levels, forcing off passes 0.
            _pressionHeatBatteryOthersHandler.OnOilLevel(state ? 6 : 0);
            
            _pressionHeatBatteryOthersHandler.OnBatteryLevel(state ? 6 : 0);
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            
            // Key state -1 with the engine off resets the handler and forces every indicator off;
            // any other case ends with DisplayIndicators(false).
            if (KeyState == -1 && !IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.SetInitialValues();
                
                ForceDisplayIndicators(false);
            }
            else
            {
                if (IsEngineRunning)
                {
                    // The needles are refreshed directly because the Check methods act only on
                    // changed readings, and the value may not have changed while the engine was
                    // off.
                    OnMotorOilTem();

                    OnBrakePressure();
                }
                else
                {
                    _pressionHeatBatteryOthersHandler.SetInitialValues();
                }

                DisplayIndicators(false);
            }
        }
        
        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            
            base.Update();

            // Warnings are checked first, then the two needles, then the breakdown flags.
            CheckValues();
            
            CheckMotorOilTemperature();
            
            CheckBrakePressure();

            CheckBreakdowns();
        }
        
        private void CheckValues()
        {
            // Each block stores the new reading and applies it only when it differs from the
            // cache. A missing reading leaves the cache untouched.
            if (_telemetryService.TryGetValue(TelemetryId.BatteryFailure, out float newBatteryFailure))
            {
                if (_batteryFailure != newBatteryFailure)
                {
                    _batteryFailure = newBatteryFailure;

                    ApplyOnPanel(TelemetryId.BatteryFailure, _batteryFailure);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.OilFailure, out float newOilFailure))
            {
                if (_oilFailure != newOilFailure)
                {
                    _oilFailure = newOilFailure;
                    
                    ApplyOnPanel(TelemetryId.OilFailure, _oilFailure);
                }
            }
            
            if (_telemetryService.TryGetValue(TelemetryId.FuelFailure, out float newFuelFailure))
            {
                if (_fuelFailure != newFuelFailure)
                {
                    _fuelFailure = newFuelFailure;
                    
                    ApplyOnPanel(TelemetryId.FuelFailure, _fuelFailure);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.LowCooling, out float newLowCooling))
            {
                if (_lowCooling != newLowCooling)
                {
                    _lowCooling = newLowCooling;
                    
                    ApplyOnPanel(TelemetryId.LowCooling, _lowCooling);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.MotorPreheating, out float newMotorPreheating))
            {
                if (_motorPreheating != newMotorPreheating)
                {
                    _motorPreheating = newMotorPreheating;
                    
                    ApplyOnPanel(TelemetryId.MotorPreheating, _motorPreheating);
                }
            }

            // Polled only when the widget exists, matching the condition used in InitDict.
            if (_descriptor.MotorOilPressure.IsNotNull())
            {
                if (_telemetryService.TryGetValue(TelemetryId.MotorOilPressure, out float newMotorOilPressure))
                {
                    if (_motorOilPressure != newMotorOilPressure)
                    {
                        _motorOilPressure = newMotorOilPressure;

                        ApplyOnPanel(TelemetryId.MotorOilPressure, _motorOilPressure);
                    }
                }
            }
        }

        private void CheckMotorOilTemperature()
        {
            if (_telemetryService.TryGetValue(TelemetryId.MotorOilTem, out float newMotorOilTem))
            {
                if (_motorOilTem != newMotorOilTem)
                {
                    // The cache updates even when the needle is not moved, e.g. with the engine
                    // off.
                    _motorOilTem = newMotorOilTem;

                    OnMotorOilTem();
                }
            }
        }

        private void OnMotorOilTem()
        {
            // No pivot means this panel has no heat needle, so nothing is drawn.
            if (_descriptor.HeatNeedle.Pivot.IsNull())
            {
                return;
            }

            if (IsEngineRunning && KeyState >= 0)
            {
                // The needle value comes from NeedleValueFor for the telemetry id, not from the
                // cached field.
                _pressionHeatBatteryOthersHandler.SetHeatNeedle(NeedleValueFor(TelemetryId.MotorOilTem));
            }
        }

        private void CheckBrakePressure()
        {
            if (_telemetryService.TryGetValue(TelemetryId.BrakePressure, out float newBrakePressure))
            {
                if (_brakePressure != newBrakePressure)
                {
                    _brakePressure = newBrakePressure;

                    OnBrakePressure();
                }
            }
        }

        private void OnBrakePressure()
        {
            if (_descriptor.BarNeedle.Pivot.IsNull())
            {
                return;
            }

            if (IsEngineRunning && KeyState >= 0)
            {
                _pressionHeatBatteryOthersHandler.SetBarNeedle(NeedleValueFor(TelemetryId.BrakePressure));
            }
        }

        private void CheckBreakdowns()
        {
            // Overheating is read before engine failure, so the combined check for engine failure
            // sees this frame's overheating value.
            if (_telemetryService.TryGetValue(TelemetryId.Overheating, out float newOverheating))
            {
                if (_isOverheating != newOverheating)
                {
                    _isOverheating = newOverheating;

                    OnOverheating(_isOverheating == 1);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.EngineFailure, out float newEngineFailure))
            {
                if (_isEngineFailure != newEngineFailure)
                {
                    _isEngineFailure = newEngineFailure;

                    // Shown for either flag, e.g. engine failure 0 with overheating 1 passes true.
                    OnEngineFailure(_isEngineFailure == 1 || _isOverheating == 1);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.NoFuel, out float newNoFuel))
            {
                if (_isNoFuel != newNoFuel)
                {
                    _isNoFuel = newNoFuel;

                    OnNoFuel(_isNoFuel == 1);
                }
            }
        }

        private void OnEngineFailure(bool value)
        {
            // && binds tighter than ||, so this passes when the engine runs, or when it is off
            // with the key at 0. With key -1 and the engine off, the change is skipped while the
            // cache still records it, so it is not retried until the reading changes again.
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.UpdateEngineFailure(value);
            }
        }

        private void OnOverheating(bool value)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.UpdateOverheating(value);
            }
        }

        private void OnNoFuel(bool value)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.UpdateNoFuel(value);
            }
        }
    }
}
