// Stand-in for TapGesture of the FingerGestures input library.
public class TapGesture : Gesture
{
    public int Taps { get; internal set; }
}
