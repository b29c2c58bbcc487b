using System.Collections.Generic;

/// <summary>
/// The story events of one girl.
/// </summary>
public interface IEventTable {
	/// <summary>
	/// The event due at the girl's current play count, or null. Has no side effect.
	/// </summary>
	EventBase FindEvent (PlayerData playerData);

	EventBase GetEvent (int index);
}

/// <summary>
/// Events of one girl, each with the play count of that girl at which it happens.
/// </summary>
public class EventTable : IEventTable {
	private int _girlIndex;
	private List<KeyValuePair<int, EventBase>> _events = new List<KeyValuePair<int, EventBase>> ();

	protected EventTable (int girlIndex)
	{
		_girlIndex = girlIndex;
	}

	protected void Add (int playCount, int bgIndex, params IEventCommand[] commands)
	{
		EventBase item = new EventBase ();
		item.bgIndex = bgIndex;
		item.girlIndex = _girlIndex;
		item.commandList = new List<IEventCommand> (commands);
		_events.Add (new KeyValuePair<int, EventBase> (playCount, item));
	}

	public EventBase FindEvent (PlayerData playerData)
	{
		int playCount = playerData.GetPlayCount (_girlIndex);
		foreach (var entry in _events) {
			if (entry.Key == playCount) {
				return entry.Value;
			}
		}
		return null;
	}

	public EventBase GetEvent (int index)
	{
		return _events [index].Value;
	}
}
