public enum AnimationEvents
{
    OnAnimationEnd
}
