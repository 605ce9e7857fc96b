/*
 * Loads the bad connection popup from its Resources prefab and calls Show with empty button
 * labels, null actions and a 15 second timeout. It checks the texts and the hidden buttons, then
 * runs frames until the timeout callback records its time.
 */
using HeroUI.Widgets;
using UnityEngine;
using Xunit;

namespace Tests.Widgets
{
    // Widgets loaded from their views as the game loads them, filled through their own code.
    public class WidgetViewTests
    {
        [Fact]
        public void TheBadConnectionPopupShowsItsTextWithoutButtonsAndTimesOut()
        {
            var popup = Object.Instantiate(Resources.Load<GameObject>("UI/Popups/BadConnectionPopupWidget")).GetComponent<BadConnectionPopupWidget>();
            float shownAt = Time.time, timedOutAt = -1f;

            // Both button labels are empty and both actions are null, and the asserts expect both
            // buttons to be hidden.
            popup.Show("Bad connection", "Reconnecting...", string.Empty, null, string.Empty, null, 15, () => timedOutAt = Time.time);

            Assert.Equal("Bad connection", popup.Title.text);
            Assert.Equal("Reconnecting...", popup.Description.text);
            Assert.False(popup.ConfirmButton.gameObject.activeSelf);
            Assert.False(popup.CancelButton.gameObject.activeSelf);
            for (int frame = 0; frame < 1000 && timedOutAt < 0; frame++)
                PlayerLoop.RunFrame();
            // The timeout must fire no earlier than about 15 seconds, and the 20 second bound
            // leaves room for frame time.
            Assert.InRange(timedOutAt - shownAt, 14.9f, 20f);
        }
    }
}
