// Stands in for NGUI's UISlider: a progress bar that the user can drag.
public class UISlider : UIProgressBar
{
}
