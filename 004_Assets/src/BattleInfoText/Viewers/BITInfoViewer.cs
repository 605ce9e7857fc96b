namespace BattleInfoText.Viewers
{
    // A viewer of one kind of info: the prefab for a renderer key sets its labels from the info.
    public abstract class BITInfoViewer<T> : BITViewer
    {
        /// <summary>
        /// Sets the labels only; the rise and the timing come from BITViewer.DisplayAnimation.
        /// </summary>
        public abstract void Show(T info);
    }
}
