/*
 * Keeps the device clock's offset from server time in static fields and uses it to compute
 * server-aligned current times, day and week boundaries, countdowns and ISO 8601 strings for the
 * server. Set should run first: it parses a server timestamp, stores the offset in timeDiff, and
 * uses SetUtcTime to check whether the UTC offset moved by 60 seconds or more since the previous
 * call. Instance methods then shift DateTime.Now by timeDiff. Day boundaries use a static start
 * hour that IsNewDay and IsNewDayConsecutive overwrite. Until Set succeeds the offset is zero, so
 * results follow the device clock.
 */
using System;
using TabTale.CityGirl;


namespace TabTale.CityGirl
{
	public class ServerTimeService
	{
		
			private DateTime 				_serverTimeNewDate;
			
			/// <summary>
			/// Largest change, in seconds, between successive UTC offsets that SetUtcTime still
			/// accepts.
			/// </summary>
			public const float 				Threshold					= 60f;
			/// <summary>
			/// Device local time minus the last parsed server time; instance methods subtract it
			/// from DateTime.Now to get server-aligned time.
			/// </summary>
			public static TimeSpan			timeDiff;
	
			private static DateTime 		_serverTime;
  
			/// <summary>
			/// Hour at which a day starts for GetDateStart; it is static, so one caller's
			/// DayStartHour affects every instance.
			/// </summary>
			private static int    			_newDayHour 				= 6;
			private static bool   			_isTimeSet 					= false;
     
    		public static TimeSpan 			utcTimeDiff 				= TimeSpan.Zero;
    		/// <summary>
    		/// UTC offset recorded by the previous SetUtcTime call, which the next call compares
    		/// against.
    		/// </summary>
    		private static TimeSpan 		_originalTimeDiff 			= TimeSpan.Zero;

	        public static string 			lastServerTimeStr			= null;

            /// <summary>
            /// Returns -1 on the first call. After that it returns the absolute seconds between
            /// this string and the previous one, both truncated to whole seconds; a previous value
            /// ending :00 and a new one ending :45 give 45. Either way it then remembers this
            /// string.
            /// </summary>
            public static float UpdateServerTimeStr(string serverTimeStr)
			{
				
				float dT = -1f;
				if (lastServerTimeStr == null)
				{
					dT = -1f;
				}
				else
				{
					dT = (float)System.Math.Abs (TimeDiff(serverTimeStr, lastServerTimeStr).TotalSeconds);
				}

				lastServerTimeStr = serverTimeStr;
				return dT;
			}
			

			/// <summary>
			/// If parsing or anything else throws, the error is logged and true is returned, so the
			/// caller sees no drift; a failed Parse leaves timeDiff and _serverTime at their
			/// earlier values.
			/// </summary>
			public static bool Set (string serverTimeStr)
			{
		        bool ok = false;

				try
				{
				    _serverTime = DateTime.Parse(serverTimeStr);
					
					// The device side is cut to whole seconds before the offset is taken.
					DateTime dateNow = TruncateMillisecs(DateTime.Now); 
					timeDiff = dateNow - _serverTime;
					
					ok = SetUtcTime();

				}
			    catch (Exception e)
				{

				    Logger.LogError("ServerTimeService", "Exception was caught: " + e.StackTrace);

				    ok = true;
				}
		        
		        return ok;
			}
			
			

		    /// <summary>
		    /// The first call only records a baseline, so the change is zero and it returns true.
		    /// Later calls compare with the previous call's offset, not the first one: a previous
		    /// offset of 10 s and a current one of 75 s differ by 65 s, which is not below 60, so
		    /// the result is false. The stored offset is replaced in both cases.
		    /// </summary>
		    public static bool SetUtcTime()
		    {
		        utcTimeDiff = DateTime.UtcNow - _serverTime.ToUniversalTime();

		        if (!_isTimeSet)
		        {
		            _originalTimeDiff = utcTimeDiff;
		            _isTimeSet = true;
		        }

                double diffDiff = Math.Abs(_originalTimeDiff.Subtract(utcTimeDiff).TotalSeconds);

		        bool ok = diffDiff < Threshold;

		        _originalTimeDiff = utcTimeDiff;

		        return ok;
		    }
		
			public static DateTime TruncateMillisecs(DateTime time) 
			{
				return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second); 
			}
		
