/*
 * Holds the player's event history loaded from user state as an array of entries. Each entry wraps
 * a type, a creation time and a details object carrying a shire id and a mission type.
 * LoadFromUserState flushes any previous entries before building new ones, and Destroy flushes
 * them too. Flushing drops each entry's details and nulls its array slot.
 */
using System;
using UnityEngine;

public class EventHistoryController
{
    private EventHistoryEntry[] _history = null;

    public EventHistoryController()
    {
    }

    public void LoadFromUserState(ParsedEventHistory[] data)
    {
        if (_history != null)
        {
            FlushHistory();
        }

        if (data == null)
        {
            // There is no event history.
            return;
        }

        _history = new EventHistoryEntry[data.Length];
        for (int i = 0; i < data.Length; ++i)
        {
            _history[i] = new EventHistoryEntry(data[i]);
        }
    }

    /// <summary>
    /// Returns the stored array itself, so a later load or Destroy also clears the slots a caller
    /// still holds. It is null until data has been loaded.
    /// </summary>
    public EventHistoryEntry[] GetHistory()
    {
        return _history;
    }

    public void Destroy()
    {
        if (_history != null)
        {
            FlushHistory();
        }
    }

    private void FlushHistory()
    {
        // Each entry is destroyed before its slot is nulled, so anyone still holding an entry sees
        // empty shire and mission ids.
        for (int i = 0; i < _history.Length; ++i)
        {
            _history[i].Destroy();
            _history[i] = null;
        }
    }

    public class EventHistoryEntry
    {
        private string _historyType;
        public string _HistoryType
        {
            get
            {
                return _historyType;
            }
        }

        private int _createdAt;
        public int _CreatedAt
        {
            get
            {
                return _createdAt;
            }
        }
        
        private EventHistoryDetails _details;
        public string _ShireId
        {
            get
            {
                // The constructor always creates details, so they are null only after Destroy, and
                // callers then get an empty string instead of an exception.
                return _details == null ? String.Empty : _details._ShireId;
            }
        }

        public string _MissionType
        {
            get
            {
                return _details == null ? String.Empty : _details._MissionType;
            }
        }

        public EventHistoryEntry(ParsedEventHistory data)
        {
            _historyType = data.historyType;
            _createdAt = data.createdAt;
            _details = new EventHistoryDetails(data.details);
        }

        public void Destroy()
        {
            _details = null;
        }
    }

    public class EventHistoryDetails
    {
        private string _shireId;
        public string _ShireId
        {
            get { return _shireId; }
        }

        private string _missionType;
        public string _MissionType
        {
            get { return _missionType; }
        }

        public EventHistoryDetails(ParsedEventHistoryDetails data)
        {
            _shireId = data.shireId;
            _missionType = data.missionType;
        }
    }
}
