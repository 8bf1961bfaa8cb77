/*
 * Draws the speed limiter and cruise control indicators: two images, each with a speed text.
 * Callers push status, mode, target speed and the over-limit flag through setters, then call
 * SetControlDevice to redraw. Preselected status blinks the current mode's image in a coroutine
 * until a Stop method clears its flag. Active status shows the image and the target speed, and any
 * other status hides both modes. Visibility is set through colour alpha, not object activation.
 * SetScale must run before any SetKilometer call, since it supplies the monospace width used in
 * every speed text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class OnBoardTechnology
    {
        private HDES_TP_OnboardTechnology _descriptor;
        
        protected ICoroutineService _coroutineService;

        /// <summary>
        /// Monospace width read once from the limiter text and reused in each formatted speed.
        /// </summary>
        private string _emScale;
        
        private SpeedControlDevice.Mode _currentMode;

        private SpeedControlDevice.Status _currentStatus;

        /// <summary>
        /// Seconds between toggles, so one visible-plus-hidden cycle takes 0.6 s.
        /// </summary>
        private const float BLINK_RATE = 0.3f;       

        /// <summary>
        /// True while a blink coroutine runs; it stops a second coroutine from starting and keeps
        /// the loop going.
        /// </summary>
        private bool _isPreselectedSpeedLimiter;
        
        private bool _isPreselectedCruiseControl;

        private bool _isExceedSpeedLimit;

        private float _targetSpeedInKmH;

        /// <summary>
        /// Handles returned by StartCoroutine, needed by the Stop methods.
        /// </summary>
        private IEnumerator<float> limiterCoroutine;

        private IEnumerator<float> cruiseControlCoroutine;
        
        public OnBoardTechnology(HDES_TP_OnboardTechnology descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        public void SetScale(AbstractHComponentDescriptor.UnitsDisplay unitsDisplay)
        {
            _emScale = GetEmScale(unitsDisplay);
        }

        public void SetSpeedControlDevice(SpeedControlDevice.Status currentStatus, SpeedControlDevice.Mode currentMode)
        {
            _currentStatus = currentStatus;
            
            _currentMode = currentMode;
        }

        public void SetExceedingSpeedLimit(bool value)
        {
            _isExceedSpeedLimit = value;
        }
        
        public void SetTargetSpeedInKmH(float value)
        {
            _targetSpeedInKmH = value;
        }

        public void SetControlDevice(bool isEngineRunning, bool startPositionKey)
        {
            // Both operands are bools, so the non-short-circuit | gives the same result as ||.
            if (isEngineRunning | startPositionKey)
            {
                if (_currentStatus == SpeedControlDevice.Status.Preselected)
                {
                    // Speeds are zeroed, which hides their texts, since the preselected state
                    // shows no number.
                    SetKilometer(_descriptor.LimiterSpeed, 0);

                    SetKilometer(_descriptor.CruiseControlSpeed, 0);

                    OnSpeedControlDevicePreselected();
                }
                else
                {
                    // Everything is cleared first, so switching modes leaves no image or speed
                    // from the other mode.
                    ShutOffControlDevice();
                    
                    if (_currentStatus == SpeedControlDevice.Status.Active)
                    {
                        OnSpeedControlDeviceActive();
                    }
                }
            }
            else
            {
                ShutOffControlDevice();
            }
        }

        private void OnSpeedControlDevicePreselected()
        {
            if (_currentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                StopCruiseControl();

                // Resets the limiter to white, which also makes it opaque until the blink
                // coroutine hides it.
                SetWarningColor(_descriptor.LimiterImage, false);

                if (!_isPreselectedSpeedLimiter)
                {
                    // An already blinking limiter is left running rather than restarted.
                    limiterCoroutine = _coroutineService.StartCoroutine(this, PreselectSpeedLimiter(BLINK_RATE));
                }
            }
            else if (_currentMode == SpeedControlDevice.Mode.CruiseControl)
            {
                StopSpeedLimiter();

                if (!_isPreselectedCruiseControl)
                {
                    cruiseControlCoroutine = _coroutineService.StartCoroutine(this, PreselectCruiseSpeed(BLINK_RATE));
                }

            }
        }
        
        private void OnSpeedControlDeviceActive()
        {
            if (_currentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                // Red while exceeding the limit, white otherwise.
                SetWarningColor(_descriptor.LimiterImage, _isExceedSpeedLimit);
                
                SetActive(_descriptor.LimiterImage, true);
                
                // The target speed is truncated in the text, and a value of 0 hides it.
                SetKilometer(_descriptor.LimiterSpeed, _targetSpeedInKmH);
            }
            else if (_currentMode == SpeedControlDevice.Mode.CruiseControl)
            {
                SetActive(_descriptor.CruiseControlImage, true);
                
                SetKilometer(_descriptor.CruiseControlSpeed, _targetSpeedInKmH);
            }
        }

        private IEnumerator<float> PreselectSpeedLimiter(float blinkRate)
        {
            bool lastStatus = false;

            _isPreselectedSpeedLimiter = true;

            // Starts hidden; the first loop pass then shows it, so the image is visible on
            // even-numbered ticks.
            SetActive(_descriptor.LimiterImage, false);
            
            while (_isPreselectedSpeedLimiter)
            {
                lastStatus = !lastStatus;
                
                SetActive(_descriptor.LimiterImage, lastStatus);
                
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }
            
            // Runs only if the flag clears while the coroutine is still scheduled.
            SetActive(_descriptor.LimiterImage, false);
        }

        private IEnumerator<float> PreselectCruiseSpeed(float blinkRate)
        {
            bool lastStatus = false;

            _isPreselectedCruiseControl = true;
            
            SetActive(_descriptor.CruiseControlImage, false);
            
            while (_isPreselectedCruiseControl)
            {
                lastStatus = !lastStatus;
                
                SetActive(_descriptor.CruiseControlImage, lastStatus);
                
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }
            
            SetActive(_descriptor.CruiseControlImage, false);
        } 

        private void ShutOffControlDevice()
        {
            StopSpeedLimiter();
            
            StopCruiseControl();
        }

        private void StopCruiseControl()
        {
            if (ObjectUtil.IsNotNull(cruiseControlCoroutine))
            {
                _coroutineService.StopCoroutine(this, cruiseControlCoroutine);
            }

            _isPreselectedCruiseControl = false;
                
            SetActive(_descriptor.CruiseControlImage, false);

            SetKilometer(_descriptor.CruiseControlSpeed, 0);
        }

        private void StopSpeedLimiter()
        {
            if (ObjectUtil.IsNotNull(limiterCoroutine))
            {
                _coroutineService.StopCoroutine(this, limiterCoroutine);
            }

            _isPreselectedSpeedLimiter = false;

            // Must come before SetActive, because Color.white and Color.red have alpha 1 and would
            // otherwise leave the image visible.
            SetWarningColor(_descriptor.LimiterImage, false);
            
            SetActive(_descriptor.LimiterImage, false);

            SetKilometer(_descriptor.LimiterSpeed, 0);
        }
        
        /// <summary>
        /// Requires both markers in the text. For example, "&lt;mspace=0.6em&gt;0&lt;/mspace&gt;"
        /// gives start 8 and finish 11, so the result is "0.6".
        /// </summary>
        private string GetEmScale(AbstractHComponentDescriptor.UnitsDisplay unitsDisplay)
        {
            string valueText = unitsDisplay.ValueText.text;
			
            int start = valueText.IndexOf("<mspace=") + "<mspace=".Length;
				
            int finish = valueText.LastIndexOf("em>");
				
            return valueText.Substring(start, finish - start);
        }
        
        public void SetWarningColor(Image image, bool on)
        {
            if (on)
            {
                image.color = Color.red;
            }
            else
            {
                image.color = Color.white;
            }
        }
        
        private void SetKilometer(AbstractHComponentDescriptor.UnitsDisplay unitsDisplay, float kilometer)
        {
            if (unitsDisplay.UnitsText != null)
            {
                // A speed of 0 or less hides both texts, though the value text is still rewritten.
                SetActive(unitsDisplay.UnitsText, kilometer > 0);
            }

            if (unitsDisplay.ValueText != null)
            {
                SetActive(unitsDisplay.ValueText, kilometer > 0);
            }
            
            // For example, 87.9 with width 0.6 becomes "<mspace=0.6em>87</mspace>".
            unitsDisplay.ValueText.text = string.Format("<mspace={0}em>{1}</mspace>", _emScale, (int)kilometer);
        }
        
        public void SetActive(Graphic graphic, bool set)
        {
            Color c = graphic.color;

            // Only alpha changes, so a red or white warning colour survives hiding and showing.
            c.a = set ? 1.0f : 0.0f;

            graphic.color = c;
        }
    }
}