			public static DateTime TruncateTime(DateTime time) 
			{
				return new DateTime(time.Year, time.Month, time.Day, 12, 0, 0); 
			}		
	
    	    public bool IsNewDay(string lastStoredDay, int DayStartHour)
	        {
	        DateTime lastStoredDateTime = DateTime.Parse(lastStoredDay);

            DateTime today = this.GetLocalTime();
	        DateTime todayStart = this.GetDateStart(today);

             
            // todayStart above was built with the start hour in effect before this call;
            // DayStartHour is stored only now, so it governs the Hour check below and later
            // GetDateStart calls.
            _newDayHour = DayStartHour;
            
            TimeSpan diff = todayStart.Subtract(lastStoredDateTime);
        
            // Days counts whole days and truncates, so 1 day 23 hours counts as 1.
            if(diff.Days > 1)
                return true;
	   
	   		// Exactly one whole day counts only once the current hour is past the start hour;
	   		// during the start hour itself the result is false.
	   		if (diff.Days == 1 && today.Hour > _newDayHour)
                return true;
            
            return false;
        }


        /// <summary>
        /// True only when exactly one whole day separates the stored time from today's start; zero
        /// days, or two or more, give false.
        /// </summary>
        public bool IsNewDayConsecutive(string lastStoredDay, int DayStartHour)
        {
            DateTime lastStoredDateTime = DateTime.Parse(lastStoredDay);

            DateTime today = this.GetLocalTime();
            DateTime todayStart = this.GetDateStart(today);
            
            _newDayHour = DayStartHour;

            TimeSpan diff = todayStart.Subtract(lastStoredDateTime);
            
            if (diff.Days == 1)
                return true;

            return false;
        }

		/// <summary>
		/// GetDateStart returns an unspecified-kind value, which ToUniversalTime treats as
		/// device-local. The "o" format then ends in Z, and the all-zero seven-digit fraction is
		/// removed.
		/// </summary>
		public string GetTodayStart()
		{
			DateTime startDate = GetDateStart(GetLocalTime());    
            return startDate.ToUniversalTime().ToString("o").Replace(".0000000", string.Empty);
		}

		public string GetYesterdayStart()
		{
			DateTime today = GetLocalTime();
			DateTime startDate = GetDateStart(today.AddDays(-1));
			return startDate.ToUniversalTime().ToString("o").Replace(".0000000", string.Empty);
		}
		
		/// <summary>
		/// Goes back from today's start, taken in UTC, to the preceding Sunday, because Sunday is 0
		/// in DayOfWeek. A Wednesday moves back 3 days and a Sunday stays. The weekday is that of
		/// the UTC value.
		/// </summary>
		public string GetWeekStart()
		{
														
			DateTime weekStart = GetDateStart(GetLocalTime()).ToUniversalTime();
			
			DayOfWeek weekDay = weekStart.DayOfWeek;
		    
		    int diff = (0 - (int) weekDay); 
		    if ( diff < 0 ) 
		        weekStart = weekStart.AddDays(diff);

		    return weekStart.ToString ("o").Replace (".0000000", string.Empty);				

		} 
		
		public DateTime GetDateStart(DateTime date)
		{		
		    
            return new DateTime(date.Year, date.Month, date.Day, _newDayHour, 0, 0);    
		}

        public string DateToString(DateTime date)
        {
            return date.ToUniversalTime().ToString("o").Replace(".0000000", string.Empty);
        }
		public string GetAsServerString()
		{
			DateTime localTime = GetLocalTime ();
			return localTime.ToUniversalTime().ToString("o").Replace(".0000000", string.Empty);
		}

		/// <summary>
		/// Example: a device 90 s ahead of the server gives a timeDiff of 90 s, so 90 s are
		/// subtracted before the milliseconds are dropped.
		/// </summary>
		public DateTime GetLocalTime()
		{		
			return TruncateMillisecs (DateTime.Now.Subtract(timeDiff));
		}

		public DateTime GetLocalTimeNoTruncate()
		{		
			return DateTime.Now.Subtract(timeDiff);
		}

