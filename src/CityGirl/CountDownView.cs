/*
 * Counts down to a server due date and writes the remaining time to a text field on every frame
 * while counting. StartTimer stores the due date and an optional start date, and Update then calls
 * UpdateUI each frame. Once the server time service reports the due date as reached, the fill is
 * set to full, the ready string is shown, counting stops and OnTimerEndEvent fires. Subclasses can
 * override GetSetDate, UpdateFillAmount and the text hooks, and every shown text is also raised
 * through OnTextUpdatedEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
public class CountDownView : GameView
{
	public string timeFormat = "{0:D2}:{1:D2}:{2:D2}";
	public string timeUpString = string.Empty;
    public Text uiDefaultText;

	/// <summary>
	/// Both events start with an empty handler, so they can be raised without a null check.
	/// </summary>
	public event Action OnTimerEndEvent = () => { };
    public event Action<string> OnTextUpdatedEvent = (string s) => {};

	private bool _isCounting;
    protected string _setDate;
    protected string _dueDate;

    [Inject]
    public ServerTimeService serverTime { get; set; }
    
    [Inject]
    public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }

    /// <summary>
    /// The base version returns null, and UpdateUI skips the fill update when the start date is
    /// null.
    /// </summary>
    protected virtual string GetSetDate(string dueDate)
    {
        return null;
    }

    public virtual void StartTimer(string dueServerDate, string serverSetDate = null)
    {
        if (serverSetDate == null)
        {
            _setDate = GetSetDate(dueServerDate);
        }
        else
        {
            _setDate = serverSetDate;
        }
        
		_dueDate = dueServerDate;
		_isCounting = true;
	}

	public virtual void StopTimer()
	{
		_isCounting = false;
	}

	private void Update()
	{
		if (_isCounting)
		{
			UpdateUI();
		}
	}

    protected virtual void UpdateFillAmount(float amount)
    {
        
    }

	protected virtual void UpdateText(string text)
	{
        if (uiDefaultText != null)
        {
		    uiDefaultText.text = text;
        }
		OnTextUpdatedEvent (text);
	}

	protected virtual string GetReadyString()
	{
        if (!timeUpString.IsNullOrEmpty())
        {
            return timeUpString;
        }
        
        var remainingTime = serverTime.TimeLeft(_dueDate);
		return GetFormattedTime(remainingTime);
	}

	private void UpdateUI()
	{
        if (_dueDate == null)
        {
            UpdateText("Loading...");
            return;
        }

		if (serverTime.IsTimeUp(_dueDate))
		{
            UpdateFillAmount(1f);
            UpdateText(GetReadyString());
			_isCounting = false;
			OnTimerEndEvent ();
		}
		else
		{
			var remainingTime = serverTime.TimeLeft(_dueDate);
			var txt = GetFormattedTime(remainingTime);
            UpdateText(txt);
            
            if (_setDate != null)
            {
                var timeTotal = ServerTimeService.TimeDiff(_setDate, _dueDate);
                // The fill is the elapsed share of the whole span. With 10 minutes in total and 4
                // left, 1 - 4/10 gives 0.6. It is clamped at zero when more time remains than the
                // span holds.
                var fill = 1f - remainingTime.Ticks * 1f / timeTotal.Ticks;
                if (fill < 0f) fill = 0f;
                UpdateFillAmount(fill);
            }
		}
	}

	public virtual string GetFormattedTime(TimeSpan time)
	{
		// TotalHours is used rather than Hours, so a span of 1 day and 2 hours prints 26 in the
		// hours field of the default format.
		int h = (int)time.TotalHours;
		string txt = string.Format(timeFormat, h, time.Minutes, time.Seconds);
		return txt;
	}
    
    public TimeSpan GetRemainingTime()
    {
        return serverTime.TimeLeft(_dueDate);
    }
}
}
