/*
 * Holds the label that shows an event log date.
 */
using UnityEngine;

public class EventLogDateHandler : UIHandler {
	
	public UILabel _DateLabel;

}