		public string GetLocalTimeShort()
		{
			DateTime todayLocal = DateTime.Now;
			return todayLocal.Subtract(timeDiff).ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// Only parses the string and truncates it to whole seconds; timeDiff is not applied.
		/// </summary>
		public static DateTime ToLocal(string serverTime)
		{
			DateTime dt =  TruncateMillisecs (DateTime.Parse (serverTime));
			return dt;
		}

		public string ToServerString(DateTime localTime)
		{
			return localTime.ToUniversalTime().ToString("o").Replace(".0000000", string.Empty);
		}

        /// <summary>
        /// Reverses the shift made by GetLocalTime by adding timeDiff back.
        /// </summary>
        public DateTime LocalToDeviceTime(DateTime localTime)
        {
            return (localTime.Add(timeDiff));
        }

		public bool IsTimeUp(string serverTime)
		{
			return IsTimeUp (ToLocal (serverTime)); 
		}

		/// <summary>
		/// Equal times count as up.
		/// </summary>
		public bool IsTimeUp(DateTime localTime) 
		{
			return GetLocalTime().CompareTo(localTime) >= 0;
		}

		public bool IsTimeExpired(string serverTime, int days)
		{
			return IsTimeExpired (ToLocal (serverTime), days); 
		}
		
		public bool IsTimeExpired(DateTime localTime, int days) 
		{
			return GetLocalTime().CompareTo(localTime.AddDays(days)) >= 0;
		}
	
        public static TimeSpan TimeDiff(string serverStartTime, string serverEndTime)
		{
			return TimeDiff(ToLocal(serverStartTime), ToLocal(serverEndTime));
		}

		public static TimeSpan TimeDiff(DateTime localStartTime, DateTime localEndTime)
		{
			return localEndTime.Subtract(localStartTime);
		}

		public TimeSpan TimeLeft(string serverEndTime)
		{
			return TimeLeft (ToLocal (serverEndTime));
		}

		/// <summary>
		/// Clamps to zero once the end has passed, so callers never get a negative span.
		/// </summary>
		public TimeSpan TimeLeft(DateTime localEndTime)
		{
			DateTime localNow = GetLocalTime ();
			if (localNow.CompareTo (localEndTime) > 0)
			{
				return new TimeSpan(0); 
			}

			return localEndTime.Subtract(localNow);
		}

		public string GetStartTime(string serverTime, int hoursToStartTime)
		{
			DateTime localTime = ToLocal(serverTime);
			
			localTime = localTime.AddHours(-hoursToStartTime);

			return ToServerString(localTime);  
		} 
		
		public string GetDateName(string serverTime) 
		{
			try
			{
                DateTime serverDate = ToLocal(serverTime);

				DateTime today = ToLocal(GetTodayStart ());
                DateTime yesterday = ToLocal(GetYesterdayStart ());
				
                // Today's and yesterday's starts go through the same string round-trip and ToLocal
                // parse as serverDate.
                if (serverDate >= today)
                {
                    return "today";
                }
                else if (serverDate > yesterday)
                {
                    return "yesterday";
                }
                else
                {
                    return ("on " + serverDate.ToShortDateString());
                }

            }

            catch (Exception e)
			{
				Logger.LogError("GetDateName exception: " + e.StackTrace);
                return "0";
			}
		}

		/// <summary>
		/// Precision picks the unit for time, and any other value falls back to hours. Fractions
		/// are kept, so 1.5 with Hour adds 90 minutes.
		/// </summary>
		public DateTime GetTimeFromDate(DateTime date, float time, TabTale.CityGirl.DateTimePrecision precision)
		{
			switch (precision)
			{
			    case DateTimePrecision.Day:
                    return date.AddDays(time);
				case DateTimePrecision.Hour:
				    return date.AddHours(time);
				case DateTimePrecision.Minute:
				    return date.AddMinutes(time);
				case DateTimePrecision.Second:
                    return date.AddSeconds(time);
                default:
				    return date.AddHours(time);
			}
		}
		
        public string GetTimeFromNowAsString(float additionalTime, TabTale.CityGirl.DateTimePrecision precision)         
        {
            return ToServerString (GetTimeFromDate (GetLocalTime(), additionalTime, precision));
        }
            
        public string GetTimeFromDateAsString(DateTime date, float additionalTime, TabTale.CityGirl.DateTimePrecision precision)         
        {
            return ToServerString (GetTimeFromDate (date, additionalTime, precision));
        }

	}
}
