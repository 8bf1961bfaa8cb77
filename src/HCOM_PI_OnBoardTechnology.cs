/*
 * Shows the speed limiter and cruise control state on the HUD. InitializeComponent builds an
 * OnBoardTechnology helper and sets Initialized last, and Update does nothing until then. Each
 * Update then polls telemetry for mode, status, target speed and the over-limit flag. Each is
 * compared with a cached copy, and only a change is pushed into the helper before asking it to
 * redraw through SetControlDevice. The second argument of SetControlDevice is true only on the
 * ignition path where the key state is 0 with the engine off, so the indicators can show while the
 * engine is stopped.
 */
using DG.Tweening;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_OnBoardTechnology : GenericPanelHandlerPI
    {
        /// <summary>
        /// Cast from the descriptor passed to InitializeComponent; it also supplies the
        /// LimiterSpeed text the helper reads its em width from.
        /// </summary>
        private HDES_TP_OnboardTechnology _descriptor;

        private OnBoardTechnology _onBoardTechnology;
        
        /// <summary>
        /// Last target speed sent to the helper; CheckValues compares telemetry against it so an
        /// unchanged speed causes no redraw.
        /// </summary>
        private float _targetSpeedInKmH;

        private bool _isTryingMoveFasterThanSpeedLimit;
        
        /// <summary>
        /// Cached status and mode, compared as ints against the float telemetry readings; both
        /// start at the enum default.
        /// </summary>
        private SpeedControlDevice.Status _currentStatus;

        private SpeedControlDevice.Mode _currentMode;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_OnboardTechnology) descriptor;

            _onBoardTechnology = new OnBoardTechnology(_descriptor, coroutineService);

            _onBoardTechnology.SetScale(_descriptor.LimiterSpeed);
            
            base.InitializeComponent(screen, descriptor);
            
            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            // Falls back to 0 when telemetry has no target speed yet.
            OnTargetSpeedInKmH(GetValue(TelemetryId.TargetSpeedInKmH, 0f));
            
            // Resets only the helper's copy of status and mode; the cached fields used by
            // CheckValues keep their values.
            _onBoardTechnology.SetSpeedControlDevice(SpeedControlDevice.Status.Deactive, SpeedControlDevice.Mode.None);
            
            SetActive(_descriptor.TempomatArtImage, false);
            
            base.SetInitialValues();
        }

        private void OnSpeedControlDeviceChanged()
        {
            _onBoardTechnology.SetSpeedControlDevice(_currentStatus, _currentMode);
            
            // Passing false for the key flag means the helper hides everything unless the engine
            // is running.
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            
            // Re-reads the target speed, keeping the last known one as fallback, and redraws. When
            // the engine has just stopped and the key is not at 0, the redraw clears both
            // indicators.
            OnTargetSpeedInKmH(GetValue(TelemetryId.TargetSpeedInKmH, _targetSpeedInKmH));
        }

        protected override void OnIgnitionKey(int keyState)
        {
            base.OnIgnitionKey(keyState);

            // Key state 0 with the engine off is the one case where the helper is told to draw
            // even though the engine is stopped.
            if (KeyState == 0 && !IsEngineRunning)
            {
                var currentTargetSpeed = GetValue(TelemetryId.TargetSpeedInKmH, _targetSpeedInKmH);
                
                _onBoardTechnology.SetTargetSpeedInKmH(currentTargetSpeed);
            
                _targetSpeedInKmH = currentTargetSpeed;
                
                _onBoardTechnology.SetControlDevice(IsEngineRunning, true);
            }
        }
        
        private void OnTargetSpeedInKmH(float data)
        {
            _onBoardTechnology.SetTargetSpeedInKmH(data);
            
            _targetSpeedInKmH = data;

            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }
        
        private void OnTryingMoveFasterThanSpeedLimit(bool data)
        {
            _onBoardTechnology.SetExceedingSpeedLimit(data);
            
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        private void CheckValues()
        {
            if (_telemetryService.TryGetValue(TelemetryId.SpeedControlDeviceMode, out float newSpeedControlDeviceMode))
            {
                // Telemetry delivers the enum as a float, e.g. cached mode 1 against a reading of
                // 2f differs, so the mode becomes (Mode)2 and the helper is updated.
                if ((int)_currentMode != newSpeedControlDeviceMode)
                {
                    _currentMode = (SpeedControlDevice.Mode)newSpeedControlDeviceMode;
                    
                    OnSpeedControlDeviceChanged();
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.SpeedControlDeviceStatus, out float newSpeedControlDeviceStatus))
            {
                if ((int)_currentStatus != newSpeedControlDeviceStatus)
                {
                    _currentStatus = (SpeedControlDevice.Status)newSpeedControlDeviceStatus;
                    
                    OnSpeedControlDeviceChanged();
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.TargetSpeedInKmH, out float targetSpeedInKmH))
            {
                if (_targetSpeedInKmH != targetSpeedInKmH)
                {
                    OnTargetSpeedInKmH(targetSpeedInKmH);
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.IsTriyingMoveFasterThanSpeedLimit, out float newExceedSpeedLimit))
            {
                // Any nonzero reading counts as exceeding the limit, e.g. 0.5f is treated as true.
                var exceedSpeedLimit = newExceedSpeedLimit != 0;
                
                if (_isTryingMoveFasterThanSpeedLimit != exceedSpeedLimit)
                {
                    _isTryingMoveFasterThanSpeedLimit = exceedSpeedLimit;
                    
                    OnTryingMoveFasterThanSpeedLimit(exceedSpeedLimit);
                }
            }
        }
        
        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            
            base.Update();

            // Runs after base.Update on each frame once initialized.
            CheckValues();
        }
    }
}
