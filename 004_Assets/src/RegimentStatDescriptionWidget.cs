/*
 * Two description widgets that write a title and description, with an icon for the second,
 * skipping any unassigned part.
 */
using HeroUI;
using HeroUI.Widgets;
using UnityEngine;

public class RegimentStatDescriptionNoIconWidget : UIWidget<RegimentStatDescriptionNoIconWidget>
{
    public UILabel Title;
    public UILabel Description;

    public void SetContent(string title, string description)
    {
        if (Title != null) {
            Title.text = title;
        }

        if (Description != null) {
            Description.text = description;
        }
    }
}

public class RegimentStatDescriptionWidget : UIWidget<RegimentStatDescriptionWidget>
{
    public UISprite Icon;
    public UILabel Title;
    public UILabel Description;

    public void SetContent(string title, string description, string spriteName)
    {
        if (Title != null) {
            Title.text = title;
        }

        if (Description != null) {
            Description.text = description;
        }

        if (Icon != null) {
            Icon.spriteName = spriteName;

            // Only sprite names containing "ClassIcon" are tinted white; any other name leaves the
            // current colour, including one set by an earlier call.
            if (spriteName.Contains("ClassIcon")) {
                Icon.color = Color.white;
            }
        }
    }
}
