// EventManager picks the daily event among 1..3; the names end the file names data/map/<gen>_<event>.
public enum eEventType
{
	NONE = 0,
	EVENT_1 = 1,
	EVENT_2 = 2,
	EVENT_3 = 3
}
