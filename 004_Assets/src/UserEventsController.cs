using System.Collections.Generic;

public class UserEventsController {

	private List<ParsedUserEvent> _events = new List<ParsedUserEvent>();

	/// <summary>
	/// Loads the user's events (their type and the time they are valid in) from the user state.
	/// </summary>
	public void LoadFromConfig( ParsedUserEvent[] parsedEvents ) {
		// Events are replaced, never merged, and a null array leaves none.
		_events.Clear();
		if ( parsedEvents != null ) {
			_events.AddRange( parsedEvents );
		}
	}

	/// <summary>
	/// Whether an event of the given type is valid now (server time).
	/// </summary>
	public bool HasActiveEffectOfType( string eventType ) {
		int now = HeroTime.UtcNowUnix;
		foreach ( ParsedUserEvent userEvent in _events ) {
			// validFrom is inclusive and validUntil exclusive. For example, an event valid from
			// 100 to 200 is active at 100 and 199 but not at 200.
			if ( userEvent.eventType == eventType && userEvent.validFrom <= now && now < userEvent.validUntil ) {
				return true;
			}
		}
		return false;
	}

	public void Destroy () {
		_events.Clear();
	}
}
