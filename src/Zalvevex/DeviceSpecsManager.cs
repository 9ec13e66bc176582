/*
 * Measures device capabilities and frame rate and reports them through AnalyticsManager. Awake
 * logs the OS version and a dictionary of bucketed specs: memory tiers, core count, frequency tier
 * and the multithreaded rendering flag. It then schedules ReportFPS to repeat every
 * _fpsSendInterval seconds. Update averages per-frame rates over windows of _fpsUpdateInterval
 * seconds and keeps the lowest and highest window average. ReportFPS sends those two values. They
 * are never reset, so each report covers the whole session so far.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex
{
    public class DeviceSpecsManager : Manager<DeviceSpecsManager>
    {

        protected Dictionary<string, object> _deviceSpecs;

        [SerializeField]
        protected float _fpsUpdateInterval = 0.5f;
        protected float _elapsedTime;
        protected float _accum;
        protected Int32 _frames;
        /// <summary>
        /// Starts at float.MaxValue so the first finished window always replaces it. Until then,
        /// ReportFPS sends MaxValue for min and 0 for max.
        /// </summary>
        protected float _minFps = float.MaxValue;
        protected float _maxFps;

        [SerializeField]
        protected float _fpsSendInterval = 10f;

        protected override void Awake()
        {
            base.Awake();

            _deviceSpecs = new Dictionary<string, object>();

            ReportDetailedInfo();
        }

        void Update()
        {
            // The window length is measured in scaled time, so with Time.timeScale at 0 the window
            // never closes and min and max stop changing.
            _elapsedTime += Time.deltaTime;
            // Adds the instantaneous rate of this frame, taken from unscaled time so slow motion
            // does not lower it.
            _accum += 1/Time.unscaledDeltaTime;
            ++_frames;

            if(_elapsedTime >= _fpsUpdateInterval)
            {
                // For example, 30 frames whose rates sum to 1800 give a window average of 60.
                float newFps = _accum/_frames;
                _elapsedTime = 0;

                _accum = 0;
                _frames = 0;

                _minFps = Mathf.Min(newFps, _minFps);
                _maxFps = Mathf.Max(newFps, _maxFps);
            }
        }

        protected void ReportDetailedInfo()
        {
            Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.OS_VERSION, "deviceSystem", SystemInfo.operatingSystem);

            _deviceSpecs["graphicsMemory"] = MemoryTier(SystemInfo.graphicsMemorySize);
            _deviceSpecs["systemMemory"] = MemoryTier(SystemInfo.systemMemorySize);
            _deviceSpecs["proccesorCount"] = ProcessorCount(SystemInfo.processorCount);
            _deviceSpecs["multiThreadRender"] = SystemInfo.graphicsMultiThreaded.ToString();
            _deviceSpecs["processorFrequency"] = ProcessorFrequency(SystemInfo.processorFrequency);

            Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.DEVICE_SPECS, _deviceSpecs);

            // The method is invoked by its string name, so renaming ReportFPS stops the reports
            // without a compile error.
            InvokeRepeating("ReportFPS", _fpsSendInterval, _fpsSendInterval);

        }

        protected void ReportFPS()
        {

            var dict = new Dictionary<string, object>();

            dict["min"] = _minFps;
            dict["max"] = _maxFps;

            Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.FPS, dict);
        }

        #region Format Device Specs

        /// <summary>
        /// Buckets a size given in megabytes, as SystemInfo reports it. For example, 3072 gives
        /// "&gt; 2048" and 300 gives " &lt;= 512", with its leading space. Every int falls in some
        /// branch, so "none" is never returned.
        /// </summary>
        protected string MemoryTier(Int32 memory)
        {
            string result = "none";

            if(memory <= 256)
            {
                result = "<256";
            }
            else if(memory > 256 && memory <= 512)
            {
                result =  " <= 512";
            }
            else if(memory > 512 && memory <= 1024)
            {
                result =  "<= 1024";
            }
            else if(memory > 1024 && memory <= 2048)
            {
                result =  "<= 2048";
            }
            else if(memory > 2048)
            {
                result =  "> 2048";
            }

            return result;
        }

        /// <summary>
        /// Counts of 1 to 4 map to their own digit and 5 or more collapse into "&gt;= 5". Zero or
        /// negative counts return "none".
        /// </summary>
        protected string ProcessorCount(Int32 cores)
        {
            string result = "none";

            if(cores == 1)
            {
                result = "1";
            }
            else if(cores == 2)
            {
                result = "2";
            }
            else if(cores == 3)
            {
                result = "3";
            }
            else if(cores == 4)
            {
                result = "4";
            }
            else if(cores >= 5)
            {
                result = ">= 5";
            }

            return result;
        }

        /// <summary>
        /// Buckets a frequency in MHz into 500 MHz steps. For example, 1800 gives "&lt;= 2000", and
        /// any value up to 1000, including 0, gives "&lt;= 1000".
        /// </summary>
        protected string ProcessorFrequency(Int32 freq)
        {
            string result = "none";

            if(freq <= 1000)
            {
                result = "<= 1000";
            }
            else if(freq > 1000 && freq <= 1500)
            {
                result = "<= 1500";
            }
            else if(freq > 1500 && freq <= 2000)
            {
                result = "<= 2000";
            }
            else if(freq > 2000 && freq <= 2500)
            {
                result = "<= 2500";
            }
            else if(freq > 2500)
            {
                result = "> 2500";
            }

            return result;
        }

        #endregion
    }
}
