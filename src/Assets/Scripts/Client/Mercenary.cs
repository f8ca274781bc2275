/*
 * Records, per account and per character slot, when a mercenary was last used in battle and
 * decides whether a 12-hour cooldown (43200 seconds) has passed. Log keeps a list of TimeStamp
 * entries. setTimeStamp writes a slot as a "day:hh:mm:ss" string, and checkTimeStamp parses that
 * string back and compares it with the current time. Both take the time as a four-int array
 * holding a day count, hours, minutes and seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Mercenary
{
	private static readonly int cooldownInSeconds = 43200;

	[System.Serializable]
	public class Log
	{
		public List<TimeStamp> battleTimeStamp;
		
		public Log()
		{
			battleTimeStamp = new List<TimeStamp>();
		}
		
		/// <summary>
		/// Returns true when the slot may be used again. An account with no entry passes, and so
		/// does a slot still holding the default stamp. Same day: 10:00:00 stored and 22:00:01 now
		/// gives 79201 - 36000 = 43201 &gt; 43200, so true. Next day: 20:00:00 stored leaves 86400
		/// - 72000 = 14400 seconds, and 08:00:01 now adds 28801 for 43201, also true. Any other day
		/// gap falls through to the next matching entry or to the final true.
		/// </summary>
		public bool checkTimeStamp(long accountID, int chaIndex, int[] timeNow)
		{
			for (int i = 0; i < battleTimeStamp.Count; i++)
			{
				if (battleTimeStamp[i].accountID == accountID)
				{
					if (!battleTimeStamp[i].characterTimeStamp[chaIndex].StartsWith("00"))
					{
						int[] timePrev = new int[4];
						// Expects exactly the four colon-separated numbers that formatTimeStamp
						// writes; a non-numeric part makes Convert.ToInt32 throw.
						string[] timeText = battleTimeStamp[i].characterTimeStamp[chaIndex].Split(':');
						timePrev[0] = System.Convert.ToInt32(timeText[0]);
						timePrev[1] = System.Convert.ToInt32(timeText[1]);
						timePrev[2] = System.Convert.ToInt32(timeText[2]);
						timePrev[3] = System.Convert.ToInt32(timeText[3]);
						
						int dayDifference = timeNow[0] - timePrev[0];
                        if (dayDifference == 0)
                        {
                            int timeNowS = timeNow[1] * 3600 + timeNow[2] * 60 + timeNow[3];
                            int timePrevS = timePrev[1] * 3600 + timePrev[2] * 60 + timePrev[3];
                            return (timeNowS - timePrevS > cooldownInSeconds);
                        }
                        else if (dayDifference == 1)
                        {
                            int timeNowS = timeNow[1] * 3600 + timeNow[2] * 60 + timeNow[3];
                            int timePrevS = 86400 - (timePrev[1] * 3600 + timePrev[2] * 60 + timePrev[3]);
                            return (timeNowS + timePrevS > cooldownInSeconds);
                        }
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Overwrites this slot in every entry for the account. When no entry exists, it appends a
		/// new one whose other 31 slots stay default. chaIndex must lie within 0–31.
		/// </summary>
		public void setTimeStamp(long accountID, int chaIndex, int[] timeStamp)
		{
			bool updated = false;
			for (int i = 0; i < battleTimeStamp.Count; i++)
			{
				if (battleTimeStamp[i].accountID == accountID)
				{
					battleTimeStamp[i].characterTimeStamp[chaIndex] = formatTimeStamp(timeStamp);
					updated = true;
				}
			}
			if (!updated)
			{
				TimeStamp newTimeStamp = new TimeStamp();
				newTimeStamp.accountID = accountID;
				newTimeStamp.characterTimeStamp[chaIndex] = formatTimeStamp(timeStamp);
				battleTimeStamp.Add(newTimeStamp);
			}
		}

		/// <summary>
		/// A null or short array becomes the default stamp, which checkTimeStamp treats as unset.
		/// </summary>
		private static string formatTimeStamp(int[] timeStamp)
		{
			if (timeStamp == null || timeStamp.Length < 4)
				return "00000000:00:00:00";
			return string.Format("{0:00000000}:{1:00}:{2:00}:{3:00}", timeStamp[0], timeStamp[1], timeStamp[2], timeStamp[3]);
		}
	}
	
	[System.Serializable]
	public class TimeStamp
	{
		public long accountID;
		public string[] characterTimeStamp;
		
		public TimeStamp()
		{
			characterTimeStamp = new string[32]
			{
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00",
				"00000000:00:00:00"
			};
		}
	}
}
