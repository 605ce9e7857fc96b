/*
 * One battle log entry: its creation time as an int, type, description, icon and background names,
 * battle id and an active flag.
 */
using System;

namespace HeroUI.Presenter.Objects
{
    public interface IBattleLogItemPresenter
    {
        int CreatedAt { get; }

        String Type { get; }
    
        String Description { get; }

        String Icon { get; }

        String Background { get; }

        String BattleId { get; }

        Boolean IsActive { get; }    
    }
}
