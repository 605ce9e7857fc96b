/*
 * Counts frames and adds up their delta times in each Update. Once a second or more has built up,
 * it divides frames by time, resets both counts and raises OnFPSChanged. While recording, a
 * separate count gives the average at StopRecording and tracks the lowest single-frame and
 * interval rates.
 */
using System;
using UnityEngine;

namespace Tools
{
	/// <summary>
	/// Measures the frame rate over one second intervals, tells it to listeners and records it on demand:
	/// average, lowest interval (sustained) and lowest single frame rate.
	/// </summary>
	public class FPSWatcher : MonoBehaviour
	{
		const float INTERVAL = 1f;

		public event Action<float> OnFPSChanged;

		private float _intervalTime;
		private int _intervalFrames;

		private bool _recording;
		private float _recordedTime;
		private int _recordedFrames;
		private FPSRecord _record;

		public void StartRecording()
		{
			_recording = true;
			_recordedTime = 0f;
			_recordedFrames = 0;
			_record = new FPSRecord();
		}

		public FPSRecord StopRecording()
		{
			// A stop without a start returns a record that still holds -1 in each field.
			var record = _record ?? new FPSRecord();
			if (_recording && _recordedTime > 0f)
			{
				record.avgFps = _recordedFrames / _recordedTime;
			}
			_recording = false;
			_record = null;
			return record;
		}

		void Update()
		{
			float delta = Time.deltaTime;
			// Frames with no elapsed time are skipped, so 1f / delta never divides by zero.
			if (delta <= 0f)
			{
				return;
			}

			_intervalTime += delta;
			_intervalFrames++;

			if (_recording)
			{
				_recordedTime += delta;
				_recordedFrames++;
				float frameFps = 1f / delta;
				if (_record.minFps < 0f || frameFps < _record.minFps)
				{
					_record.minFps = frameFps;
				}
			}

			if (_intervalTime >= INTERVAL)
			{
				float fps = _intervalFrames / _intervalTime;
				_intervalTime = 0f;
				_intervalFrames = 0;

				if (_recording && (_record.lowFps < 0f || fps < _record.lowFps))
				{
					_record.lowFps = fps;
				}
				if (OnFPSChanged != null)
				{
					OnFPSChanged(fps);
				}
			}
		}
	}
}
