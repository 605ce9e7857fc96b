// Stand-in for PinchGesture of the FingerGestures input library (two fingers: never made from the host's one finger).
public class PinchGesture : ContinuousGesture
{
    public float Delta { get; internal set; }
}
