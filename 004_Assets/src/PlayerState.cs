// The signed in player.
public class PlayerState
{
    public string uuid;
}
