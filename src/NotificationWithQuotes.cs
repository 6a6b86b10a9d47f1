/*
 * A lazily created singleton component that schedules notifications on given weekdays at a given
 * hour and minute. The public static methods go through Instance, which builds the GameObject on
 * first use. The string overload turns the day list into DayOfWeek values with SetDays before
 * delegating.
 */
using System;
using UnityEngine;
using BRANODEX.Utils;


public partial class NotificationWithQuotes : MonoBehaviour
{
	private static NotificationWithQuotes instance = null;
	
	private static NotificationWithQuotes Instance
	{
		get{
			if (instance == null) {
				
				// The object is parented under an existing PluginManager so it shares that
				// object's lifetime. Without one it stays at the root and is kept across scene
				// loads.
				GameObject go = new GameObject("NotificationWithQuotes");
				instance = go.AddComponent<NotificationWithQuotes> ();
				
				PluginManager plugMan = FindObjectOfType(typeof(PluginManager)) as PluginManager;
				if (plugMan!=null)
					go.transform.parent=plugMan.transform;
				else
					DontDestroyOnLoad(go);
			}
			
			return instance;
		}
	}
	
	public static void ClearNotifications()
	{
		
	}
	
	public static void SetLocalNotifWithDifferentText(string days, int hours, int minutes){
		SetLocalNotifWithDifferentText(SetDays(days), hours, minutes);
	}
	
	public static void SetLocalNotifWithDifferentText (DayOfWeek[] days, int hours, int minutes)
	{
		Instance.setLocalNotifWithDifferentText(days,hours,minutes);
	}
	
	private void setLocalNotifWithDifferentText(DayOfWeek[] days, int hours, int minutes)
	{
			
	}
	
	/// <summary>
	/// Only exact lowercase three-letter names match, so "Mon" or "monday" fail. On failure the out
	/// value is set to Friday, which means callers must check the returned bool.
	/// </summary>
	private static bool TryStringToDayOfWeek(string day, out DayOfWeek dayOfWeek){
		if(day=="mon"){
			dayOfWeek=DayOfWeek.Monday;
			return true;
		}
		if(day=="tue"){
			dayOfWeek=DayOfWeek.Tuesday;
			return true;
		}
		if(day=="wed"){
			dayOfWeek=DayOfWeek.Wednesday;
			return true;
		}
		if(day=="thu"){
			dayOfWeek=DayOfWeek.Thursday;
			return true;
		}
		if(day=="fri"){
			dayOfWeek=DayOfWeek.Friday;
			return true;
		}
		if(day=="sat"){
			dayOfWeek=DayOfWeek.Saturday;
			return true;
		}
		if(day=="sun"){
			dayOfWeek=DayOfWeek.Sunday;
			return true;
		}
		
		dayOfWeek=DayOfWeek.Friday;
		return false;
	}
}
