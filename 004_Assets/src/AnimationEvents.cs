/// <summary>
/// Animation event names; OnAnimationEnd is the only one, with value zero.
/// </summary>
public enum AnimationEvents
{
    OnAnimationEnd
}
